/*
 * Drives an in-stage tutorial by showing and hiding groups of comment objects as play events
 * arrive: swipe guidance, first touch, coins, keys, goal and next dialog. Each handler fades out
 * whatever is visible through one iTween value tween whose callbacks act on the shared m_targets
 * list. It then activates its own group and swaps numeric text for localized tutorial text.
 * Handlers can also start a pause that the caller polls through NeedToDelayThisTime. Start runs
 * SetUp before choosing the opening state, so the comment list and hidden keys exist before any
 * handler fires.
 */
using UnityEngine;
using LWF;
using System.Collections.Generic;
using UnityEngine.UI;

//Attach tutorial object to the Tutorial Object which exists in StageNScene.
//You have to add a TutorialLayer in touch by editor.
public class Tutorial : MonoBehaviour {
    /// <summary>
    /// When false, the opening swipe guide still shows if GameManager's last scene name equals the
    /// loaded level name.
    /// </summary>
    public bool m_startWithOpening = true;

    public int SE_MESSAGE = 27;

    /// <summary>
    /// Running total fed by NeedToDelayThisTime; m_delayThisTime stays true while a pause set by
    /// SetDelay has not yet reached m_tutorialDelay seconds.
    /// </summary>
    private float m_delay;
    private bool m_delayThisTime;
    private float m_tutorialDelay;

    /// <summary>
    /// True while forget-key comments exist and not all keys have been reported collected; OnGoal
    /// reads it to choose its branch.
    /// </summary>
    private bool m_needToFindKey;
    private bool m_isStart;

    private GameObject m_alice;
    private TouchLayer m_layer;
    public List<GameObject> m_touchGuide;
    public List<GameObject> m_swipeActionGuideComments;
    public List<GameObject> m_swipeActionDoneComments;
    public float m_delayAfterSwipActionDone;

    public List<GameObject> m_getGoalComments;
    public float m_delayAfterGettingGoal;

    public List<GameObject> m_getKeyComments;
    public float m_delayAfterGettingKey;
    /// <summary>
    /// How many more times the key comments may appear; decremented each time they show.
    /// </summary>
    public int m_getKeyCommentsShowCount = 1;
    /// <summary>
    /// Number of key pickups to skip before the key comments first show.
    /// </summary>
    public int m_showKeyCommentsAfterCount;

    public List<GameObject> m_getCoinComments;
    public float m_delayAfterGettingCoin;
    /// <summary>
    /// Remaining number of times the coin comments may show.
    /// </summary>
    public int m_getCoinCommentsShowCount = 1;

    public List<GameObject> m_forgetKeyComments;

    /// <summary>
    /// Every comment group that ClearAllComment and the fade consider; touch guides and animations
    /// are not part of it.
    /// </summary>
    private List<GameObject> m_tutorialObjectList;
    private GameObject[] m_PickupGoalKeyList;
    private GameObject[] m_PickupCoinKeyList;

    public List<GameObject> m_nextDialogComments;
    public List<GameObject> m_tutorialAnimations;

    /// <summary>
    /// Objects the current fade acts on; rebuilt by each fade request and trimmed by ShowAgain.
    /// </summary>
    private List<GameObject> m_targets; 

    // Use this for initialization
    void Start () {
        GameObject l_tmpLayerObj = GameObject.Find("TouchLayer");
        m_layer = l_tmpLayerObj.GetComponent<TouchLayer>();

        m_targets = new List<GameObject>();

        SetUp();

        // The touch state becomes play at once with the swipe guide up; otherwise it starts as
        // begin.
        if( m_startWithOpening || GameManager.Instance.GetLastSceneName() == Application.loadedLevelName )
        {
            OnSwipeActionGuide();
            m_layer.SetStatus(TouchLayer.StageStatus.STAT_PLAY);
        }
        else
        {
            m_layer.SetStatus(TouchLayer.StageStatus.STAT_BEGIN);
        }
    }
	
    // Update is called once per frame
    void Update ()
    {
    }

