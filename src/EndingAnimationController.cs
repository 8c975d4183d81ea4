/*
 * On start, replaces the text of each "Text" child under EndingTalkCanvas with localized text. The
 * label's current text is read as an integer id for GameManager.GetTutorialText, and the font
 * style and size are chosen by system language. Holding the mouse runs the game at five times
 * speed. DidFinishedEndingAnimation locks that out, restores normal speed and switches to the
 * Endroll scene.
 */
using UnityEngine;
using UnityEngine.UI;
using LWF;

public class EndingAnimationController : MonoBehaviour 
{
	private bool m_DisableMouse = false;
	
	void Start() 
	{
		GameObject obj = GameObject.Find("EndingTalkCanvas");
		if (obj != null)
		{
			foreach (Transform tra in obj.transform)
			{
				Transform _textTra = tra.Find("Text");
				if (_textTra != null)
				{
					// Any failure, such as a label whose text is not a number, is swallowed, so
					// that label keeps its text and the loop continues.
					try {
						string id = _textTra.GetComponent<Text>().text;
						string strText = GameManager.Instance.GetTutorialText( int.Parse(id) );
						_textTra.GetComponent<Text>().text = strText;
						if( Application.systemLanguage == SystemLanguage.Chinese )
						{
							_textTra.gameObject.GetComponent<Text>().fontStyle = GameManager.Instance.CHN_FONT_STYLE;
							_textTra.gameObject.GetComponent<Text>().fontSize = GameManager.Instance.CHN_FONT_SIZE;
						}
						else if( Application.systemLanguage == SystemLanguage.English )
						{
							_textTra.gameObject.GetComponent<Text>().fontStyle = GameManager.Instance.EN_FONT_STYLE;
							_textTra.gameObject.GetComponent<Text>().fontSize = GameManager.Instance.EN_FONT_SIZE;
						}
						else
						{
							// Any language other than Chinese or English gets the JA font
							// settings.
							_textTra.gameObject.GetComponent<Text>().fontStyle = GameManager.Instance.JA_FONT_STYLE;
							_textTra.gameObject.GetComponent<Text>().fontSize = GameManager.Instance.JA_FONT_SIZE;
						}
					}catch {}
				}
			}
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
		// Set first so later mouse presses can no longer speed up time after the scene change
		// starts.
		m_DisableMouse = true;
		Time.timeScale = 1;
		GameManager.Instance.ChangeScene("Endroll");
	}
}
