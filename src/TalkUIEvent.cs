using UnityEngine;
using UnityEngine.Events;

public class TalkUIEvent : MonoBehaviour {
    [SerializeField]
    UnityEvent ev;

    private TalkControl m_talkControl;

	// Use this for initialization
	void Start () {
        // トークコントロールを取得する
        GameObject talkControl = GameObject.FindWithTag("TalkControl");
        if (talkControl != null)
        {
            m_talkControl = talkControl.GetComponent<TalkControl>();
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClick()
    {
        // m_talkControl stays null if no TalkControl-tagged object existed at Start; a click then
        // throws.
        m_talkControl.NextTalk();
    }
}
