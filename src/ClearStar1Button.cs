using UnityEngine;

public class ClearStar1Button : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OnClickButton() {
		GameManager.Instance.HintStatus = 0;
		GameManager.Instance.IsClearStage = true;
		GameManager.Instance.LastClearedName = Application.loadedLevelName;
		// Records this stage as cleared with 1 of 3 stars, then goes back to the map.
		GameManager.Instance.AddStageCoin( Application.loadedLevelName, 1, 3);
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("StageSelectScene", 0.5f);
	}
}
