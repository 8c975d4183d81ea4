using UnityEngine;

public class ClearInfoButton : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        // Hides itself on start, like AllStageButton.
        gameObject.SetActive(false);
    }
    
    // Update is called once per frame
    void Update ()
    {
    }

    public void OnClickButton()
    {
        // Wipes all saved play data and then reloads the stage map.
        GameManager.Instance.ClearPlayData();
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("StageSelectScene", 0.5f, 0.0f);
    }
}
