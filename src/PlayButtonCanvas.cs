using UnityEngine;

public class PlayButtonCanvas : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
        // ログイン状態を見て非表示
        gameObject.SetActive(GooglePlayManager.Instance.IsGPSLogin);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    // SignOut
    public void OnSignOut()
    {
        GooglePlayManager.Instance.SignOut();
        // Hidden right after sign-out, since Start shows it only while signed in.
        gameObject.SetActive(false);
    }

}
