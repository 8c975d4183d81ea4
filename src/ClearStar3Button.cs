using UnityEngine;

public class ClearStar3Button : MonoBehaviour {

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
		// Same as the 1-star button, but records 3 of 3 stars.
		GameManager.Instance.AddStageCoin( Application.loadedLevelName, 3, 3);
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("StageSelectScene", 0.5f);
	}
}