    public void SetUp()
    {
        m_needToFindKey = m_forgetKeyComments.Count > 0;

        m_alice = GameObject.Find("Alice");

        m_tutorialObjectList = new List<GameObject>();
        m_tutorialObjectList.AddRange(m_swipeActionGuideComments);
        m_tutorialObjectList.AddRange(m_swipeActionDoneComments);
        m_tutorialObjectList.AddRange(m_getKeyComments);
        m_tutorialObjectList.AddRange(m_forgetKeyComments);
        m_tutorialObjectList.AddRange(m_getGoalComments);
        m_tutorialObjectList.AddRange(m_getCoinComments);
        m_tutorialObjectList.AddRange(m_nextDialogComments);

        // Goal keys are hidden and made untouchable only on stages with forget-key comments.
        // m_PickupGoalKeyList is assigned only here, and ShowAllKey is reached from OnGoal under
        // the same condition.
        if(m_forgetKeyComments.Count > 0)
        {
            m_PickupGoalKeyList = GameObject.FindGameObjectsWithTag("PickupGoalKey");
            foreach(var l_objects in m_PickupGoalKeyList)
            {
                l_objects.GetComponent<SpriteRenderer>().enabled = false;
                l_objects.GetComponent<BoxCollider2D>().enabled = false;
            }
        }

        ClearAllComment();
    }

    public bool isStart
    {
        get { return m_isStart; }
        set
        {
            m_isStart = value;
        }
    }

    /// <summary>
    /// Starts a pause of time seconds counted from zero and sets Alice idle; the pause ends inside
    /// NeedToDelayThisTime.
    /// </summary>
    public void SetDelay(float time)
    {
        m_delay = 0.0f;
        m_delayThisTime = true;
        m_tutorialDelay = time;
        m_alice.GetComponent<LwfAlice>().Idle(false);
    }

    /// <summary>
    /// Adds the elapsed time and reports whether the pause still holds. With a 1.0 second pause and
    /// calls of 0.4, the results are 0.4 true, 0.8 true, then 1.2 resets and returns false. The
    /// total keeps growing while no pause is set, which is why SetDelay resets it.
    /// </summary>
    public bool NeedToDelayThisTime(float time)
    {
        m_delay += time;
        if(m_delayThisTime && m_delay >= m_tutorialDelay)
        {
            m_delay = 0.0f;
            m_delayThisTime = false;
        }
        return m_delayThisTime;
    }

    public bool NeedToFindKey()
    {
        return m_needToFindKey;
    }

