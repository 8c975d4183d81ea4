/*
 * Scrolls the stage-select map sideways by dragging, with coasting and snapping to the nearest
 * chapter. After TOUCH_THRESHOLD drag frames, DragStart records the grab offset, and later frames
 * move the layer by SCROLL_RATE times the pointer's movement. On release, Update keeps applying a
 * decaying average of that movement until it is small, then tweens to the chapter position.
 * StageSelectButton also calls DragStart, ScrollLayer and OnMouseUp, so drags begun on a stage
 * node scroll this layer.
 */
using UnityEngine;

public class SelectTouchLayer : MonoBehaviour {

	private const float CHAPTER_WIDTH = 20.48f;
	private Vector3 m_screenPoint;
	private Vector3 m_offset;
	private bool m_drag = false;
	private bool m_autoScroll = false;
	private Vector3 m_moveAvg;
	private Vector3 m_lastPos;
	private Vector3 m_dragPos;
	private int m_moveCount = 0;
	private GameObject m_chapter2GO;
	private ChapterTitle m_chapterTitle;

	public float MAX_SCROLL_X = 120;
	public int TOUCH_THRESHOLD = 3;
	public float SCROLL_RATE = 2f;
	
	// Use this for initialization
	void Awake () {
		// Whichever of this and StageSelectButton.Awake runs first initializes GameManager; with
		// no stage played yet, the player is sent to Stage1.
		if( !GameManager.Instance.IsInit) {
			GameManager.Instance.Init();
			if( GameManager.Instance.GetPlayStageCount() == 0) {
				SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("Stage1", 0.5f);
			}
		}
		GameObject tutorial = GameObject.Find ("SelectTutorialCanvas");
		if( tutorial != null){
			m_chapter2GO = tutorial.transform.Find("Chapter2").gameObject;
		}
		m_chapterTitle = GameObject.Find("ChapterTitleCanvas/ChapterPanel").GetComponent<ChapterTitle>();
	}
	
	void Start () {
		if( SingletonMonoBehaviour<SoundManager>.Instance != null) {
			SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM( 0);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( Input.GetKeyUp( KeyCode.Escape)) {
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("TitleScene", 0.5f);
			return;
		}
		if( m_autoScroll) {
			// Each coast frame keeps 11/12 of the speed; an x step of 1.2 drops below 0.2 after
			// about 21 frames.
			m_moveAvg = (m_moveAvg * 11 + Vector3.zero) / 12;
			
			Vector3 pos = transform.position + m_moveAvg;
			SetPosition(pos);
			
			if( Mathf.Abs( m_moveAvg.x) < 0.2f) {
				m_autoScroll = false;
				fixedChapterPosition();
			}
		}
		else if( m_drag) {
			Vector3 dir = transform.position - m_lastPos;
			// Drag speed is a 5:1 running average of per-frame movement, which becomes the
			// starting speed of the coast.
			m_moveAvg = (m_moveAvg * 5 + dir) / 6; 
			
			m_lastPos = transform.position;
		}
		else {
			// When idle, the title of the chapter under the current position is shown; DragStart
			// hides it again.
			if( !m_chapterTitle.isShow) {
				m_chapterTitle.Show( PositionToChapter( transform.position.x));
			}
		}
	}
	
	void OnMouseDown() {
		m_moveCount = 0;
		m_moveAvg = Vector3.zero;
		m_lastPos = transform.position;
		
		// Stops a running snap tween so a new touch takes control of the position.
		iTween.Stop(gameObject);
	}

	void OnMouseDrag() {
		m_moveCount++;
		// Drag frames below the threshold count as a tap and move nothing; the frame that reaches
		// it starts the drag.
		if( m_moveCount == TOUCH_THRESHOLD) {
			DragStart();
		}
		else if( m_moveCount > TOUCH_THRESHOLD) {
			ScrollLayer();
		}
	}
	
	public void OnMouseUp() {
		// A release after a drag that started (DragStart ran, here or from a stage node) coasts;
		// a tap leaves the coast state untouched.
		if( m_drag) {
			m_drag = false;
			m_autoScroll = true;
		}
	}
	
	public void DragStart() {
		//クリックした場所の情報を取る
		m_screenPoint = Camera.main.WorldToScreenPoint(transform.position);
		//クリックした場所と、物体の中心のずれを保存
		m_offset = transform.position - Camera.main.ScreenToWorldPoint(
			new Vector3( Input.mousePosition.x, Input.mousePosition.y, m_screenPoint.z));

		m_moveAvg = Vector3.zero;
		
		m_drag = true;
		m_autoScroll = false;

		// m_dragPos then tracks the pointer's world position, so ScrollLayer moves by the
		// pointer's change and the layer does not jump.
		m_lastPos = m_dragPos = transform.position;
		
		m_chapterTitle.Hide();
	}
	
	public void ScrollLayer() {
		//マウス位置の取得、移動したい３D座標に変換して移動
  		Vector3 curScreenPoint = new Vector3( Input.mousePosition.x, Input.mousePosition.y, m_screenPoint.z);
		Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + m_offset;
		Vector3 dir = curPosition - m_dragPos;
		m_dragPos = curPosition;
		
		// E.g. a pointer move of 0.5 with SCROLL_RATE 2 shifts the layer by 1.
		curPosition = dir * SCROLL_RATE + transform.position;
		SetPosition( curPosition);
	}
	
	public void SetPosition( float x) {
		Vector3 pos = new Vector3( x, 0, 0);
		SetPosition( pos);
	}
	
	public void SetPosition( Vector3 pos) {
		// The layer only ever moves in x, and x is clamped to between -MAX_SCROLL_X and 0.
		pos.y = pos.z = 0;
		if( pos.x > 0) {
			pos.x = 0;
		}
		if( pos.x < -MAX_SCROLL_X) {
			pos.x = -MAX_SCROLL_X;
		}
		transform.position = pos;
		
		// 第２章の説明ダイアログを移動
		if( m_chapter2GO != null) {
			RectTransform rect = m_chapter2GO.GetComponent<RectTransform>();
			Vector3 temp = rect.anchoredPosition;
			// Each world unit of scroll moves the chapter 2 panel 56.8 UI units, and the panel
			// sits at 1136 when x is 0.
			temp.x = 56.8f * pos.x + 1136f;
			rect.anchoredPosition = temp;
		}
	}
	
	private int PositionToChapter( float x) {
		// Rounds to the nearest chapter, e.g. x -30 gives (30 + 10.24) / 20.48 + 1 = 2.96, floor
		// 2.
		return Mathf.FloorToInt((Mathf.Abs(x) + (CHAPTER_WIDTH /2)) / CHAPTER_WIDTH + 1);
	}
	
	private float ChapterToPosition( int ch) {
		// Chapter 1 sits at 0, chapter 2 at -20.48, and so on.
		return (ch -1) * -CHAPTER_WIDTH;
	}
	
	private void fixedChapterPosition() {
		// Snaps over 0.5 s with ease-out, and every tween value passes through SetPosition, so
		// clamping and the panel stay in step.
		iTween.ValueTo (gameObject, iTween.Hash(
			"from", transform.position.x,
			"to", ChapterToPosition( PositionToChapter( transform.position.x)),
			"easeType", iTween.EaseType.easeOutCubic,
			"time", 0.5f,
			"onUpdate", (System.Action<float>)((pos) => {
				SetPosition (pos);
			})
		));
	}
}
