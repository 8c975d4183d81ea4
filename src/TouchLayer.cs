/*
 * Turns presses and drags on this object's collider into a MyLine: the line starts at Alice, or
 * anywhere in free-start mode, grows in fixed steps that 2D raycasts clip, and begins moving on
 * release, at the length limit or at a blocking hit. Update runs a StageStatus state machine that
 * advances the line during play and times the clear, game-over, tutorial-reset and stage-out
 * sequences. m_status, m_time, m_moveStart and m_myLine are shared by the input handlers, Update
 * and the public Show* and Reset methods, which other components call to end or restart the
 * attempt. Awake must find Alice, the camera and the gauges before any input arrives; Start adds
 * the background, UI, managers and music.
 */
using UnityEngine;
using LWF;


/// <summary>
/// どこかをクリックしたらMyLine(赤線)を出す
/// </summary>
public class TouchLayer : MonoBehaviour {

	/// <summary>
	/// During play m_time gains deltaTime and then deltaTime * (m_moveSpeed - 1), so the net rate
	/// is deltaTime * m_moveSpeed; with 0.5 the line is driven at half speed.
	/// </summary>
	public float m_moveSpeed = 1;
	/// <summary>
	/// Start sets the ButtonCanvas active state to this value.
	/// </summary>
	public bool m_showStageButton = true;
	
	/// <summary>The screen point of this layer.</summary>
	private Vector3 m_screenPoint;
	/// <summary>Offset applied to the mouse.</summary>
    private Vector3 m_mouseDiff = Vector3.zero;
	/// <summary>Offset applied to the mouse.</summary>
    private Vector3 m_mouseDiffIOS = new Vector3(0,0.3f,0);
    /// <summary>Offset applied to the mouse.</summary>
    private Vector3 m_mouseDiffAndroid = new Vector3(0,0.3f,0);
    /// <summary>The m_complete point.</summary>
    private Vector3 m_completePoint = Vector3.zero;

    /// <summary>The m_touch done particle effect.</summary>
    public GameObject m_touchDoneParticleEffect;

    /// <summary>Whether start from anywhere.</summary>
    public bool m_isStartFromAnywhere  = false;

    /// <summary>Whether drag start</summary>
    public bool m_isDragStart = false;

	/// <summary>Whether to skip ray detection</summary>
	private bool m_skipRayDetection = false;
    
    /// <summary>The m_status.</summary>
    private StageStatus   m_status = StageStatus.STAT_NULL;
    /// <summary>The m_move start.</summary>
    private bool          m_moveStart = false;
	/// <summary>The m_next stage name.</summary>
	public string 		  m_nextStageName = string.Empty;
	/// <summary>The m_next movie name.</summary>
	public string 		  m_nextMovieName = string.Empty;
	/// <summary>The m_coin count.</summary>
    private int           m_coinCount = 0;
    /// <summary>The m_max coin count.</summary>
    private int           m_maxCoinCount = 0;
	/// <summary>The m_time.</summary>
	private float         m_time = 0.0f;
    /// <summary>The m_tap diff.</summary>
    private Vector3        m_tapDiff = Vector3.zero;
    /// <summary>Whether the goal is a box goal.</summary>
    private bool          m_isBoxGoal = false;
	/// <summary>The m_my line.</summary>
	private MyLine        m_myLine;
	/// <summary>The m_alice.</summary>
	private Alice         m_alice;
    /// <summary>
    /// Taken from the same Alice-tagged object as m_alice; it is used for Idle and Burst.
    /// </summary>
    private LwfAlice      m_lwfAlice;
	/// <summary>The m_route gauge.</summary>
	private RouteGauge    m_routeGauge;
	/// <summary>The m_camera.</summary>
	private StageCamera   m_camera;
	/// <summary>The m_tutorial.</summary>
	private Tutorial      m_tutorial;
    /// <summary>The m_my line start marker.</summary>
    private GameObject    m_myLineStartMarker;
	/// <summary>The m_button canvas go.</summary>
	private GameObject    m_buttonCanvasGO;
    /// <summary>The m_gauge go.</summary>
    private GameObject    m_gaugeGO;
	/// <summary>The m_stageout over delay.</summary>
	private float         m_stageOverDelay = 0f;
    /// <summary>The m_stage index.</summary>
    private int m_stageIndex;
    
    /// <summary>The move step.</summary>
    public int            MOVESTEP = 10;
	/// <summary>Max count to skip process (high load).</summary>
	public int            SOUNDSTEP = 10;
	/// <summary>The fps.</summary>
	public int            FPS = 60;
    /// <summary>The stageout y.</summary>
    public float          STAGEOUT_Y              =  3.6f;
    /// <summary>The wait time gameover.</summary>
	public float          WAIT_TIME_GAMEOVER      =  0.9f;
    /// <summary>The fade time gameover.</summary>
	public float          FADE_TIME_GAMEOVER      =  0.3f;
    /// <summary>The wait time clear.</summary>
	public float          WAIT_TIME_CLEAR         =  0.5f;
	/// <summary>Wait for fadein finish (Animation bug)</summary>
    public float          WAIT_TIME_FADEIN        =  0.5f;
	