    public void ShowAllKey()
    {
        foreach(var l_objects in m_PickupGoalKeyList)
        {
            l_objects.GetComponent<SpriteRenderer>().enabled = true;
            l_objects.GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    public void ClearAllComment()
    {
        foreach( var obj in m_tutorialObjectList)
        {
            obj.SetActive(false);
        }
    }

    public void ClearAllCommentWithFadeOut()
    {
        // Any tween callback that fires after this point works on the new set, since
        // SetCanvasAlpha and OnValueToComplete read m_targets at each call.
        m_targets.Clear();
        foreach (var l_objects in m_tutorialObjectList)
        {
            var l_canvas = l_objects.GetComponent<CanvasGroup>();
            // Only objects that are active and not already fully transparent join the fade; an
            // object without a CanvasGroup is judged by its active flag alone.
            if (l_objects.activeSelf == false || l_canvas != null && l_canvas.alpha == 0.0f)
            {
                ;
            }
            else
            {

                m_targets.Add(l_objects);
            }
        }
        FadeOutCanvas();
    }

    /// <summary>
    /// Freezes tutorial animators by setting their speed to 0; null entries and objects without an
    /// Animator are skipped.
    /// </summary>
    public void PauseAnimations()
    {
        foreach(var animationObj in m_tutorialAnimations)
        {
            if(animationObj == null)
            {
            }
            else
            {
                var animator = animationObj.GetComponent<Animator>();
                if (animator != null)
                {
                    animator.speed = 0.0f;
                }
            }
        }
    }

    public void ResumeAnimations()
    {
        foreach (var animationObj in m_tutorialAnimations)
        {
            if (animationObj == null)
            {
            }
            else
            {
                var animator = animationObj.GetComponent<Animator>();
                if (animator != null)
                {
                    animator.speed = 1.0f;
                }
                // An animated object named MainCamera also has its StageCamera reset on resume, so
                // it must carry that component.
                if (animator != null && animator.gameObject.name == "MainCamera")
                {
                    animator.gameObject.GetComponent<StageCamera>().ResetCameraAfterAnimation();
                }
            }
        }
    }

    /// <summary>
    /// The child TutorialComment's Text holds a tutorial id, so "12" becomes GetTutorialText(12).
    /// Text that does not parse throws, and the empty catch swallows the exception. Already
    /// replaced text therefore stays as it is, and repeated calls do no harm. Ids of zero or below
    /// keep their text.
    /// </summary>
    public void ReplaceComment(GameObject comment)
    {
        Transform txtTransform = comment.transform.Find("TutorialComment");
        if (txtTransform != null)
        {
            int id = 0;
            string txt = txtTransform.gameObject.GetComponent<Text>().text;
            if (txt.Length > 0)
            {
                try
                {
                    id = int.Parse(txt);
                    if (id > 0)
                    {
                        txt = GameManager.Instance.GetTutorialText(id);
                        txtTransform.gameObject.GetComponent<Text>().text = txt;

                        // Font style and size follow the system language: Chinese, English, and
                        // every other language take the Japanese settings.
                        if (Application.systemLanguage == SystemLanguage.Chinese)
                        {
                            txtTransform.gameObject.GetComponent<Text>().fontStyle = GameManager.Instance.CHN_FONT_STYLE;
                            txtTransform.gameObject.GetComponent<Text>().fontSize = GameManager.Instance.CHN_FONT_SIZE;
                        }
                        else if (Application.systemLanguage == SystemLanguage.English)
                        {
                            txtTransform.gameObject.GetComponent<Text>().fontStyle = GameManager.Instance.EN_FONT_STYLE;
                            txtTransform.gameObject.GetComponent<Text>().fontSize = GameManager.Instance.EN_FONT_SIZE;
                        }
                        else
                        {
                            txtTransform.gameObject.GetComponent<Text>().fontStyle = GameManager.Instance.JA_FONT_STYLE;
                            txtTransform.gameObject.GetComponent<Text>().fontSize = GameManager.Instance.JA_FONT_SIZE;
                        }
                    }
                }
                catch
                {
                }
            }
        }
    }

    /// <summary>
    /// Uses the instant clear rather than the fade, so the guide appears on a blank slate.
    /// </summary>
    public void OnSwipeActionGuide()
    {
        if (m_swipeActionGuideComments.Count > 0)
        {
            ClearAllComment();
            foreach (var l_objects in m_swipeActionGuideComments)
            {
                l_objects.SetActive(true);
                ReplaceComment(l_objects);
            }
        }
    }

    /// <summary>
    /// Fades only the swipe guide comments that are visible and leaves hidden ones alone.
    /// </summary>
    public void OnFirstTouchAction()
    {
        m_targets.Clear();
        foreach (var l_objects in m_swipeActionGuideComments)
        {
            if (l_objects.activeSelf == false)
            {
                ;
            }
            else
            {
                m_targets.Add(l_objects);
                ReplaceComment(l_objects);
            }
        }
        FadeOutCanvas();
    }

    public void OnSwipeActionDone()
    {
        if (m_swipeActionDoneComments.Count > 0)
        {
            ClearAllCommentWithFadeOut();
            foreach(var l_objects in m_swipeActionDoneComments)
            {
                l_objects.SetActive(true);
                ReplaceComment(l_objects);
            }
            // Touch guides are outside m_tutorialObjectList, so they are switched off here
            // directly.
            foreach( var l_obj in m_touchGuide)
            {
                l_obj.SetActive(false);
            }
            // A zero or negative delay setting leaves the caller unpaused.
            if( m_delayAfterSwipActionDone > 0.0f )
            {
                SetDelay(m_delayAfterSwipActionDone);
            }

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_MESSAGE, false);
        }
    }

    public void OnGetCoin()
    {
        // Shows at most m_getCoinCommentsShowCount times in total; the count is spent before the
        // comments appear.
        if( m_getCoinComments.Count > 0 && m_getCoinCommentsShowCount > 0)
        {
            m_getCoinCommentsShowCount--;
            ClearAllCommentWithFadeOut();
            foreach (var l_objects in m_getCoinComments)
            {
                ShowAgain(l_objects);
                l_objects.SetActive(true);
                ReplaceComment(l_objects);
            }
            if (m_delayAfterGettingCoin > 0.0f)
            {
                SetDelay(m_delayAfterGettingCoin);
            }
        }
    }

    public void OnGetKey(bool isAllGot = false)
    {
        if ( m_getKeyComments.Count > 0 && m_getKeyCommentsShowCount > 0)
        {
            // Skips the first m_showKeyCommentsAfterCount pickups. With 2 skips and 1 show, the
            // first call drops the skip count to 1 and shows nothing. The second drops it to 0 and
            // shows the comments, and later calls show nothing.
            if ( m_showKeyCommentsAfterCount > 0 )
            {
                m_showKeyCommentsAfterCount--;
            }

            if ( m_showKeyCommentsAfterCount <= 0 )
            {
                m_getKeyCommentsShowCount--;
                ClearAllCommentWithFadeOut();
                // Calls SetCollider(false) on the touch layer whenever the key comments appear.
                m_layer.SetCollider(false);
                foreach (var l_objects in m_getKeyComments)
                {
                    ShowAgain(l_objects);
                    l_objects.SetActive(true);
                    ReplaceComment(l_objects);
                }
                if (m_delayAfterGettingKey > 0.0f)
                {
                    SetDelay(m_delayAfterGettingKey);
                }
            }

                // The message sound plays whenever the outer check passes, including pickups that
                // were skipped.
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_MESSAGE, false);

        }
        // Applied even when no key comments remain, so OnGoal stops asking for keys once all are
        // reported.
        if (isAllGot)
        {
            m_needToFindKey = false;
        }
    }

