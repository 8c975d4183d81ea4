/*
 * Runs a hint-purchase dialog that spends hint points to reveal numbered hints in order, and
 * grants more points when a rewarded video finishes. Start finds the touch layer, hint object and
 * text fields, then fills in the point count, button states and countdown text. Update refreshes
 * the buttons and countdown every frame: SetButtonActive writes m_errorText and SetOutText then
 * shows it. The video callback restarts music and adds points. CloseDialog destroys the dialog and
 * turns the touch layer's collider back on.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using System;

public class HintDialog : MonoBehaviour {
	/// <summary>
	/// Its collider is switched off while the dialog is open and back on in CloseDialog.
	/// </summary>
	private TouchLayer m_layer;
	private GameObject m_hintGO;
	private Text m_outText;
	public int ADD_HINT_POINT = 3;
	public int BGM_INDEX = 1;
	public int BGM_INDEX_QUICK = 2;
	public int SE_BUTTON = 23;
	public int SE_CLOSE = 24;
	/// <summary>
	/// Indexed by hint number 1 to 3; slot 0 is not read by the hint buttons.
	/// </summary>
	public int[] NEED_POINT = new int[]{0, 1, 2, 3};
	public int AD_PERIOD = 60;
	/// <summary>
	/// An empty value means no ad error, and SetOutText then shows nothing once the wait is over.
	/// </summary>
	private string m_errorText = string.Empty;

	private void Start(){
		GameObject gameObj = GameObject.Find("TouchLayer");
		if(gameObj != null){
			m_layer = gameObj.GetComponent<TouchLayer>();
			if(m_layer != null){
				m_layer.SetCollider(false);
			}
		}
		m_hintGO = GameObject.FindWithTag("StageHint");

		Transform tr = transform.Find("OutText");
		m_outText = tr.GetComponent<Text>();

		//ボタン表示を初期化
		SetButtonActive();

		//ヒント残量データをセット
		SetHintPoint();

		//テキストをセット
		SetOutText();

		//AdColonyをセットアップ
		AdColony.OnVideoFinished = OnVideoFinished;
		AdColonyManager.Instance.Init();

		//テキスト
		Text message = transform.Find("Text").GetComponent<Text>();
		try{
			// The Text field is expected to hold a numeric id; if parsing or the lookup throws,
			// the catch leaves the original text in place.
			string text = GameManager.Instance.GetTutorialText(int.Parse(message.text));
			message.text = text;
		}catch{
		}

		//チュートリアル表示のためフラグセット -------------------
		DateTime saveTime = GameManager.Instance.LastAdTime;
		// Shows the tutorial only when no ad has been recorded since before a fixed cutoff year
		// and the hint points equal exactly 10.
		bool showTutorial = (saveTime.Year < 2015) && GameManager.Instance.HintPoint == 10;
		Transform tuto = transform.parent.Find("Tutorial");
		if(tuto != null){
			tuto.gameObject.SetActive(showTutorial);
		}

		if(showTutorial){
			message = tuto.Find("TutorialComment").GetComponent<Text>();
			
			try{
				string text = GameManager.Instance.GetTutorialText(int.Parse(message.text));
				message.text = text;
			}catch{
			}
		}

		AdmobManager.Instance.Show();
	}

	private void Update(){
		SetButtonActive();
		SetOutText();
	}

	/// <summary>
	/// ヒント1ボタンクリックイベント.
	/// </summary>
	public void OnClickHint1(){
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_BUTTON, false);
		ShowHint (1);
		CloseDialog();
	}
	/// <summary>
	/// ヒント2ボタンクリックイベント.
	/// </summary>
	public void OnClickHint2(){
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_BUTTON, false);
		ShowHint (2);
		CloseDialog();
	}
	/// <summary>
	/// ヒント3ボタンクリックイベント.
	/// </summary>
	public void OnClickHint3(){
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_BUTTON, false);
		ShowHint (3);
		CloseDialog();
	}

	/// <summary>
	/// ヒント・デモ動画ポイントによって、ボタン表示を切り替える
	/// </summary>
	private void SetButtonActive(){
		for (int i = 1; i <= 3; i++) {
			Transform tr = transform.Find("Hint"+i+"Button");
			if(tr != null){
				// Only the next unrevealed hint can be bought. For example, HintStatus 1 enables
				// only Hint2Button, and only with at least NEED_POINT[2] points.
				tr.GetComponent<Button>().interactable = 
					(i == GameManager.Instance.HintStatus + 1) && (GameManager.Instance.HintPoint >= NEED_POINT[i]);
			}
		}

		//----------------------------------------
		//デモ動画
		TimeSpan span = DateTime.Now - GameManager.Instance.LastAdTime;
		bool isAdButton = false;
		// The ad button stays disabled until AD_PERIOD seconds have passed since the last rewarded
		// video.
		if(span.TotalSeconds >= AD_PERIOD){
			if(AdColonyManager.Instance.IsV4VCAvailable()){
				isAdButton = true;
				m_errorText = string.Empty;
			}else{
				//error message
				m_errorText = GameManager.Instance.GetTutorialText(38);
			}
		}
		Transform trAd = transform.Find("AdButton");
		trAd.GetComponent<Button>().interactable = isAdButton;
	}

	/// <summary>
	/// 動画ボタンのところのテキストをセット
	/// </summary>
	private void SetOutText(){
		TimeSpan span = DateTime.Now - GameManager.Instance.LastAdTime;
		if(span.TotalSeconds >= AD_PERIOD){
			if(m_errorText != string.Empty){
				m_outText.text = m_errorText;
			}else{
				m_outText.text = string.Empty;
			}
		}else{
			// Remaining seconds are truncated. With AD_PERIOD 60 and 14.3 s elapsed, (int)45.7
			// gives 45, shown as 0 minutes and 45 seconds.
			int sec = (int)(AD_PERIOD - span.TotalSeconds);
			string text = GameManager.Instance.GetTutorialText(37);
			text = text.Replace("<min>", (sec / 60).ToString());
			text = text.Replace("<sec>", (sec % 60).ToString());
			m_outText.text = text;
		}
	}

	/// <summary>
	/// ヒント残量データをセット
	/// </summary>
	private void SetHintPoint(){
		Transform tr = transform.Find("HintPoint");
		if(tr != null){
			tr.GetComponent<Text>().text = GameManager.Instance.HintPoint.ToString();
		}
	}

	/// <summary>
	/// 指定したヒント番号のヒントを表示
	/// </summary>
	/// <param name="index">Index.</param>
	private void ShowHint(int index){
		if(m_hintGO == null) return;
		// Refuses hints that are already revealed and refuses any purchase while points are zero
		// or below.
		if(GameManager.Instance.HintStatus >= index) return;
		if(GameManager.Instance.HintPoint <= 0) return;

		//表示
		Transform tr = m_hintGO.transform.Find("Hint"+index);
		if(tr != null){
			tr.gameObject.SetActive(true);
			
			//データ保存
			GameManager.Instance.HintStatus = index;
			// The status is saved before the effects run, so the button for this hint is disabled
			// from then on.
			GameManager.Instance.HintPoint -= NEED_POINT[index];
			GameManager.Instance.WriteHintData();

			//エフェクト---------------
			foreach(Transform child in tr){
				GameObject eObj = (GameObject)Resources.Load("Prefabs/Effect/NextStageEffect");
				GameObject effect = (GameObject)Instantiate(eObj, child.transform.position, Quaternion.identity);
				effect.transform.SetParent(child);

				// Each child starts fully transparent and fades in over 0.5 seconds beneath the
				// spawned effect.
				Color col = child.renderer.material.color;
				col.a = 0;
				child.renderer.material.color = col;
				
				iTween.FadeTo(child.gameObject, iTween.Hash("alpha", 1, "time", 0.5f));
			}
		}
	}

	/// <summary>
	/// ダイアログを閉じる
	/// </summary>
	private void CloseDialog(){
		Destroy(transform.parent.gameObject);
		if(m_layer != null){
			m_layer.SetCollider(true);
		}

		AdmobManager.Instance.Hide();
	}

	/// <summary>
	/// 広告閲覧ボタンクリックイベント.
	/// </summary>
	public void OnClickAd(){
		if(AdColonyManager.Instance.PlayAVideo()){
			//音楽再生の音を止める(動画の後で再セットするため)
			SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();
		}else{
			m_errorText = GameManager.Instance.GetTutorialText(38);
		}
	}

	/// <summary>
	/// 閉じるボタンクリックイベント.
	/// </summary>
	public void OnClickClose(){
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_CLOSE, false);
		CloseDialog();
	}

	/// <summary>
	/// 動画再生終了時処理.
	/// </summary>
	/// <param name="ad_was_shown">True if ad_was_shown.</param>
	void OnVideoFinished(bool ad_was_shown){
		Debug.Log ("OnVideoFinished : "+ad_was_shown);

		// Groups stage indexes in blocks of five. For example, LastIndex 36 gives 35 / 5 + 1 = 8,
		// which selects BGM_INDEX_QUICK.
		int nodeType = (GameManager.Instance.LastIndex-1) / 5 + 1;
		if(nodeType == 8 || nodeType == 11 || nodeType == 12){
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(BGM_INDEX_QUICK);
		}else{
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(BGM_INDEX);
		}

		if(ad_was_shown){
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_BUTTON,false);
			GameManager.Instance.HintPoint = GameManager.Instance.HintPoint + ADD_HINT_POINT;
			// Restarts the AD_PERIOD countdown, which disables the ad button again.
			GameManager.Instance.LastAdTime = DateTime.Now;
			GameManager.Instance.WriteHintData();

			//ヒント残量データをセット
			SetHintPoint();
		}else{
			m_errorText = GameManager.Instance.GetTutorialText(38);
		}
	}
}