	/// <summary>The bgm index.</summary>
	public int BGM_INDEX          = 1;
	/// <summary>The bgm index quick.</summary>
	public int BGM_INDEX_QUICK    = 2;
    /// <summary>The se game over.</summary>
	public int SE_GAME_OVER       = 3;
    /// <summary>The se game clear.</summary>
	public int SE_GAME_CLEAR      = 4;
	/// <summary>The se swipe.</summary>
	public int SE_SWIPE      	  = 7;
    /// <summary>The se touch end.</summary>
	public int SE_TOUCH_END       = 5;
    /// <summary>The se button.</summary>
	public int SE_BUTTON          = 23;
    /// <summary>The se message.</summary>
    public int SE_MESSAGE = 27;
    /// <summary>The se next dialog.</summary>
    public int SE_NEXT_DIALOG = 31;
	/// <summary>
	/// Once the line starts, Update returns early each frame until this has counted down to zero.
	/// Nothing in this class restores it, so only the first start after a scene load waits. Awake
	/// sets it to 0 when a tutorial control exists.
	/// </summary>
	public float TOUCH_DONE_DELAY;
	/// <summary>The limit time.</summary>
	public int LIMIT_TIME = 0;
	/// <summary>The se touch.</summary>
	public int SE_TOUCH = 0;
	
	/// <summary>Max count for MyLine (Please be same value with DrawGauge.cs)</summary>
	public int            MAX_LINECOUNT = 100;
	/// <summary>The minimum line count.</summary>
	public int            MIN_LINECOUNT = 3;
	
	/// <summary>The stage status.</summary>
	public enum StageStatus
	{
		/// <summary>
		/// Set after a result has been handled so that no case in Update's switch runs again.
		/// </summary>
		STAT_NULL = 0,
		STAT_BEGIN = 1,
		STAT_PLAY = 2,
		STAT_CLEAR = 3,
		STAT_GAMEOVER = 4,
		/// <summary>
		/// Set by ShowGameClear when a tutorial still needs the key; after WAIT_TIME_GAMEOVER,
		/// Update calls ResetStage(true), which returns the stage to STAT_PLAY.
		/// </summary>
		STAT_TUTORIAL_RESET = 5,
		/// <summary>
		/// Set by ShowGameOverWithStageoutOver; Update shrinks the line until the given delay has
		/// run out and then ends the game.
		/// </summary>
		STAT_STAGEOUTOVER = 6,
	}
	
        
    /// <summary>
    /// Runs before Start. Play begins only if an Alice component is found; otherwise m_status stays
    /// STAT_NULL and Update does nothing.
    /// </summary>
    private void Awake () {
        Application.targetFrameRate = FPS;

        if (!GameManager.Instance.IsInit)
        {
            GameManager.Instance.Init();
        }

        // Counts each load of this stage scene.
        GameManager.Instance.StagePlayCount += 1;

        GameObject aliceGO = GameObject.FindWithTag ("Alice");
        // Both Alice and LwfAlice are read from the one object tagged Alice.
        m_alice = (Alice)aliceGO.GetComponent (typeof(Alice));
        m_lwfAlice = (LwfAlice)aliceGO.GetComponent(typeof(LwfAlice));

        GameObject cameraGO = GameObject.FindWithTag ("MainCamera");
        m_camera = (StageCamera)cameraGO.GetComponent (typeof(StageCamera));

        GameObject boxGoalGO = GameObject.FindWithTag ("BoxGoal");
        // If any BoxGoal-tagged object exists, the clear sequence in Update uses Alice's walking
        // goal animation instead of the normal one.
        m_isBoxGoal = boxGoalGO != null;

        m_gaugeGO = GameObject.Find("DrawGauge");
		// Reuses a DrawGauge already in the scene and instantiates the prefab only when none is
		// found.
		if (m_gaugeGO == null) {
			m_gaugeGO = (GameObject)(Instantiate(Resources.Load("Prefabs/UI/DrawGauge")));
		}
        m_routeGauge = GameObject.Find("RouteGauge").GetComponent<RouteGauge>();
	
		if (m_alice != null) {
			m_status = StageStatus.STAT_PLAY;
		}

        GameObject[] coins = GameObject.FindGameObjectsWithTag("PickupCoin");
        // The coin total is the number of coin objects present at Awake; it feeds the stars and
        // the saved progress.
        m_maxCoinCount = coins.Length;

        GameObject tutorialControl = GameObject.FindWithTag("TutorialControl");
        if (tutorialControl != null)
        {
            m_tutorial = tutorialControl.GetComponent<Tutorial>();
            // Tutorial stages start the line without the touch-done delay.
            TOUCH_DONE_DELAY = 0f;
        }

        // The limit is raised by 20 and then clamped to the route gauge maximum. For example, 100
        // becomes 120, and if m_maxLength is 110 the result is 110.
        MAX_LINECOUNT += 20;
		//DrawGauge.csと同期
		if (MAX_LINECOUNT > m_routeGauge.m_maxLength) {
			MAX_LINECOUNT = m_routeGauge.m_maxLength;
		}

        // The Android offset (0, 0.3, 0) is applied on every platform and lifts each touched point
        // by 0.3 world units.
        m_mouseDiff = m_mouseDiffAndroid;

        AdmobManager.Instance.Hide();
    }
    
