/*
 * Shares the stage message through SPShareUtility.TwitterShare. On click it fills "{STAGE}" in the
 * same tutorial text that LineButton uses with GameManager's LastIndex, plays the parent
 * NextDialog's button sound, shares the message, then logs a "Social Message" event typed
 * "Twitter".
 */
using UnityEngine;
using System.Collections;

public class TweetButton : MonoBehaviour {

    public string m_message = string.Empty;

 	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void OnClickButton()
    {
        // Needs a NextDialog on the parent, whose SE_BUTTON chooses the sound.
        NextDialog nd = transform.parent.gameObject.GetComponent<NextDialog>();
        m_message = GameManager.Instance.GetTutorialText(41);
        int nowStage = GameManager.Instance.LastIndex;
        m_message = m_message.Replace("{STAGE}", nowStage.ToString());

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(nd.SE_BUTTON);

        SPShareUtility.TwitterShare(m_message);

        // Flurry
        string EventName = "Social Message";
        Hashtable eventParameters = new Hashtable();
        eventParameters.Add("type", "Twitter");
        eventParameters.Add("Stage", nowStage.ToString());
        FlurryManager.logEvent(EventName, eventParameters);
    }
}
