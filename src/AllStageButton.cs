/*
 * A button that, when clicked, writes a value of 3 for every stage-select button's scene and then
 * fades back into the stage select scene.
 */
using UnityEngine;
using UnionAssets.FLE;

public class AllStageButton : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        // Deactivated in Start, so the button stays hidden unless something activates it again.
        gameObject.SetActive(false);
    }
    
    // Update is called once per frame
    void Update ()
    {
    }

    public void OnClickButton()
    {
        GameObject[] l_selectButtons = GameObject.FindGameObjectsWithTag("SelectButton");
        foreach (var button in l_selectButtons)
        {
            StageSelectButton tmpButton = button.GetComponent<StageSelectButton>();
            GameManager.Instance.AddStageCoin(tmpButton.NextSceneName, 3,(int)VideoPopup.VideoType.UNLOCK_STAGE_TYPE);
        }
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("StageSelectScene", 0.5f,0.0f);
    }
}
