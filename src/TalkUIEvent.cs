using UnityEngine;
using UnityEngine.Events;

public class TalkUIEvent : MonoBehaviour {
    [SerializeField]
    UnityEvent ev;

    private TalkControl m_talkControl;

	// Use this for initialization
	void Start () {
        // トークコントロールを取得する
        GameObject touchLayer = GameObject.FindWithTag("TalkControl");
        if (touchLayer != null)
        {
            m_talkControl = touchLayer.GetComponent<TalkControl>();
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
