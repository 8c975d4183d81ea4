using UnityEngine;

public class AddFlurryManager : MonoBehaviour {

	private string API_KEY_IOS_JAPAN = "YOUR_FLURRY_IOS_API_KEY";
	private string API_KEY_ANDROID_JAPAN = "YOUR_FLURRY_ANDROID_API_KEY";

	// Use this for initialization
	void Start ()
	{
		// The prefab is created only when no FlurryManager instance exists, so entering the scene
		// again does not duplicate it.
		if(FlurryManager.instance == null) {
			GameObject flurry = (GameObject)Instantiate(Resources.Load("Prefabs/Stage/FlurryManager"));
			flurry.GetComponent<FlurryManager>().apiKey_Android = API_KEY_ANDROID_JAPAN;
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
