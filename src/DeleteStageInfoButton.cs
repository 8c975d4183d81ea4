using UnityEngine;

public class DeleteStageInfoButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OnClickButton() {
		// Wipes the saved result for this scene's stage, then reloads the map.
		GameManager.Instance.ClearStageData( Application.loadedLevelName);
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("StageSelectScene", 0.5f);
	}
}
