using UnityEngine;

public class AlicePromo : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void OnClick()
	{
		// Opens the store listing through a market: URI, which needs a store app to handle it.
		Application.OpenURL("market://details?id=net.obtebex.Alice");
	}
}
