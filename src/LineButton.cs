using UnityEngine;
using System.Collections;

public class LineButton : MonoBehaviour {

    public string m_message = string.Empty;

 	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void OnClickButton()
    {
        NextDialog nd = transform.parent.gameObject.GetComponent<NextDialog>();
        m_message = GameManager.Instance.GetTutorialText(41);
        int nowStage = GameManager.Instance.LastIndex;
        m_message = m_message.Replace("{STAGE}", nowStage.ToString());

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(nd.SE_BUTTON);

        // Flurry
        string EventName = "Social Message";
        Hashtable eventParameters = new Hashtable();
        eventParameters.Add("type", "Line");
        eventParameters.Add("Stage", nowStage.ToString());
        FlurryManager.logEvent(EventName, eventParameters);

        // EscapeURL percent-encodes the message so spaces and symbols stay inside one query
        // string.
        string line = "line://msg/text/?" + WWW.EscapeURL(m_message);
        Application.OpenURL(line);
    }
}
