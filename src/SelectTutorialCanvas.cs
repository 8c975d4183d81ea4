/*
 * On start, replaces the Text of each direct child holding a positive number with the tutorial
 * text for that id.
 */
using UnityEngine;

public class SelectTutorialCanvas : MonoBehaviour {

	// Use this for initialization
	void Start () {
		foreach( Transform child in transform) {
			//コメント欄から文章を切り替え
			Transform text = child.transform.Find( "Text");
			if( text != null){
				ReplaceComment( text);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//コメント欄から文章を切り替え
	void ReplaceComment( Transform child) {
		int id = 0;
		string content = child.gameObject.GetComponent<UnityEngine.UI.Text>().text;
		if( content.Length > 0) {
			try {
				// Non-numeric text makes int.Parse throw, and the empty catch keeps it as written.
				id = int.Parse( content);
				if( id > 0) {
					content = GameManager.Instance.GetTutorialText( id);
					child.gameObject.GetComponent<UnityEngine.UI.Text>().text = content;
					// Under a Chinese system language the replaced text is switched to normal font
					// style.
					if( Application.systemLanguage == SystemLanguage.Chinese) {
						child.gameObject.GetComponent<UnityEngine.UI.Text>().fontStyle = FontStyle.Normal;
					}
				}
			}catch {
				// 文章で書いているならそのままでOK
			}
		}
	}
}
