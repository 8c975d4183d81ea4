/*
 * Builds a share message from tutorial text 41, with {STAGE} set to the last played stage index.
 * It plays the parent NextDialog's button sound, posts the message through
 * SPShareUtility.FacebookShare and logs a Flurry event.
 */
using UnityEngine;
using System.Collections;

public class FBButton : MonoBehaviour {

	public string m_message = "";
	// Use this for initialization
	void Start () {
		// The button destroys its own object as soon as the scene starts.
		GameObject.Destroy( gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnClickButton() {
		// The parent must carry a NextDialog, since its SE_BUTTON supplies the click sound.
		NextDialog dialog = transform.parent.gameObject.GetComponent<NextDialog>();
		m_message = GameManager.Instance.GetTutorialText( 41);
		// 最後のステージを取る
		int nowStage = GameManager.Instance.LastIndex;
		m_message = m_message.Replace( "{STAGE}", nowStage.ToString());
		
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( dialog.SE_BUTTON, false);
		
		SPShareUtility.FacebookShare( m_message);
		
		// Flurry送信
		string eventName = "Social Message";
		Hashtable paramas = new Hashtable();
		paramas.Add("type", "Facebook");
		paramas.Add("Stage", nowStage.ToString());
		FlurryManager.logEvent( eventName, paramas);
	}
}
