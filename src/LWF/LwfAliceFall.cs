/*
 * Plays a falling LWF animation and schedules timed steps from Awake. The fall sound plays at 0.5
 * s, only if a SoundManager instance exists. A fade to StageSelectScene starts at 2.4 s, and the
 * root movie stops at 2.6 s. A failed load is only logged; the timers are still scheduled.
 */
namespace LWF
{
using System.IO;

using UnityEngine;

[ExecuteInEditMode]
public class LwfAliceFall : LWFObject 
{
	public string m_lwfName;
	public int SE_FALL = 7;

	void Awake ()
	{
		var goPath = Path.GetDirectoryName(m_lwfName);
		if (goPath.Length > 0) { goPath += "/"; }
		
		if(!base.Load(m_lwfName,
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
		            "LWF"))
		{
			Debug.Log("cannot load "+m_lwfName);
		}
		
		// The delays, not the order of the calls, decide timing, so NextStage runs 0.2 s before
		// StopMovie.
		Invoke("StopMovie", 2.6f);
		Invoke("NextStage", 2.4f);
		Invoke("StartSE", 0.5f);
	}
	
	void StartSE()
	{
        if ( SingletonMonoBehaviour<SoundManager>.Instance != null )
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SE_FALL, false );
        }
	}
	
	void StopMovie()
	{
		lwf.StopMovie("_root");
	}
	
	void NextStage()
	{
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("StageSelectScene", 0.5f,0f);
	}
}

} // namespace
