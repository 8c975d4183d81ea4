/*
 * Places the stage-select Alice sprite beside the last played stage button and, after a clear that
 * leaves the next stage locked, unlocks that stage and walks her to it. Start picks the button
 * index from GameManager and decides whether the walk should skip ahead to the next area. It then
 * schedules StartWalk and the rating-dialog check. WalkAlice records the unlock, plays the effect
 * and tweens her in SelectTouchLayer's local space, and CompleteHandler returns her to idle.
 * m_lastGO and m_nextGO carry the two buttons from Start to the delayed StartWalk.
 */
using UnityEngine;
using LWF;
using UnionAssets.FLE;

public class AliceForStagSelect : MonoBehaviour {

    /// <summary>
    /// Walk speed in local units per second; the tween time is the distance divided by this value.
    /// </summary>
    public float m_speed = 3.0f;
    public GameObject m_nextStageEffect;

    /// <summary>
    /// Sound effect id passed to SoundManager when the unlock effect spawns.
    /// </summary>
    public int SE_STAGE_OPEN = 31;

    private LwfAlice m_lwfAlice;
    private SelectTouchLayer m_layer;

    /// <summary>
    /// Buttons Alice walks from and to; set in Start and read by StartWalk, which runs 0.2 seconds
    /// later through Invoke.
    /// </summary>
    private GameObject m_lastGO;
    private GameObject m_nextGO;

    /// <summary>
    /// Fetches components before Start runs; an object named SelectTouchLayer must exist in the
    /// scene, since its lookup result is used directly.
    /// </summary>
    void Awake () {
        GameObject l_tmpLayerObj = GameObject.Find("SelectTouchLayer");
        m_layer = l_tmpLayerObj.GetComponent<SelectTouchLayer>();
        m_lwfAlice = gameObject.GetComponent<LwfAlice>();
    }

    // Use this for initialization
	void Start () {
        int index = GameManager.Instance.LastIndex;

        // When LastIndex is zero, the index falls back to GameManager's last active index.
        if (index == 0)
        {
            index = GameManager.Instance.FindLastActiveIndex();
        }
        m_lastGO = FindByIndex(index);
        if( m_lastGO != null )
        {
            // Alice stands 2 units left of the button and 0.5 below it, at z -1.
            transform.position = new Vector3(m_lastGO.transform.position.x - 2.0f, m_lastGO.transform.position.y - 0.5f, -1.0f);

            if (GameManager.Instance.IsClearStage)
            {
                StageSelectButton button = m_lastGO.GetComponent<StageSelectButton>();

                // Only the button whose scene was just cleared enters the unlock logic; any other
                // button just keeps Alice in place.
                if (button.NextSceneName == GameManager.Instance.LastClearedName)
                {
                    // Five stages per area: index 7 gives 6/5+1 = area 2, index 10 also gives area
                    // 2, and index 11 gives area 3.
                    int areaNumber = (index - 1) / 5 + 1;
                    int neededStars = GameManager.Instance.GetNeededStarsByArea(areaNumber);
                    int areaStars = GameManager.Instance.CountAreaStars(areaNumber);
                    // With enough area stars and a star value of zero or more on the following
                    // stage, index becomes the area's last stage (area 2 gives 10), so the walk
                    // below targets 11, the first stage of the next area.
                    if (areaStars >= neededStars)
                    {
                        if (GameManager.Instance.GetStageStarByIndex(index + 1) >= 0)
                        {
                            index = areaNumber * 5;
                        }
                    }
                    else
                    {
                        // Without enough stars, clearing an area's last stage (5, 10, ...) leaves
                        // the next area closed. Start returns before the walk and also before the
                        // layer scroll at the end.
                        if (index % 5 == 0)
                        {
                            return;
                        }
                    }

                    int nextIndex = index + 1;
                    // A star value below STAGE_OPEN marks a stage not yet unlocked. Only such a
                    // stage triggers the unlock walk.
                    if (GameManager.Instance.GetStageStarByIndex(nextIndex) < GameManager.STAGE_OPEN)
                    {
                        // Looked up again because index may have moved to the area's last stage
                        // above.
                        m_lastGO = FindByIndex(index);
                        if (m_lastGO != null)
                        {
                            transform.position = new Vector3(m_lastGO.transform.position.x - 2.0f, m_lastGO.transform.position.y - 0.5f, -1.0f);
                        }

                        m_nextGO = FindByIndex(nextIndex);

                        if (m_nextGO != null)
                        {
                            // The walk begins 0.2 seconds after placement, while ShowPopups runs
                            // at once.
                            Invoke("StartWalk",0.2f);
                            ShowPopups();
                        }
                    }
                }
            }
        }

        // Reads LastIndex again rather than the local index; only when it is zero does the touch
        // layer receive the negated Alice x through SetPosition.
        if (GameManager.Instance.LastIndex == 0)
        {
            m_layer.SetPosition(new Vector3(-transform.position.x, 0f,0f));
        }
    }

