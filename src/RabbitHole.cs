using UnityEngine;

public class RabbitHole : MonoBehaviour {

	// Use this for initialization
	void Start () {

		// チュートリアル関係でなければ通常通りに鍵を付け外しするように
		GameObject[] objects =  GameObject.FindGameObjectsWithTag ("PickupGoalKey");
		// With no keys in the stage the hole starts unlocked.
		if (objects == null || objects.Length <= 0) {
			Transform charTransform = this.transform.Find ("Lock");
			charTransform.gameObject.SetActive(false);  
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
