using UnityEngine;

public class Black : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Hooks for other objects to reach the TalkControl object. They do nothing if none is tagged
	/// TalkControl.
	/// </summary>
	public void OnDisableTalkControl() {
		GameObject talk = GameObject.FindWithTag( "TalkControl");
		if( talk != null) {
			talk.SetActive( false);
		}
	}

	public void OnAfterTalk() {
		GameObject talk = GameObject.FindWithTag( "TalkControl");
		if( talk != null) {
			talk.GetComponent<TalkControl>().AfterTalk();
		}
	}
}