    void FadeOutCanvas()
    {
        // A 0.5 second linear tween from 1 to 0; iTween calls SetCanvasAlpha on each update and
        // OnValueToComplete at the end, both by name.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.5f, "easetype", "linear", "onupdate", "SetCanvasAlpha", "oncomplete", "OnValueToComplete"));
    }

    void SetCanvasAlpha(float newAlpha)
    {
        foreach (var l_objects in m_targets)
        {
            var l_canvas = l_objects.GetComponent<CanvasGroup>();
            if (l_canvas != null)
            {
                l_objects.GetComponent<CanvasGroup>().alpha = newAlpha;
            }
            else
            {
                // Targets without a CanvasGroup cannot fade, so they are hidden on the first
                // update.
                l_objects.SetActive(false);
            }
        }
    }

   /// <summary>
   /// Deactivates the targets and leaves their alpha at 0; ShowAgain restores alpha 1 when a group
   /// returns.
   /// </summary>
   void OnValueToComplete()
    {
        foreach (var l_objects in m_targets)
        {
            l_objects.SetActive(false);
        }
    }

    /// <summary>
    /// A comment shown again is taken out of a fade still running and comes back fully opaque.
    /// </summary>
    void ShowAgain(GameObject comment)
    {
        // Must run after ClearAllCommentWithFadeOut, which rebuilds m_targets and may have just
        // added this comment.
        m_targets.Remove(comment);
        var l_canvas = comment.GetComponent<CanvasGroup>();
        if (l_canvas != null)
        {
            l_canvas.alpha = 1.0f;
        }
    }
    
    public void OnGoal()
    {
        // While keys are still missing, the forget-key comments show and the hidden keys appear,
        // with no delay or sound; otherwise the goal comments show.
        if( m_forgetKeyComments.Count > 0 && m_needToFindKey )
        {
            ClearAllCommentWithFadeOut();
            foreach (var l_objects in m_forgetKeyComments)
            {
                ShowAgain(l_objects);
                l_objects.SetActive(true);
                ReplaceComment(l_objects);
            }
            ShowAllKey();
        }
        else
        {
            if (m_getGoalComments.Count > 0)
            {
                ClearAllCommentWithFadeOut();
                foreach (var l_objects in m_getGoalComments)
                {
                    l_objects.SetActive(true);
                    ReplaceComment(l_objects);
                }
                if (m_delayAfterGettingGoal > 0.0f)
                {
                    SetDelay(m_delayAfterGettingGoal);
                }
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_MESSAGE, false);
            }
        }
    }

    public void OnNextDialog()
    {
        if ( m_nextDialogComments.Count > 0 )
        {
            ClearAllCommentWithFadeOut();
            foreach(var l_objects in m_nextDialogComments)
            {
                l_objects.SetActive(true);
                ReplaceComment(l_objects);
            }
        }
    }

}
