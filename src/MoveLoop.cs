/*
 * Moves the object back and forth by m_MoveOffset after an optional start delay. Each leg is a
 * tween of half m_ExecTime with easing m_Type, followed by a pause of m_ActionDoneDealy. A zero
 * offset or zero time disables the motion.
 */
using UnityEngine;

public class MoveLoop : MonoBehaviour
{
    public Vector3 m_MoveOffset = Vector3.zero;
    public float m_ExecTime = 0.5f;
	public float m_StartDelay;
	public float m_ActionDoneDealy;
	private float m_Time;
	public iTween.EaseType m_Type;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_MoveOffset == Vector3.zero ||
		   m_ExecTime == 0)
		{
			return;
		}
		if(m_StartDelay > 0f)
		{
			m_StartDelay -= Time.deltaTime;
			return;
		}
		if (m_Time > 0)
		{
			m_Time -= Time.deltaTime;
		}
		else
		{
			m_Time = m_ExecTime / 2;
			// The target is relative to the current position, and the offset's sign flips after
			// each leg, so the object returns to where it started.
			Vector3 doMove = m_MoveOffset + gameObject.transform.position;
			iTween.MoveTo(gameObject, iTween.Hash("position", doMove, "easetype", m_Type, "time", m_Time));
			m_Time+=m_ActionDoneDealy;
			m_MoveOffset = -m_MoveOffset;
		}
	}
}
