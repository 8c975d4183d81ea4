/*
 * Prepares the prologue's talk text and lets the player fast-forward it. At start, each TalkCanvas
 * child with a Text child has its text parsed as an integer id and replaced by GameManager's
 * tutorial string. It then gets the Chinese, English or, otherwise, Japanese font settings. Any
 * exception, such as a non-numeric id, is swallowed and leaves that text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrologueAnimationController : MonoBehaviour {
	private bool m_DisableMouse = false;
	// Use this for initialization
	void Start () {

		GameObject canvases = GameObject.Find("TalkCanvas");
		if(canvases != null){
			foreach (Transform child in canvases.transform) {
				Transform text = child.Find("Text");
				if (text != null) {
					try {
						var str_id  = text.GetComponent<Text>().text;
						var str = GameManager.Instance.GetTutorialText(int.Parse(str_id));
						text.GetComponent<Text>().text = str;
						if(Application.systemLanguage == SystemLanguage.Chinese){
							text.gameObject.GetComponent<Text>().fontStyle = GameManager.Instance.CHN_FONT_STYLE;
							text.gameObject.GetComponent<Text>().fontSize = GameManager.Instance.CHN_FONT_SIZE;
						}else if(Application.systemLanguage == SystemLanguage.English){
							text.gameObject.GetComponent<Text>().fontStyle = GameManager.Instance.EN_FONT_STYLE;
							text.gameObject.GetComponent<Text>().fontSize = GameManager.Instance.EN_FONT_SIZE;
						}else {
							text.gameObject.GetComponent<Text>().fontStyle = GameManager.Instance.JA_FONT_STYLE;
							text.gameObject.GetComponent<Text>().fontSize = GameManager.Instance.JA_FONT_SIZE;
						}
					}
					catch {

					}
				}
			}
		}
	}

	void OnMouseDown(){
		if (m_DisableMouse) {
			return;
		}
		// Holding the mouse runs the game five times faster, and release restores normal speed.
		Time.timeScale = 5.0f;
	}
	
	void OnMouseUp(){
		if (m_DisableMouse) {
			return;
		}
		Time.timeScale = 1.0f;
	}

	public void DidFinishedEndingAnimation(){
		// Locks the mouse handlers first, so a later press or release cannot change timeScale
		// during the fade to Stage1.
		m_DisableMouse = true;
		Time.timeScale = 1.0f;
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("Stage1", 0.5f);
	}
}
