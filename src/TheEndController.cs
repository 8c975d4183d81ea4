/*
 * Runs the ending screen: the first Button under Canvas is enabled after one second, and after ten
 * seconds a load of the title scene is requested through FadeManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class TheEndController : MonoBehaviour {
    Button button = null;
    // Use this for initialization
    void Start () {
        button = GameObject.Find("Canvas").GetComponentInChildren<Button>();
        Invoke("activateButton", 1);
        Invoke("DidFinishedEndingAnimation", 10.0f);
	}

    void activateButton()
    {
        button.enabled = true;
    }

    void DidFinishedEndingAnimation()
    {
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("TitleScene", 0.5f, 0.0f);
        // The music fades from full to silent over the same 0.5 seconds passed to the scene load.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1.0f,
            "to", 0.0f,
            "onupdatetarget", this.gameObject,
            "onupdate", "UpdateFromValue",
            "time", 0.5f));
    }

    void UpdateFromValue(float val)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.SetBGMVolume(val);
    }
}
