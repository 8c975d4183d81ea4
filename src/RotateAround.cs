using UnityEngine;

public class RotateAround : MonoBehaviour {

	public Transform m_Center;
	public float m_RotateSpeed = 2f;
	public bool m_IsClockwise = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (m_Center != null) {
			Vector3 p = transform.position;

			// m_RotateSpeed is in radians per second, since it goes straight into Sin and Cos.
			transform.position = rotate_point(m_Center.position.x, m_Center.position.y, m_RotateSpeed
			                                  * Time.deltaTime, p, m_IsClockwise);
		}
	}

	Vector3 rotate_point(float cx,float cy,float angle,Vector3 p, bool isClockwise)
	{
		float s = Mathf.Sin(angle);
		float c = Mathf.Cos(angle);

		// translate point back to origin:
		p.x -= cx;
		p.y -= cy;

		// rotate point(常に直交しているベクトル)
		float xnew = p.x * c - p.y * s;
		float ynew = p.x * s + p.y * c;

		// 時計回りのとき
		if (isClockwise) {
			xnew = p.x * c + p.y * s;
			ynew = -p.x * s + p.y * c;
		}

		// translate point back:
		p.x = xnew + cx;
		p.y = ynew + cy;
		return p;
	}
}
