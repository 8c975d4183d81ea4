/*
 * Stage result dialog. Start reads the last stage index from GameManager and shifts the two social
 * buttons right. Callers fill the star and coin display through SetStars and may redirect with
 * ForceNextScene. Next, retry and close each start a fade scene load, and a shared click flag lets
 * only the first of them run, since all three set it and none clear it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextDialog : MonoBehaviour {

    public float FADE_TIME_CLEAR = 0.5f;

    public int SE_BUTTON = 23;

    public string m_socialMessageIOS = string.Empty;
    public string m_socialMessageAndroid = string.Empty;

    // ステージ番号を次に進めないパターン
    private string m_forceNextScene = string.Empty;

    /// <summary>
    /// Start sets this field directly and bypasses the StageIndex setter, so the StageNumber text
    /// changes only when the property is assigned.
    /// </summary>
    private int m_StageIndex;

    /// <summary>
    /// Shared by OnClickNext, OnClickRetry and OnClickClose; once set, any later click on them
    /// returns at once, so a second scene load cannot start during the fade.
    /// </summary>
    private bool m_isClicked = false;


	// Use this for initialization
	void Start () {
        m_StageIndex = GameManager.Instance.LastIndex;

        // Social ボタンの位置を調整
        moveButtonPosition("LineButton", 60);
        moveButtonPosition("TwitterButton", 60);
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    /// <summary>
    /// ソーシャルボタンの位置を移動する
    /// </summary>
    /// <param name="name"></param>
    /// <param name="diffX"></param>
    private void moveButtonPosition(string name, int diffX)
    {
        // 対象ボタンIDの取得
        Transform target = transform.Find(name);
        if (target != null)
        {
            // Positionの位置変更
            RectTransform position = target.gameObject.GetComponent<RectTransform>();
            if (position != null)
            {
                Vector2 newPos = position.anchoredPosition;
                // Shifts only x, in anchored units; Start passes 60, so a button at x = -40 ends
                // at 20, and a second call would shift it again.
                newPos.x += diffX;
                position.anchoredPosition = newPos;
            }
        }
    }


    public string ForceNextScene
    {
        get
        {
            return m_forceNextScene;
        }
        set
        {
            m_forceNextScene = value;
        }
    }


    public int StageIndex
    {
        get
        {
            return m_StageIndex;
        }
        set
        {
            m_StageIndex = value;

            // 表示を変更
            transform.Find("StageNumber").gameObject.GetComponent<Text>().text = m_StageIndex.ToString();
        }
    }


    /// <summary>
    /// 星表示アニメーションを速く終わらせる
    /// </summary>
    private void ForceShowStars()
    {
        // Speeds the star animators fifteenfold so they finish while the fade runs; the Star1 to
        // Star3 children are required here.
        transform.Find("Star1").gameObject.GetComponent<Animator>().speed = 15.0f;
        transform.Find("Star2").gameObject.GetComponent<Animator>().speed = 15.0f;
        transform.Find("Star3").gameObject.GetComponent<Animator>().speed = 15.0f;
    }


    /// <summary>
    /// 星表示切替
    /// </summary>
    /// <param name="coin"></param>
    /// <param name="coinMax"></param>
    public void SetStars(int coin, int coinMax)
    {
        int starCount = 0;

        // All coins, or a stage with no coins (coinMax 0, which would divide by zero below), shows
        // all three stars.
        if (coin == coinMax || coinMax == 0)
        {
            starCount = 3;
        }
        else
        {
            // Integer division rounds down: 2 of 5 coins gives 6 / 5 = 1 star, 4 of 5 gives 12 / 5
            // = 2, so three stars need every coin.
            starCount = coin * 3 / coinMax;
        }

        transform.Find("Star1").gameObject.SetActive(starCount >= 1);
        transform.Find("Star2").gameObject.SetActive(starCount >= 2);
        transform.Find("Star3").gameObject.SetActive(starCount >= 3);

        transform.Find("CoinMaxNumber").gameObject.GetComponent<Text>().text = coinMax.ToString();
        transform.Find("CoinNumber").gameObject.GetComponent<Text>().text = coin.ToString();
    }


    /// <summary>
    /// 次へボタン押下
    /// </summary>
    public void OnClickNext()
    {
        if (m_isClicked)
        {
            return;
        }
        m_isClicked = true;

        GameManager.Instance.HintStatus = 0;

        // 次の画面に行く強制
        if (m_forceNextScene.Length > 0)
        {
            // A non-empty ForceNextScene replaces the default stage select destination.
            SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel(m_forceNextScene, FADE_TIME_CLEAR, 0);
        }
        else
        {
            SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("StageSelectScene", FADE_TIME_CLEAR, 0);
        }
        
		// 星表示アニメーションを速く終わらせる
        ForceShowStars();

        // SE
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_BUTTON);
    }


    /// <summary>
    /// リトライボタン押下
    /// </summary>
    public void OnClickRetry()
    {
        if (m_isClicked)
        {
            return;
        }
        m_isClicked = true;

        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel(string.Empty, FADE_TIME_CLEAR, 0);
        ForceShowStars();

        // SE
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_BUTTON);
    }


    /// <summary>
    /// もどるボタン押下
    /// </summary>
    public void OnClickClose()
    {
        if (m_isClicked)
        {
            return;
        }
        m_isClicked = true;

        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("StageSelectScene", FADE_TIME_CLEAR, 0);

        // SE
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_BUTTON);
        // Unlike next and retry, close also destroys the parent dialog object right away.
        Destroy(transform.parent.gameObject);
    }
}
