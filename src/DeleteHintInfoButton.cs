using UnityEngine;

public class DeleteHintInfoButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OnClickButton() {
		// Resets the hint state both in memory and in the stored hint data.
		GameManager.Instance.HintStatus = 0;
		GameManager.Instance.ClearHintData();
	}
}