    private void Start () {
        m_stageIndex = GameManager.Instance.GetStageIndexByName(Application.loadedLevelName);
        // Five stages make a chapter: index 7 gives 6 / 5 + 1 = 2. Because C# division truncates
        // toward zero, index 0 also gives chapter 1.
        int ch = (m_stageIndex - 1) / 5 + 1;
        if (ch != 0)
        {
            // Loads the chapter background, for example BackgroundCh2, and then hides the scene's
            // own object named Background.
            Instantiate(Resources.Load("Prefabs/Background/BackgroundCh" + ch));

            GameObject Bg = GameObject.Find("Background");
            Bg.SetActive(false);
        }

        // Records this stage as the last one played.
        GameManager.Instance.LastIndex = m_stageIndex;

		m_buttonCanvasGO = GameObject.Find("ButtonCanvas");
		// Reuses a ButtonCanvas in the scene, or instantiates the prefab at the origin.
		if (m_buttonCanvasGO == null) {
	        GameObject buttonCanvas = (GameObject)(Resources.Load("Prefabs/UI/ButtonCanvas"));
			m_buttonCanvasGO = (GameObject)Instantiate(buttonCanvas, Vector3.zero, Quaternion.identity);
		}
		m_buttonCanvasGO.SetActive(m_showStageButton);

		// The fade and sound singletons are created here only when missing; this must happen
		// before SoundManager is used just below.
		if (SingletonMonoBehaviour<FadeManager>.Instance == null) {
	        GameObject fadeManager = (GameObject)(Resources.Load("Prefabs/Effect/FadeManager"));
	        Instantiate(fadeManager, Vector3.zero, Quaternion.identity);
		}
		if (SingletonMonoBehaviour<SoundManager>.Instance == null) {
	        GameObject soundManager = (GameObject)(Resources.Load("Prefabs/Sound/SoundManager"));
	        Instantiate(soundManager, Vector3.zero, Quaternion.identity);
		}

	    // Chapters 8, 11 and 12 play the quick BGM; all others play the normal track.
	    if (ch == 8 || ch == 11 || ch == 12)
	    {
            SoundManager.Instance.PlayBGM(BGM_INDEX_QUICK);
		}
	    else
	    {
            SoundManager.Instance.PlayBGM(BGM_INDEX);
		}

        // AdColony is initialised at the start of every stage.
        AdColonyManager.Instance.Init();
    }
	
	// Update is called once per frame
	void Update () {
		//Android only
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape closes an open hint dialog first, otherwise continues out of an open menu
			// dialog, otherwise opens the menu. It then returns, so no stage logic runs in that
			// frame.
			GameObject hintDialog = GameObject.Find("HintDialog");
			if (hintDialog != null)
			{
				hintDialog.GetComponent<HintDialog>().OnClickClose();
			}
			else
			{
				GameObject menuDialog = GameObject.Find("MenuDialog");
				if (menuDialog != null)
				{
					menuDialog.GetComponent<MenuDialog>().OnClickContinue();
				}
				else
				{
					ShowMenuDialog();
				}
			}
			return;
		}

		// A tutorial can hold every stage state for this frame, including the timers.
		if (m_tutorial != null && m_tutorial.NeedToDelayThisTime(Time.deltaTime)) {
			//チュートリアルを止める場合
			return;
		}

