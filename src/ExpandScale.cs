/*
 * Pulses an object's scale every frame around the scale it had at Start. X follows a sine and Y a
 * cosine whose angle is taken 180 counts further on.
 */
using UnityEngine;

public class ExpandScale : MonoBehaviour {

	public float SPEED = 1.0f;
	public float SIZE = 0.05f;
	public bool SCALE_X = true;
	public bool SCALE_Y = true;
	public int BASE = 0;
	public bool REVERSE = false;

	private int m_count = 0;
	
	private float m_baseScaleX = 1.0f;
	private float m_baseScaleY = 1.0f;
	
	// Use this for initialization
	void Start () {
		m_baseScaleX = transform.localScale.x;
		m_baseScaleY = transform.localScale.y;
	}
	
	// Update is called once per frame
	void Update () {
		m_count++;

		int count = (BASE + m_count) * (REVERSE?-1:1);
		// At SPEED 1 one frame is one degree, so a cycle takes 360 frames; BASE shifts the start
		// phase and REVERSE runs it backwards.
		float th = count / 180f * Mathf.PI * SPEED;
		float scaleX = m_baseScaleX;
		if( SCALE_X) {
			// SIZE is the swing as a fraction of the base scale, e.g. 0.05 moves 1.0 between 0.95
			// and 1.05.
			scaleX = m_baseScaleX + (SIZE * m_baseScaleX) * Mathf.Sin( th);
		}
		
		float scaleY = m_baseScaleY;
		if( SCALE_Y) {
			th = (count + 180) / 180f * Mathf.PI * SPEED;
			scaleY = m_baseScaleY + (SIZE * m_baseScaleY) * Mathf.Cos( th);
		}
		RectTransform obj = gameObject.GetComponent<RectTransform>();
		if( obj != null) {
			obj.localScale = new Vector3( scaleX, scaleY, 1);
		}
		else {
			transform.localScale = new Vector3( scaleX, scaleY, 1);
		}
	}
}
