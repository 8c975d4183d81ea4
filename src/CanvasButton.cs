/*
 * Routes canvas button clicks to the TouchLayer found by name in Start. On the object named
 * HintButton, Start also decides whether the hint button and its HintBaloon sibling are shown. The
 * button shows only when a StageHint-tagged object exists. The baloon additionally needs
 * StagePlayCount of at least SHOW_HINT_BALOON and HintStatus below 3, and its Text is then swapped
 * for tutorial text.
 */
using UnityEngine;

public class CanvasButton : MonoBehaviour {
	
	public int SE_BUTTON = 23;
	public int SHOW_HINT_BALOON = 8;
	
	TouchLayer m_layer;
	GameObject m_baloonGO;
	
	// Use this for initialization
	void Start () {
		GameObject layer = GameObject.Find("TouchLayer");
		m_layer = layer.GetComponent<TouchLayer>();
		
		if( gameObject.name == "HintButton") {
			GameObject obj = GameObject.FindWithTag( "StageHint");
			gameObject.SetActive( obj != null);
			
			Transform trans = transform.parent.Find( "HintBaloon");
			if( trans != null) {
				m_baloonGO = trans.gameObject;
				bool show = (obj != null && GameManager.Instance.StagePlayCount >= SHOW_HINT_BALOON && GameManager.Instance.HintStatus < 3);
				m_baloonGO.SetActive( show);
				if( show) {
					ReplaceComment( m_baloonGO);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	//コメント欄から文章を切り替え
	void ReplaceComment( GameObject comment) {
		Transform child = comment.transform.Find( "Text");
		if( child != null) {
			int id = 0;
			string content = child.gameObject.GetComponent<UnityEngine.UI.Text>().text;
			if( content.Length > 0) {
				try {
					// Numeric text such as "12" is replaced by tutorial text 12. Non-numeric text
					// makes int.Parse throw and is kept as written, and "0" is also kept.
					id = int.Parse( content);
					if( id > 0) {
						content = GameManager.Instance.GetTutorialText( id);
						child.gameObject.GetComponent<UnityEngine.UI.Text>().text = content;
					}
				}catch {
					// 文章で書いているならそのままでOK
				}
			}
		}
	}
	
	public void ShowGameOver() {
		m_layer.ShowGameOverWithoutAnimation ();
	}
	
	public void ShowStageSelect() {
		m_layer.ShowStageSelect();
	}
	
	public void ShowMenuDialog() {
		m_layer.ShowMenuDialog();
	}
	
	public void ShowHintDialog() {
		// Opening the hint dialog hides the baloon for the rest of the scene; nothing here shows
		// it again.
		if( m_baloonGO != null) {
			m_baloonGO.SetActive( false);
		}
		m_layer.ShowHintDialog();
	}
}
