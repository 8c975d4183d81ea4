/*
 * Button handlers for a dialog: exit quits the application, while cancel plays sound SE_CLOSE.
 * Both destroy the dialog's parent object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitDialog : MonoBehaviour {
    public int SE_CLOSE = 24;
    void Start () {
        
    }

    void Update () {
        
    }

    public void OnClickExit () {
        Application.Quit();
        // Application.Quit does nothing in the editor, so the dialog is still removed there.
        Destroy(transform.parent.gameObject);
    }
    public void OnClickCancel () {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_CLOSE, false);
        Destroy(transform.parent.gameObject);
    }
}