        // Each timed state reuses m_time. It is set to 0 on entering STAT_CLEAR or STAT_GAMEOVER
        // and in StartMyLine.
        switch (m_status) {
            case StageStatus.STAT_PLAY:
                m_time += Time.deltaTime;
                if (m_moveStart) {
                    // The delay applies only after the line has started; drawing is not held.
                    if (TOUCH_DONE_DELAY > 0) {
                        TOUCH_DONE_DELAY -= Time.deltaTime;
                        return;
                    }
					//制限時間を超えたか
					if (LIMIT_TIME > 0 && m_time >= LIMIT_TIME) {
						ShowGameOver();
						return;
					}
					//低速
					m_time += Time.deltaTime * (m_moveSpeed - 1);
                    // The line is positioned from the accumulated, speed-scaled time, and Alice
                    // then follows it.
                    m_myLine.MoveMyLine(m_time);
                    m_alice.MoveAlice();
                }
            break;
            case StageStatus.STAT_BEGIN:
            break;
            case StageStatus.STAT_CLEAR:
				// ShowGameClear sets m_time to 0, so this holds only on the first clear frame and
				// the goal animation is set once.
				if (m_time <= 0.0f) {
	                if (!m_isBoxGoal) {
	                    m_alice.SetGoalAnimation();
	                }
	                else {
	                    //ブロックゴールの場合は結構離れていて、普通にはしれ来ないので走らせてみる
	                    m_alice.SetGoalWalkAnimation();
	                }
				}
                m_time += Time.deltaTime;
                // After WAIT_TIME_CLEAR the dialog is shown and the status becomes STAT_NULL, so
                // this block runs once. Coins are saved, and the next stage is unlocked if it has
                // no record yet.
                if (m_time >= WAIT_TIME_CLEAR) {
                    ShowNextDialog ();
                    m_status = StageStatus.STAT_NULL;
                    GameManager.Instance.AddStageCoin(Application.loadedLevelName, m_coinCount, m_maxCoinCount);
					// When the next stage holds STAGE_NULL, it is given STAGE_READY with a maximum of 3
					// via AddStageCoinByIndex, and only for indices below STAGE_MAX.
					if (m_stageIndex < GameManager.STAGE_MAX && GameManager.Instance.GetStageStarByIndex(m_stageIndex + 1) == GameManager.STAGE_NULL)
					{
						GameManager.Instance.AddStageCoinByIndex(m_stageIndex + 1, GameManager.STAGE_READY, 3);
					}
                    Debug.Log("Clear : index=" + m_stageIndex + " isGPSLogin=" + GooglePlayManager.Instance.IsGPSLogin);
                    // Every fifth index closes a chapter; index 10 gives (10 - 1) / 5 + 1 = 2. The
                    // achievement needs a Google Play login, but the Flurry event below is logged
                    // either way.
                    if (m_stageIndex % 5 == 0 && GooglePlayManager.Instance.IsGPSLogin)
                    {
						int i = (m_stageIndex - 1) / 5 + 1;

						GooglePlayManager.Instance.Achievement(i, null);
                    }
                    // Flurry Logging
                    if (m_stageIndex % 5 == 0)
                    {
                        int i = (m_stageIndex - 1) / 5 + 1;
                        FlurryManager.logEvent("Chapter " + i + " clear");
                    }
                }
				// The camera zoom is applied on every frame spent in this state.
				m_camera.ZoomCameraToPosition(m_alice.transform.position, 12, 4);
            break;
            case StageStatus.STAT_GAMEOVER:
                m_time += Time.deltaTime;
                if (m_time >= WAIT_TIME_GAMEOVER) {
					// The load with FADE_TIME_GAMEOVER is requested once, because STAT_NULL stops
					// this case from running again.
					FadeManager.Instance.LoadLevel(string.Empty, FADE_TIME_GAMEOVER, 0);
                    m_status = StageStatus.STAT_NULL;
                }
				m_camera.ZoomCameraToPosition(m_alice.transform.position, 12, 4);
            break;
			case StageStatus.STAT_TUTORIAL_RESET:
                m_time += Time.deltaTime;
				//WAIT_TIME_GAMEOVERなのは気にするな～
				if (m_time >= WAIT_TIME_GAMEOVER) {
					ResetStage(true);
				}
				// The tutorial reset focuses the camera on the object named PickupGoalKey, which
				// is searched for by name every frame.
				m_camera.ZoomCameraToPosition(GameObject.Find("PickupGoalKey").transform.position, 12, 4);
			break;
			case StageStatus.STAT_STAGEOUTOVER:
			   m_time += Time.deltaTime;
			   // ShowGameOverWithStageoutOver clears m_moveStart, so this state lasts until its
			   // delay runs out. For example, a delay of 0.5 gives about half a second of
			   // shrinking before the game-over fade.
			   if (!m_moveStart && m_stageOverDelay <= 0f) {
			   		//判定終わりでラインが無くなった
					ShowGameOverWithoutAnimation();
					return;
				}
			   //赤線を減らしていく
			   //ちょっと遅延して開始
				m_stageOverDelay -= Time.deltaTime;
				// The line shrinks and Alice moves only while the line holds at least
				// MIN_LINECOUNT points.
				if (m_myLine.GetCount() >= MIN_LINECOUNT) {
					m_myLine.IncreaseOverCount();
					m_myLine.MoveMyLine(m_time);
		            m_alice.MoveAlice();
				}
            break;
        }
	}

	/// <summary>
	///////////////実際にタッチ操作させている部分/////////////////////
	/// </summary>
    private void OnMouseDown () {
		// The layer's screen depth is kept in m_screenPoint so that OnMouseDrag can convert
		// touches at the same depth.
		m_screenPoint = Camera.main.WorldToScreenPoint(transform.position);
        Vector3 tp = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_screenPoint.z));
        //押した位置
        Vector3 pos = (transform.position - tp);
        pos.x *= -1;
        pos.y *= -1;
        Vector3 offset = pos + m_mouseDiff;

        offset.z = 0f;
		// Touches above STAGEOUT_Y after the offset are ignored. For example, y 3.5 plus 0.3 gives
		// 3.8, which is above 3.6.
		if (offset.y > STAGEOUT_Y) {
			//画面上部への始点は無視
			m_moveStart = false;
			return;
		}
		
        // A new line needs play status, a single touch, and at least WAIT_TIME_FADEIN of elapsed
        // m_time.
        if (m_status == StageStatus.STAT_PLAY && IsSingleTouch() && m_time >= WAIT_TIME_FADEIN)
        {
            //アリスが動いていない場合
            if (!m_moveStart)
            {
				if (m_tutorial != null) {
					m_tutorial.OnFirstTouchAction();
				}
				// The start marker exists while a line is being drawn, so a second press during
				// drawing is ignored.
				if (m_myLineStartMarker != null) {
					//赤線が動いている最中
					return;
				}
                m_tapDiff = Vector3.zero;
                //アリスが原点から開始かどうか
                if (!m_isStartFromAnywhere)
                {
	                //クリックを始める位置の計算
	                Vector3 hit = m_alice.transform.position;
	                // In Alice-start mode the press must land within 2 units of a point 0.35 above
	                // Alice. The line then starts exactly at Alice, and m_tapDiff keeps the
	                // finger's offset from her.
	                hit.z = 0;
	                offset = hit;
	                hit.y += 0.35f;
	                float dist = Vector3.Distance(pos, hit);
	                if (dist > 2) {
	                    m_moveStart = false;
	                    return; // クリックしたところがアリスから離れているときは、赤線スタートとしてみなさない
	                }
                	// OnMouseDrag subtracts this offset from every point. A tap at Alice + (0.5,
                	// 0.2) shifts each dragged point by (-0.5, -0.2), so the line continues from
                	// Alice and not from the finger.
                	m_tapDiff = pos - offset;
				}
				
				
                // The marker sits at Alice in Alice-start mode, or at the touched point in
                // free-start mode.
                m_myLineStartMarker = (GameObject)(Instantiate(Resources.Load("Prefabs/Stage/MyLineStart"), offset, Quaternion.identity));
                
                //始める位置以外は無視して赤線の生成
                GameObject myLineGO = (GameObject)(Resources.Load("Prefabs/Stage/MyLine"));
                GameObject myLineCloneGO = (GameObject)(Instantiate(myLineGO, offset, Quaternion.identity));
                myLineCloneGO.name = "MyLine";
                myLineCloneGO.layer = LayerMask.NameToLayer("MyLine");

                m_myLine = (MyLine)myLineCloneGO.GetComponent(typeof(MyLine));

				//init myline
				m_myLine.Init(FPS);
				// Clears any auto-complete target left from an earlier line.
				m_completePoint = Vector3.zero;
                m_myLine.AddPosition(offset);
                
                //通知用
                m_routeGauge.SetMyLine(m_myLine);
                // The draw gauge is given MAX_LINECOUNT, the same limit OnMouseDrag uses to start
                // the line.
                m_gaugeGO.GetComponent<DrawGauge>().SetMyLine(m_myLine, MAX_LINECOUNT);
                m_alice.SetMyLine(m_myLine);
                m_alice.OnPunyo();
            }
            else
            {
                // Pressing again while the line moves ends the attempt at once.
                ShowGameOverWithoutAnimation();
            }
        }
		else if (m_status == StageStatus.STAT_STAGEOUTOVER && !m_moveStart) {
			// In the stage-out state, a tap after movement has stopped skips the remaining shrink
			// delay.
			ShowGameOverWithoutAnimation();
		}
    }
    
	/// <summary>
	///////////////実際にドラッグさせている部分/////////////////////
	/// </summary>
	private void OnMouseDrag () {
        // A drag extends the line only while it is unstarted, already has a point, and is driven
        // by one touch.
        if (m_status == StageStatus.STAT_PLAY && !m_moveStart && m_myLine && m_myLine.GetCount() > 0 && IsSingleTouch()) {
            //座標取得
            if (!m_isDragStart)
            {
                m_isDragStart = true;
                // The swipe sound is started once per drag; StartMyLine and the game-over methods
                // stop it.
                SoundManager.Instance.PlaySE(SE_SWIPE, true);
            }
            Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_screenPoint.z);
            Vector3 pos = Camera.main.ScreenToWorldPoint(curScreenPoint);
            pos.z = 0.0f;
            // The same tap offset and touch offset used at the press are applied, so the line
            // follows the finger's motion.
            pos -= m_tapDiff;
            pos += m_mouseDiff;
			
            Vector3 hit = pos;
			Vector3 endPos = m_myLine.GetLastLinePosition();
            float dist = Vector3.Distance(endPos, pos);
            Vector3 dir = pos - endPos;
			
			//距離が長すぎる場合は無視
			if (dist > 4) {
				// A jump of more than 4 units is dropped for this frame; the next frame measures
				// again from the last point.
				return;
			}
			
            bool blockFlg = false;

            if (!SkipRayDetection)
			{
				//RayCast
				RaycastHit2D[] hits;
		        LayerMask layerMask = (1 << 0) | (1 << 7);
		        // Casts from the last point toward the finger for exactly the segment length, on
		        // layers 0 and 7 only.
		        hits = Physics2D.RaycastAll(endPos, dir, dist, layerMask);
		        // Hits come nearest first and a later hit overwrites pos and dist; once a blocking
		        // tag is seen the farther hits are skipped, so the segment ends at the first wall.
		        foreach (RaycastHit2D hit2 in hits) {
		            if (hit2.collider != null && !blockFlg) {
		                switch (hit2.collider.gameObject.tag) {
		                case "FlipMark":
		                case "ReverseY":
		                case "PickupCoin":
		                case "PickupGoalKey":
		                case "Clock":
		                    // Passable objects cut the segment at the hit and record their centre
		                    // for auto-completion, but later hits may still shorten it.
		                    pos = hit2.point;
						
		                    //自動完成処理
		                    SetCompletePoint(hit2.collider.gameObject.transform.position);
		                    dist = Vector3.Distance(endPos, pos);
		                    break;
		                case "Enemy":
		                case "StageoutOver":
		                case "Wall":
		                case "Pickup":
		                case "PickupBox":
		                case "Stageout":
		                    // Blocking objects end the segment at the hit and mark the line to
		                    // start after this drag step.
		                    pos = hit2.point;
		                    dist = Vector3.Distance(endPos, pos);
		                    blockFlg = true;
		                    break;
		                }
		            }
		        }
			}
			
			//移動ステップを計算
			int moveStep = (int)(dist * MOVESTEP);
			if (moveStep == 0) {
				return;
			}
			
			//補正
			pos = endPos + (pos - endPos) * moveStep / (dist * MOVESTEP);
			
			//２点間をstep分に分けて線を生成
			for (int i = 1; i <= moveStep; i++) {
				// Linear interpolation from the last point; when i equals moveStep the point lands
				// exactly on pos.
				hit = (endPos * (moveStep - i) + pos * (i)) / moveStep;
				
				//次の始点として記録
				m_myLine.AddPosition(hit);
				m_myLine.SetNextPosition(hit);
				m_routeGauge.UpdateGauge();
				m_gaugeGO.GetComponent<DrawGauge>().UpdateGaugeLine();
                
				//制限回数を超えたらスイッチON
				if (m_myLine.GetCount() >= MAX_LINECOUNT) {
					StartMyLine(true);
					break;
				}
			}
			
			// A line that reached MAX_LINECOUNT on this step has already started.
			if (blockFlg && !m_moveStart) {
				//壁を超えたらスイッチON
				StartMyLine();
			}
		}
    }

    /// <summary>
    /// Sets the m_complete point.
    /// </summary>
    /// <param name='pos'>The position to complete the line to.</param>
    public void SetCompletePoint(Vector3 pos)
    {
        // Depth is cleared so the point lies in the line's plane. Vector3.zero means "no target"
        // in CompleteLine and StartMyLine, so a target exactly at the origin counts as none.
        pos.z = 0;
        m_completePoint = pos;
    }

    /// <summary>
    /// 自動完成処理を行います.
    /// </summary>
    void CompleteLine()
    {
        // Runs only when a drag ray hit a passable object since the line began.
        if (m_completePoint == Vector3.zero)
        {
            return;
        }
        
        Vector3 pos = m_completePoint;
        Vector3 endPos = m_myLine.GetLastLinePosition();
        float dist = Vector3.Distance(endPos, m_completePoint);
        
        //移動ステップを計算
        int moveStep = (int)(dist * MOVESTEP);
        if (moveStep == 0)
        {
            return;
        }

        // The target is replaced by its snapped point, so it normally stays non-zero and
        // StartMyLine's length check afterwards still sees it.
        m_completePoint = endPos + (m_completePoint - endPos) * moveStep / (dist * MOVESTEP);

        //２点間をstep分に分けて線を生成
        for (int i = 1; i <= moveStep; i++)
        {
            pos = (endPos * (moveStep - i) + m_completePoint * (i)) / moveStep;
            m_myLine.AddPosition(pos);
            m_myLine.SetNextPosition(pos);
        }
    }
    
	/// <summary>
	/// A release during play starts the unstarted line. Otherwise an unstarted line is discarded
	/// along with its marker, and ray skipping is switched back on.
	/// </summary>
	private void OnMouseUp () {
		//赤線がきえるとき
		if (m_status == StageStatus.STAT_PLAY && IsSingleTouch() && !m_moveStart && m_myLine)
        {
			StartMyLine();
		}
		else if (m_myLine != null && !IsMoveStart())
        {
			m_isDragStart = false;
			Destroy(m_myLine.gameObject);
			OnMarkerRset();
            m_skipRayDetection = false;
		}
	}

    /// <summary>
    /// Raises the marker rset event.
    /// </summary>
    public void OnMarkerRset ()
    {
        // Unity's overloaded truth test also skips a marker that has already been destroyed.
        if (m_myLineStartMarker)
        {
            Destroy(m_myLineStartMarker);
        }
    }

    public void OnMarkerSet()
    {
        if (m_myLineStartMarker == null)
        {
            // Recreates the marker at the MyLine object's position, so m_myLine must be set.
            m_myLineStartMarker = (GameObject)(Instantiate(Resources.Load("Prefabs/Stage/MyLineStart"), m_myLine.gameObject.transform.position, Quaternion.identity));
        }
    }
	
	/// <summary>
	/// 赤線の動きを開始します.
	/// </summary>
	/// <param name="isLimit">赤線終了かどうか</param>
	public bool StartMyLine (bool isLimit = false) {
		// Movement is flagged and the timer cleared before the checks. The reset path below clears
		// m_moveStart again through ResetStage.
		m_moveStart = true;
		m_time = 0;
        OnMarkerRset();
        SoundManager.Instance.StopSE(SE_SWIPE);
        SoundManager.Instance.PlaySE(SE_TOUCH_END, false);

        //自動完成処理を行います
        CompleteLine();
	
        // Auto-completion runs first, so its points count toward the minimum. With MIN_LINECOUNT
        // 3, a 2-point line that hit no passable object is discarded, Alice stays where she is,
        // and the method returns false.
        if (m_myLine.GetCount() < MIN_LINECOUNT && m_completePoint == Vector3.zero)
        {
			//強制解除
            ResetStage(false);
			return false;
        }
		
		//ここからどこからでもはじめられるモードの場合
		if (m_isStartFromAnywhere) {
			//アリスを始点まで移動
			m_alice.SetPosition(m_myLine.GetLastLinePosition());
			m_alice.FadeIn(0.3f);
		}
		
		m_alice.OutPunyo();

		//チュートリアルの場合はイベント発行
		if (m_tutorial != null && !m_tutorial.isStart) {
			m_tutorial.OnSwipeActionDone();
			m_tutorial.isStart = true;
		}
		
		m_myLine.StartMyLine(isLimit);

		//エフェクト
		if (m_touchDoneParticleEffect != null) {
			// The effect object is destroyed after 5 seconds.
			GameObject effect = (GameObject)Instantiate(m_touchDoneParticleEffect, m_myLine.transform.position, Quaternion.identity);
            Destroy(effect, 5);
		}
		return true;
	}
	
	/// <summary>
	/// Add coin count and return added count.
	/// </summary>
	public int AddCoin () {
		// Pre-increment returns the new total, so the first coin returns 1.
		return ++m_coinCount;
	}
	
	/// <summary>
	/// get coin count.
	/// </summary>
	public int GetCoin () {
		return m_coinCount;
	}

	/// <summary>
	/// Gets the status.
	/// </summary>
	/// <returns>The status.</returns>
	public StageStatus GetStatus () {
		return m_status;
	}
	
	/// <summary>
	/// Sets the status.
	/// </summary>
	public void SetStatus (StageStatus status) {
		m_status = status;
	}
	
	/// <summary>
	/// このオブジェクトのBodyを無くしてクリックイベントを無視
	/// 赤線中はクリック無視
	/// </summary>
	/// <param name="active">If set to <c>true</c> active.</param>
	public void SetCollider (bool active) {
		// Unity's OnMouse events need this collider, so disabling it stops all press, drag and
		// release handling here.
		gameObject.GetComponent<BoxCollider2D>().enabled = active;
	}

	/// <summary>
	/// 赤線が始まっているかどうか
	/// </summary>
	public bool IsMoveStart () {
		return m_moveStart;
	}
	
	/// <summary>
	/// ドラッグ中かどうか
	/// </summary>
	public bool IsDragStart () {
		return m_isDragStart;
	}

	/// <summary>
	/// When true, drag segments skip raycasting and are never shortened, blocked or given a
	/// completion target. OnMouseUp's discard branch sets it back to false.
	/// </summary>
	public bool SkipRayDetection {
		get {
			return m_skipRayDetection;
		}
		set {
			m_skipRayDetection = value;
		}
	}

	
	/// <summary>
	/// 赤線の初期化
	/// </summary>
	public void ResetStage (bool resetAlice) {
		//キー消す
		OnMarkerRset();
		//スタート位置に戻す
		if (resetAlice) {
			// Alice returns to her start, drops her line and goes idle only when resetAlice is
			// true.
			m_alice.ResetPosition();
			m_alice.SetMyLine(null);
			m_lwfAlice.Idle(false);
		}
		m_camera.ResetPosition();
		m_routeGauge.SetMyLine(null);
		// m_myLine must be set here. It is deactivated first because Destroy takes effect only at
		// the end of the frame.
		m_myLine.gameObject.SetActive(false);
		Destroy(m_myLine.gameObject);
        m_myLine = null;
		
		// Returns to play so that a new line can be drawn.
		m_status = StageStatus.STAT_PLAY;
		m_moveStart = false;
	}
	
	/// <summary>
	/// ゲームオーバー演出
	/// </summary>
	public void ShowGameOver () {
		m_moveStart = false;
		m_status = StageStatus.STAT_GAMEOVER;
		m_time = 0;
		// Alice is hidden, but her position is still used below for the death effect.
		m_alice.gameObject.SetActive(false);
		m_buttonCanvasGO.SetActive(false);
		//ゲージもけす
		m_gaugeGO.SetActive(false);
		//赤線を投げて見せる
		m_myLine.gameObject.GetComponent<CircleCollider2D>().enabled = false;
		
        GameObject dieEffect = (GameObject)(Resources.Load("Prefabs/Effect/EffectDieLeft"));
        Instantiate(dieEffect, m_alice.transform.position, Quaternion.identity);

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_GAME_OVER, false);
	}
	
	/// <summary>
	/// ゲームオーバー演出(なし)
	/// </summary>
	public void ShowGameOverWithoutAnimation () {
        SoundManager.Instance.StopSE(SE_SWIPE);
		m_moveStart = false;
        // No waiting state: the fade load is requested at once, and STAT_NULL stops Update.
        FadeManager.Instance.LoadLevel(string.Empty, FADE_TIME_GAMEOVER, 0);
		m_status = StageStatus.STAT_NULL;
        m_lwfAlice.Idle(false);
		m_buttonCanvasGO.SetActive(false);
		//ゲージもけす
		m_gaugeGO.SetActive(false);
		//赤線を投げて見せる
		m_myLine.gameObject.GetComponent<CircleCollider2D>().enabled = false;
	}
		
	/// <summary>
	/// ゲームオーバー演出(画面外判定終了後)
	/// </summary>
	public void ShowGameOverWithStageoutOver (float delay = 0.0f) {
        SoundManager.Instance.StopSE(SE_SWIPE);
		m_moveStart = false;
		m_status = StageStatus.STAT_STAGEOUTOVER;
		m_buttonCanvasGO.SetActive(false);
		// Update uses this delay as the minimum shrink time before the final game over.
		m_stageOverDelay = delay;
		//ゲージもけす
		m_gaugeGO.SetActive(false);
		//赤線を投げて見せる
		m_myLine.gameObject.GetComponent<CircleCollider2D>().enabled = false;
	}
	
	/// <summary>
	/// クリア演出
	/// </summary>
	public void ShowGameClear () {
		//Keyを入手してなかったらリセット
		if (m_tutorial != null && m_tutorial.NeedToFindKey()) {
			//チュートリアルの場合
            m_lwfAlice.Burst(false);
			// A tutorial cleared without the key bursts Alice and enters the timed reset;
			// movement, UI and gauge are left as they are.
			m_status = StageStatus.STAT_TUTORIAL_RESET;
			m_time = 0;
			return;
		}
		
		m_moveStart = false;
		m_status = StageStatus.STAT_CLEAR;
		m_time = 0;
		
		// Marks the clear and the scene name on GameManager before the result sequence in Update.
		GameManager.Instance.IsClearStage = true;
        GameManager.Instance.LastClearedName = Application.loadedLevelName;
		
		m_buttonCanvasGO.SetActive(false);
		//ゲージもけす
		m_gaugeGO.SetActive(false);
		//赤線を投げて見せる
		m_myLine.gameObject.GetComponent<CircleCollider2D>().enabled = false;

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_GAME_CLEAR, false);
	}
	
	/// <summary>
	/// ステージ選択(チュートリアル中断)
	/// </summary>
	public void ShowStageSelect () {
		// If the line is moving, the game-over sequence starts first, so Update later requests the
		// fade load.
		if (m_moveStart) {
			ShowGameOver();
		}
		ShowNextDialog();
	}

	/// <summary>
	/// Show Next Dialog
	/// </summary>
	public void ShowNextDialog () {
        string nextPath = "Prefabs/UI/NextDialogCanvas";
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            // Japanese systems load the variant with the suffix, for example NextDialogCanvasJa.
            nextPath += "Ja";
        }
        GameObject nextCanvasGO = (GameObject)(Resources.Load(nextPath));
        GameObject nextCloneGO = (GameObject)Instantiate(nextCanvasGO, Vector3.zero, Quaternion.identity);
		// The canvas prefab must contain a child named NextDialog.
		GameObject nextDialog = nextCloneGO.transform.Find("NextDialog").gameObject;

        NextDialog nd = nextDialog.GetComponent<NextDialog>();
        nd.SetStars(m_coinCount, m_maxCoinCount);
        nd.StageIndex = m_stageIndex;
        if (m_nextStageName.Length > 0)
		{
			nd.ForceNextScene = m_nextStageName;
		}
		if (m_nextMovieName.Length > 0)
		{
			// A movie name is assigned after the stage name, so it wins when both are set.
			nd.ForceNextScene = m_nextMovieName;
		}
		if (m_tutorial != null) {
			m_tutorial.OnNextDialog();
		}
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_NEXT_DIALOG, false);
	}
	
	/// <summary>
	/// Show Menu Dialog
	/// </summary>
	public void ShowMenuDialog () {
        // Uses the same language suffix rule as ShowNextDialog.
        string nextPath = "Prefabs/UI/MenuDialogCanvas";
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            nextPath += "Ja";
        }
        GameObject nextCanvasGO = (GameObject)(Resources.Load(nextPath));
        Instantiate(nextCanvasGO, Vector3.zero, Quaternion.identity);
        SoundManager.Instance.PlaySE(SE_MESSAGE, false);
	}
			
	/// <summary>
	/// Show Hint Dialog
	/// </summary>
	public void ShowHintDialog () {
        // Uses the same language suffix rule as ShowNextDialog.
        string nextPath = "Prefabs/UI/HintDialogCanvas";
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            nextPath += "Ja";
        }
        GameObject nextCanvasGO = (GameObject)(Resources.Load(nextPath));
        Instantiate(nextCanvasGO, Vector3.zero, Quaternion.identity);
		SoundManager.Instance.PlaySE(SE_MESSAGE, false);
	}

	public bool IsSingleTouch () {
		// On Android and iPhone exactly one finger must be down. Every other platform counts as
		// single touch, so mouse input always passes.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			//アンドロイド、アイフォン
			return Input.touchCount == 1;
		}
		return true;
	}
}
