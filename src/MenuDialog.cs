/*
 * Menu dialog that blocks stage touches while it is open. Start turns off the TouchLayer collider
 * and shows the ad banner. Each button plays a sound, destroys the parent dialog and hides the ad:
 * stage select also fades to StageSelectScene, and continue turns the collider back on.
 */
using UnityEngine;

public class MenuDialog : MonoBehaviour {

    public float FADE_TIME_CLEAR = 0.5f;

    public int SE_BUTTON = 23;
    public int SE_CLOSE  = 24;

    /// <summary>
    /// Kept from Start so OnClickContinue can re-enable the same layer; it stays null if no
    /// TouchLayer was found.
    /// </summary>
    private TouchLayer m_layer;

	// Use this for initialization
	void Start () {
        // 入力欄を拒否する
        GameObject inputLayerObj = GameObject.Find("TouchLayer");
        if (inputLayerObj != null)
        {
            m_layer = inputLayerObj.GetComponent<TouchLayer>();
            if (m_layer != null)
            {
                m_layer.SetCollider(false);
            }
        }

        // Admob
        AdmobManager.Instance.Show();
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    /// <summary>
    /// ステージ選択ボタン押下
    /// </summary>
    public void OnClickStageSelect()
    {
        // Hint status is reset before leaving the stage.
        GameManager.Instance.HintStatus = 0;

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_BUTTON);
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("StageSelectScene", FADE_TIME_CLEAR, 0);
        // Destroys the parent, so the whole dialog goes, not just this component.
        Destroy(transform.parent.gameObject);

        AdmobManager.Instance.Hide();
    }

    /// <summary>
    /// 続けるボタン押下
    /// </summary>
    public void OnClickContinue()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_CLOSE);

        // 大本のDialogを消す
        Destroy(transform.parent.gameObject);

        // 入力欄を認める
        if (m_layer != null)
        {
            m_layer.SetCollider(true);
        }

        AdmobManager.Instance.Hide();
    }
}
