/*
 * Plays a staff roll in numbered phases. Each phase loads its sprites from Resources by phase
 * number and resets positions. It then fades in, scrolls the background and base for nine seconds,
 * slides the title and name plates in, and fades out. The fade-out completion calls NextPhase with
 * the following number. Phases run from 1 to 12; after the last, it waits two seconds and loads
 * TheEnd through FadeManager. Holding the mouse runs time at five times speed until then.
 */
using UnityEngine;
using UnityEngine.UI;
using LWF;

public class EndrollAnimationController : MonoBehaviour 
{
	public GameObject backImage;
	public GameObject baseImage;
	public GameObject alice;
	public GameObject fadePanel;
	public GameObject textPanel;
	public GameObject[] name = new GameObject[5];
	public GameObject title;
	private bool m_DisableMouse = false;
	int phase;
	
	void Awake()
	{
		// Activated in Awake so the panel is enabled before the first phase fades it to
		// transparent.
		fadePanel.SetActive(true);
	}
	
	void Start() 
	{
		phase = 1;
		iTween.MoveTo(alice, iTween.Hash(
			"delay", 1.0f,
			"time", 1.0f, 
			"x", -7.7f,
			"easeType", iTween.EaseType.linear));
		StartStaffRoll(1);
	}
	
	/// <summary>
	/// Applies one Resources sprite to every SpriteRenderer under target; if the sprite is not
	/// found it changes nothing and returns false.
	/// </summary>
	bool loadSprite(GameObject target, string name)
	{
		SpriteRenderer[] images = target.GetComponentsInChildren<SpriteRenderer>();
		Sprite texture = Resources.Load<Sprite>(name);
		if (texture == null)
		{
			return false;
		}
		foreach (SpriteRenderer image in images)
		{
			image.sprite = texture;
		}
		return true;
	}
	
	void StartStaffRoll(int phase)
	{
		int nameCount = 0;
		// Phase 3 becomes "03", giving paths such as Sprites/StaffRoll/name03-1.
		string cCount = phase.ToString().PadLeft(2, '0');
		// Stops at the first missing name sprite, so nameCount counts consecutive names from 1: if
		// name03-3 is missing, nameCount is 2 even when name03-4 exists.
		for(int i=0;i<5;i++)
		{
			if(!loadSprite(name[i], "Sprites/StaffRoll/name"+cCount+"-"+(i+1)))
			{
				break;
			}
			nameCount ++;
		}
		
		loadSprite(backImage, "Sprites/bg/ch"+cCount);
		loadSprite(baseImage, "Sprites/StaffRoll/base"+cCount);
		loadSprite(title, "Sprites/StaffRoll/title"+cCount);
		
		backImage.transform.localPosition = Vector3.zero;
		baseImage.transform.localPosition = Vector3.zero;
		title.transform.localPosition = Vector3.zero;
		// Raises the text panel by 0.4 for each name past the first; three names give 0.8, and
		// zero names give -0.4.
		textPanel.transform.localPosition = new Vector3(0f, 0.4f*(nameCount-1), 0f);
		// All five plates go back to the origin, including those that got no sprite this phase.
		for (int i = 0; i < 5; i++)
		{
			name[i].transform.localPosition = Vector3.zero;
		}
		
		iTween.FadeTo(fadePanel, iTween.Hash(
			"time", 1.0f,
			"alpha", 0f, 
			"easeType", iTween.EaseType.linear)); 
		iTween.MoveTo(backImage, iTween.Hash("time", 9.0f,
			"x", -19.5f,
			"easeType", iTween.EaseType.linear)); 
		iTween.MoveTo(baseImage, iTween.Hash("time", 9.0f,
			"x", -60.0f,
			"easeType", iTween.EaseType.linear)); 
        iTween.MoveTo(title, iTween.Hash(
            "delay", 1.0f,
            "time", 0.5f,
			"x", -11f,
			"easeType", iTween.EaseType.easeInOutCubic));
		
		// Only loaded plates slide in, staggered by 0.2 s starting at 1.5 s.
		for (int i = 0; i < nameCount; i++)
		{
			iTween.MoveTo(name[i], iTween.Hash(
				"delay", 1.5f+(0.2f*i),
				"time", 0.3f,
				"x", -11f,
				"easeType", iTween.EaseType.easeInOutCubic));
		}
		
        // The fade-out runs from 7.5 s to 9 s, ending with the 9 s scroll, then calls
        // NextPhase(phase+1) on this object.
        iTween.FadeTo(fadePanel, iTween.Hash("delay", 7.5f,
			"time", 1.5f,
			"alpha", 1f, 
			"easeType", iTween.EaseType.linear,
			"onComplete", "NextPhase",
			"onCompleteParams", phase+1,
			"onCompleteTarget", gameObject));
	}
	
	void NextPhase(int phase)
	{
		if(phase <= 12)
		{
			StartStaffRoll(phase);
		}
		else
		{
			Invoke("DidFinishedEndingAnimation", 2f);
		}
	}
	
	void OnMouseDown()
	{
		if(m_DisableMouse)
		{
			return;
		}
		Time.timeScale = 5;
	}
	
	void OnMouseUp()
	{
		if(m_DisableMouse)
		{
			return;
		}
		Time.timeScale = 1;
	}
	
	/// <summary>
	/// 終了アニメーションの再生が終了したら呼ばれる.
	/// </summary>
	public void DidFinishedEndingAnimation()
	{
		m_DisableMouse = true;
		Time.timeScale = 1;
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("TheEnd", 0.5f, 0f);
	}
}
