/*
 * Drives the title screen. Start plays BGM 0, loads the exit dialog prefab (the Japanese variant
 * under a Japanese system language) and initializes GameManager if needed. Escape cancels an open
 * exit dialog or creates one, and Home or Menu quits. The first click plays a sound and, if
 * needed, authenticates with Google Play before loading the next scene.
 */
using UnityEngine;

public class TitleButton : MonoBehaviour {
	
	public int SE_BUTTON = 23;
	public int SE_CLOSE = 24;
	
	GameObject m_Dialog;
	private bool m_isClicked = false;

	// Use this for initialization
	void Start () {
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(0);

		string path = "Prefabs/UI/ExitDialogCanvas";
		if( Application.systemLanguage == SystemLanguage.Japanese) {
			path += "Ja";
		}
		m_Dialog = (GameObject)Resources.Load( path);
		if( !GameManager.Instance.IsInit) {
			GameManager.Instance.Init();
		}
		
		if( GameManager.Instance.GetPlayStageCount() == 0) {
			// Both branches hide the AlicePromo object.
			GameObject.Find( "AlicePromo").SetActive(false);
		}
		else {
			GameObject.Find( "AlicePromo").SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( Input.GetKey( KeyCode.Home) || Input.GetKey( KeyCode.Menu)) {
			Application.Quit();
			return;
		}
		if( Input.GetKeyUp( KeyCode.Escape)) {
			//終了ダイアログを呼び出す
			GameObject exit = GameObject.Find( "ExitDialog");
			if( exit != null) {
				exit.GetComponent<ExitDialog>().OnClickCancel();
			}
			else {
				Instantiate(m_Dialog, Vector3.zero, Quaternion.identity);
			}
			return;
		}
	}
	
	public void OnClick(){
		// Later clicks return here, so the scene load is requested only once.
		if( m_isClicked) {
			return;
		}
		m_isClicked = true;
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SE_BUTTON, false);
		
		// GoogleAuthenticate
		if( !GooglePlayManager.Instance.IsInit) {
			// LoadNextScene is passed as a callback and runs only when Authenticate invokes it.
			GooglePlayManager.Instance.Authenticate( LoadNextScene);
		}
		else {
			LoadNextScene();
		}
	}
	
	private void LoadNextScene() {
		//最初のステージへ
		if( GameManager.Instance.GetPlayStageCount() == 0) {
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel( "Prologue", 0.5f);
		}
		else {
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel( "StageSelectScene", 0.5f);
		}
	}
}
