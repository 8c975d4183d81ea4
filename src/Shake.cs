/*
 * Moves the object back and forth along m_ShakeOffset with iTween, using the pattern +1, −1, −1,
 * +1 so each cycle's offsets sum to zero. Each move lasts a quarter of m_ExecTime. In moveByCount
 * mode it stops after m_ShakeCount plus one cycles; for example, 2 gives three cycles.
 */
using UnityEngine;

public class Shake : MonoBehaviour {

	public enum moveType {
		LoopForever,
		moveByCount,
	}

		
	public Vector3 m_ShakeOffset = Vector3.zero;

	public float m_ExecTime = 0.5f;
	private int m_count = 0;

	public float m_StartDelay = 0f;
	private float m_Time = 0;

	public iTween.EaseType m_Type;

	public Shake.moveType m_moveType;
	public int m_ShakeCount = 0;

	//　動く方向順。
	private int[] shakePath = {
		1,
		-1,
		-1,
		1,
	};

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (m_moveType == Shake.moveType.moveByCount && m_ShakeCount < 0) {
			return;
		}

		// A zero offset or zero time disables shaking entirely.
		if (m_ShakeOffset == Vector3.zero || m_ExecTime == 0) {
			return;
		}

		if (m_StartDelay > 0) {
			m_StartDelay -= Time.deltaTime;
			return;
		}
		

		if (m_Time > 0) {
			m_Time -= Time.deltaTime;
		} else {
			m_Time = m_ExecTime / 4;

			if (m_count == 4) {
				m_count = 0;

				if (m_moveType == Shake.moveType.moveByCount) {
					-- m_ShakeCount;
					// The last cycle is done: no move past it.
					if (m_ShakeCount < 0) {
						return;
					}
				}
			}

			// Each target is relative to the current position.
			Vector3 move = shakePath [m_count] * m_ShakeOffset;
			Vector3 nextPos = move + gameObject.transform.position;
			iTween.MoveTo (gameObject, iTween.Hash("position", nextPos,"easetype", m_Type, "time", m_Time));
			m_count ++;

		}
	}
}
