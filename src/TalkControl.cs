/*
 * Plays a stage's conversation as a sequence of speech panels. Start builds panels from
 * GameManager's talk list for the loaded scene, placing each prefab under the child named "Talk"
 * plus its index and styling its text by system language. On a fresh entry to the scene with
 * m_startWithOpening set, it hides the after-talk objects and begins. StartTalk darkens the screen
 * and blocks play input, then after a half-second tween shows the first panel; each NextTalk fades
 * the current panel out and the next one in, and AfterTalk reveals the after-talk objects and sets
 * the touch layer to play.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;

public class TalkControl : MonoBehaviour {

    public bool m_startWithOpening;

    public List<GameObject> m_afterTalkList = new List<GameObject>();

    public int SE_MESSAGE = 27;

    // 暗幕
    public GameObject m_black;

    // ボタン部分
    public GameObject m_button;

    /// <summary>
    /// Minimum seconds between accepted NextTalk calls, compared against m_time.
    /// </summary>
    private float touchInterval = 0.1f;

    public List<GameObject> m_talkList = new List<GameObject>();
    /// <summary>
    /// Index into m_talkList of the panel on screen; only NextTalk changes it, and only upward, so
    /// a second StartTalk would continue from where the last run stopped.
    /// </summary>
    private int m_count = 0;

    /// <summary>
    /// Seconds since the last accepted NextTalk; Update adds to it each frame and NextTalk resets
    /// it.
    /// </summary>
    private float m_time = 0f;

    private TouchLayer m_layer;

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        // 入力欄を取得する
        GameObject touchLayer = GameObject.Find("TouchLayer");
        // Start needs a TouchLayer object to exist; StartTalk uses this reference to block input.
        m_layer = touchLayer.GetComponent<TouchLayer>();

        // 暗幕を非表示に
        m_black.SetActive(false);
        m_button.SetActive(false);

        // 最初は全てのトークを非表示
        ClearTalk();

        // 今のステージのインデックス
        int currentIndex = GameManager.Instance.GetStageIndexByName(Application.loadedLevelName);
        List<TalkContent> talkList = GameManager.Instance.GetTalkList(currentIndex);

        foreach (TalkContent current in talkList)
        {
            // 参照するの親生成場所を探す
            Transform parent = transform.Find("Talk" + current.index);
            // An entry whose Talk slot child is missing is skipped, so no prefab is created for
            // it.
            if (parent == null)
            {
                continue;
            }

            // プレハブの場所
            GameObject btn = GameObject.Instantiate(Resources.Load("Prefabs/UI/Talk/" + current.prefab)) as GameObject;

            // 親の場所に移動
            btn.transform.SetParent(parent);
            // Zeroing the anchored position and forcing unit scale lets the panel sit in its slot
            // regardless of the prefab's saved layout, and of SetParent keeping the world scale.
            RectTransform position = (RectTransform)btn.transform;
            position.anchoredPosition = new Vector2(0.0f, 0.0f);
            position.localScale = new Vector3(1, 1, 1);

            // Name
            parent = btn.transform.Find("Name");
            if (parent != null)
            {
                parent.gameObject.GetComponent<Text>().text = current.name;
            }

            // TalkComment
            parent = btn.transform.Find("TalkComment");
            if (parent != null)
            {
                parent.gameObject.GetComponent<Text>().text = current.text;

                // Traditional Chinese and English get their own font style and size from
                // GameManager; every other language uses the Japanese settings.
                if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
                {
                    parent.gameObject.GetComponent<Text>().fontStyle = GameManager.Instance.CHN_FONT_STYLE;
                    parent.gameObject.GetComponent<Text>().fontSize = GameManager.Instance.CHN_FONT_SIZE;
                }
                else if (Application.systemLanguage == SystemLanguage.English)
                {
                    parent.gameObject.GetComponent<Text>().fontStyle = GameManager.Instance.EN_FONT_STYLE;
                    parent.gameObject.GetComponent<Text>().fontSize = GameManager.Instance.EN_FONT_SIZE;
                }
                else
                {
                    parent.gameObject.GetComponent<Text>().fontStyle = GameManager.Instance.JA_FONT_STYLE;
                    parent.gameObject.GetComponent<Text>().fontSize = GameManager.Instance.JA_FONT_SIZE;
                }
            }
        }



        // 前画面名と自身の画面名が異なる場合のみ
        if (m_startWithOpening)
        {
            // The opening plays when the stage is entered from another scene, but not when the
            // last scene recorded is this same one.
            if (GameManager.Instance.GetLastSceneName() != Application.loadedLevelName)
            {
                // クリアの時の後トークを終わらせておく
                ClearAfterTalk();

                // 初期トークを実行
                StartTalk();
            }
        }
    }


    /// <summary>
    /// タッチ前後反応
    /// </summary>
    void Update()
    {
        m_time += Time.deltaTime;
    }


    /// <summary>
    /// トーク開始
    /// </summary>
    public void StartTalk()
    {
        // 幕を引く
        m_black.SetActive(true);

        // 入力を拒否
        m_layer.SetStatus(TouchLayer.StageStatus.STAT_BEGIN);

        // 開始スタート
        iTween.MoveTo(gameObject, iTween.Hash(
            "time", 0.5f,
            "oncomplete", "StartTalkFirst"
        ));
    }
	
    /// <summary>
    /// 最初のタイミングで実行する
    /// </summary>
    private void StartTalkFirst()
    {
        // ボタンを出す
        m_button.SetActive(true);

        // 最初のトーク
        GameObject obj = m_talkList[m_count];
        // Reached through the 0.5 second MoveTo in StartTalk, whose oncomplete names this method;
        // m_count is 0 on the first run, so the first list entry shows.
        DelayStartTalk(obj);
    }


    /// <summary>
    /// DelayStartTalk
    /// </summary>
    /// <param name="obj"></param>
    private void DelayStartTalk(GameObject obj)
    {
        // 暗幕もアニメーションと同じ時間、暗くする
        m_black.GetComponent<Animator>().speed = 0;

        // アニメを簡単に処理するためにiTweenを利用しています
        CanvasGroup fadeInUI = obj.GetComponent<CanvasGroup>();
        // Setting alpha to 0 before activation keeps the panel from showing at full opacity, and
        // the ValueTo then raises it to 1 over 0.05 seconds; the curtain animator stays frozen
        // until NextTalk runs out of panels.
        fadeInUI.alpha = 0;

        obj.SetActive(true);
        iTween.ValueTo(gameObject,
            iTween.Hash(
                "time", 0.05f,
                "from", 0.0f,
                "to", 1.0f,
                "onUpdate", (Action<float>)(alpha =>
                {
                    fadeInUI.alpha = alpha;
                })
            )
        );

        // The sound is skipped when no SoundManager instance exists.
        if (SingletonMonoBehaviour<SoundManager>.Instance != null)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_MESSAGE);
        }
    }


    /// <summary>
    /// 遅延でのトーク削除
    /// </summary>
    /// <param name="obj"></param>
    private void DelayClearTalkDone(GameObject obj)
    {
        obj.SetActive(false);
    }


    /// <summary>
    /// つぎのトーク内容
    /// </summary>
    public void NextTalk()
    {
        // Taps that come sooner than touchInterval after the last accepted one are dropped; a tap
        // 0.05 s later returns without advancing.
        if (m_time < touchInterval)
        {//0.1秒以下のタッチは無効
            return;
        }

        m_time = 0;

        // 現状のトークを消しておく
        GameObject obj = m_talkList[m_count];
        //モーションを追加したいときはここを変える
        iTween.ScaleTo(obj, iTween.Hash("x", 1.3f, "y", 1.3f, "time", 0.3f));
        // The old panel is scaled to 1.3 and faded to alpha 0 but stays active, so it remains in
        // the hierarchy, unseen.
        CanvasGroup fadeOutUI = obj.GetComponent<CanvasGroup>();
        iTween.ValueTo(gameObject,
            iTween.Hash(
                "time", 0.2f,
                "from", 1.0f,
                "to", 0.0f,
                "onUpdate", (Action<float>)(alpha =>
                {
                    fadeOutUI.alpha = alpha;
                })
            )
        );

        // 進ませる
        m_count++;

        // 存在する場合のみ
        if ((m_count < m_talkList.Count) && m_talkList[m_count].transform.childCount > 0)
        {
            // 次のトーク開始
            DelayStartTalk(m_talkList[m_count]);
        }
        else
        {
            // 次の開始でアニメを再開
            m_black.GetComponent<Animator>().speed = 1;

            // チュートリアルコントローラのオブジェクト
            GameObject tutorialControl = GameObject.FindWithTag("TutorialControl");
            // Reached when the list is used up or the next entry has no child objects: the curtain
            // animation resumes and, if an object tagged TutorialControl exists, its animations
            // resume as well.
            if (tutorialControl != null)
            {
                // チュートリアル中のアニメーション再生
                Tutorial tutorial = tutorialControl.GetComponent<Tutorial>();
                tutorial.ResumeAnimations();
            }
        }
    }


    /// <summary>
    /// OKを押したときの処理
    /// </summary>
    public void AfterTalk()
    {
        // Null entries are skipped here and in both clearing loops, so empty list slots are
        // allowed.
        foreach (GameObject obj in m_afterTalkList)
        {
            if (obj == null)
            {
                continue;
            }
            obj.SetActive(true);
        }

        // ゲームスタート
        GameObject inputLayerObj = GameObject.Find("TouchLayer");
        TouchLayer inputLayer = inputLayerObj.GetComponent<TouchLayer>();
        // Looks up the touch layer again instead of using m_layer, and switches it to STAT_PLAY,
        // which ends the input block set in StartTalk.
        inputLayer.SetStatus(TouchLayer.StageStatus.STAT_PLAY);
    }


    /// <summary>
    /// 全てのトーク内容を非表示にする
    /// </summary>
    private void ClearTalk()
    {
        foreach (GameObject obj in m_talkList)
        {
            if (obj == null)
            {
                continue;
            }
            obj.SetActive(false);
        }
    }


    /// <summary>
    /// クリアの時のトークを消しておく
    /// </summary>
    private void ClearAfterTalk()
    {
        foreach (GameObject obj in m_afterTalkList)
        {
            if (obj == null)
            {
                continue;
            }
            obj.SetActive(false);

            // Each hidden after-talk object has its number placeholder turned into localized text
            // now, before AfterTalk shows it.
            ReplaceComment(obj);
        }
    }


    /// <summary>
    /// CSVからコメント部分を取得する
    /// </summary>
    public void ReplaceComment(GameObject comment)
    {
        // Objects without a TutorialComment child are left as they are.
        Transform parent = comment.transform.Find("TutorialComment");
        if (parent != null)
        {
            int index = 0;
            string text = parent.gameObject.GetComponent<Text>().text;
            if (text.Length > 0)
            {
                try
                {
                    // The Text holds a tutorial text number: "12" becomes GetTutorialText(12), "0"
                    // or "-3" stays unchanged, and non-numeric text throws in int.Parse and is
                    // kept by the empty catch.
                    index = int.Parse(text);
                    if (index > 0)
                    {
                        text = GameManager.Instance.GetTutorialText(index);
                        parent.gameObject.GetComponent<Text>().text = text;

                        // Same language font rules as in Start.
                        if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
                        {
                            parent.gameObject.GetComponent<Text>().fontStyle = GameManager.Instance.CHN_FONT_STYLE;
                            parent.gameObject.GetComponent<Text>().fontSize = GameManager.Instance.CHN_FONT_SIZE;
                        }
                        else if (Application.systemLanguage == SystemLanguage.English)
                        {
                            parent.gameObject.GetComponent<Text>().fontStyle = GameManager.Instance.EN_FONT_STYLE;
                            parent.gameObject.GetComponent<Text>().fontSize = GameManager.Instance.EN_FONT_SIZE;
                        }
                        else
                        {
                            parent.gameObject.GetComponent<Text>().fontStyle = GameManager.Instance.JA_FONT_STYLE;
                            parent.gameObject.GetComponent<Text>().fontSize = GameManager.Instance.JA_FONT_SIZE;
                        }
                    }
                }
                catch
                {   // 変換に失敗
                }
            }
        }
    }
}
