/*
 * LWF animated rabbit that loads its movie in Start, can jump to a start label, and runs a blink
 * timer that reschedules itself. Each action method plays its root label and records it in
 * m_status, replaying only if the action changed or force is set. Unlike LwfAlice, it loads in
 * Start rather than Awake and SetPosition adds no offset. The blink check doesn't test whether the
 * object is active, and Slip does nothing.
 */
using System;

namespace LWF
{
using System.IO;

using UnityEngine;

[ExecuteInEditMode]
public class LwfRabbit : LWFObject 
{
	public string m_lwfName;
	public string m_startLabelName;
	private string m_status = string.Empty;

	void Start ()
	{
		var goPath = Path.GetDirectoryName(m_lwfName);
		if (goPath.Length > 0) { goPath += "/"; }
				
		base.Load(m_lwfName,
		            goPath,
		            string.Empty,
		            0.0f,
		            0.0001f,
		            0,
		            null,
		            null,
		            true,
		            true,
		            null,
		            null,
		            null,
		            null,
		            null,
		            null,
		            "LWF");
		
		// 開始ラベル指定
		if (m_startLabelName != null)
		{
			GotoAndPlayMovie("_root", m_startLabelName, false);
		}
		
		Invoke("UpdateBlink", 1.0f);
	}
	
	void OnAnimationRun () 
	{
		Run(false);
	}
	
	void OnAnimationIdle ()
	{
		Idle(false);
	}
	
	public void SetPosition(Vector3 pos)
	{
		// Depth follows y directly: y 0.5 gives z 5.
		pos.z = pos.y * 10;
		gameObject.transform.position = pos;
	}
	
	public void UpdateBlink ()
	{
		// A blink sets m_status to "blink", so the next Run, Idle or other action call plays even
		// if that action was current.
		if (lwf.SearchMovieInstance("_root.face").currentFrame == 1) {
			GotoAndPlayMovie("_root.face", "blink", false);
			m_status = "blink";
		}
		Invoke("UpdateBlink", UnityEngine.Random.Range(0.5f, 3f));
	}
	
	public void Run (bool force = false)
	{
		if ((m_status != "run") || force)
		{
			GotoAndPlayMovie("_root", "run", false);
			m_status = "run";
		}
	}
	
	public void Idle (bool force = false)
	{
		if ((m_status != "idle") || force)
		{
			GotoAndPlayMovie("_root", "idle", false);
			m_status = "idle";
		}
	}
	
	public void Burst (bool force = false)
	{
		if ((m_status != "burst") || force)
		{
			GotoAndPlayMovie("_root", "burst", false);
			m_status = "burst";
		}
	}
	public void Slip (bool force = false)
	{
	}
	
	/// <summary>
	/// Watch follows the same skip-unless-changed-or-forced rule as the other actions.
	/// </summary>
	public void Watch (bool force = false)
	{
		if ((m_status != "watch") || force)
		{
			GotoAndPlayMovie("_root", "watch", false);
			m_status = "watch";
		}
	}
}

} // namespace