    /// <summary>
    /// The dialog appears only when LastIndex is 30, 40 or 50. "xx" in dialog text 1 is replaced by
    /// that index, and texts 2 to 5 fill the remaining fields.
    /// </summary>
    public void ShowPopups()
    {
        int l_index = GameManager.Instance.LastIndex;

        if( !(PlayerPrefs.HasKey("RatedStatus")) )
        {
            PlayerPrefs.SetInt("RatedStatus", 0);
        }
        if ( PlayerPrefs.GetInt("RatedStatus") == 0 || PlayerPrefs.GetInt("RatedStatus") == 1)
        {
            if( l_index == 30 || l_index == 40 || l_index == 50)
            {
                // Rate Us
                // create new native rate us dialog
                MobileNativeRateUs rate = new MobileNativeRateUs(GameManager.Instance.GetDialogText(1).Replace("xx",l_index.ToString()),
                    GameManager.Instance.GetDialogText(2), GameManager.Instance.GetDialogText(3), GameManager.Instance.GetDialogText(4), GameManager.Instance.GetDialogText(5));
                rate.SetAndroidAppUrl("https://play.google.com/store/apps/details?id=com.example.puzzleapp");
                rate.Start();
                // The listener is removed again in OnRatePopUpClose, so each dialog reports its
                // result once.
                rate.addEventListener( "complete", OnRatePopUpClose );
            }
        }
    }

    public void StartWalk()
    {
        WalkAlice(m_lastGO, m_nextGO);
    }

    void OnRatePopUpClose(CEvent e) 
    {
        e.dispatcher.removeEventListener("complete", OnRatePopUpClose);
        // Maps the answer to RatedStatus: rated 3, remind 1, declined 2. ShowPopups offers the
        // dialog again only while the value is 0 or 1. Other results leave it unchanged, though
        // Save still runs.
        switch((MNDialogResult)e.data) 
        {
            // We can not odd RATE result.
            // If we distingush the status, should save below status, please.
            case MNDialogResult.RATED:
                PlayerPrefs.SetInt("RatedStatus", 3);
                break;
            case MNDialogResult.REMIND:
                PlayerPrefs.SetInt("RatedStatus", 1);
                break;
            case MNDialogResult.DECLINED:
                PlayerPrefs.SetInt("RatedStatus", 2);
                break;
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns the first AreaGate-tagged object whose area number matches the stage index's area,
    /// using the same five-per-area formula as Start, or null if none matches.
    /// </summary>
    private GameObject FindGateByIndex(int index)
    {
        GameObject[] l_areaGates = GameObject.FindGameObjectsWithTag("AreaGate");
        foreach(var gate in l_areaGates)
        {
            int areaNumber = gate.GetComponent<AreaGate>().m_areaNumber;

            int area = (index - 1) / 5 + 1;
            if (area == areaNumber)
            {
                return gate;
            }
        }

        return null;
    }

    /// <summary>
    /// Scans SelectButton-tagged objects, each of which must carry a StageSelectButton. Returns the
    /// first whose Index matches, or null.
    /// </summary>
    private GameObject FindByIndex(int index)
    {
        GameObject[] l_selectButtons = GameObject.FindGameObjectsWithTag("SelectButton");
        foreach (var button in l_selectButtons)
        {
            int tmpIndex = button.GetComponent<StageSelectButton>().Index;
            if (index == tmpIndex)
            {
                return button;
            }
        }

        return null;
    }

    private void WalkAlice(GameObject last, GameObject next)
    {
        StageSelectButton button = next.GetComponent<StageSelectButton>();

        // Writes STAGE_OPEN for the next stage's scene before the tween starts, then refreshes
        // that button so its new state shows at once.
        GameManager.Instance.AddStageCoin(button.NextSceneName, GameManager.STAGE_OPEN,(int)VideoPopup.VideoType.UNLOCK_STAGE_TYPE);
        button.RefreshCurrentStatus();

        // ステージオープンエフェクト
        if (m_nextStageEffect != null)
        {
            Vector3 effectPosition = new Vector3(next.transform.position.x, next.transform.position.y, -1.0f);

            Instantiate(m_nextStageEffect, effectPosition, Quaternion.identity);

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_STAGE_OPEN, false);
        }

        m_lwfAlice.Run(false);

        Vector3 targetPosition = new Vector3(next.transform.position.x - 2.0f, next.transform.position.y - 0.5f, -1.0f);
        // Converted into SelectTouchLayer space because the tween below runs with islocal and
        // measures against transform.localPosition.
        targetPosition = GameObject.Find("SelectTouchLayer").transform.InverseTransformPoint(targetPosition);

        // Duration scales with distance: 6 local units at speed 3 take 2 seconds. iTween calls
        // CompleteHandler by name when the move ends.
        iTween.MoveTo(gameObject, iTween.Hash("position", targetPosition, "easetype", iTween.EaseType.easeInOutQuad, "time", Vector3.Distance(targetPosition, transform.localPosition)/ m_speed, "oncomplete", "CompleteHandler","islocal",true));
    }

    void CompleteHandler()
    {
        m_lwfAlice.Idle(false);
    }
}
