/*
 * A stage node on the select map. Awake reads the node's index from its BmpText label and maps it
 * to a scene name. Start shows stars or the greyed look from GameManager's star value, and scrolls
 * the layer to the last played stage. Drags longer than TOUCH_THRESHOLD frames are handed to
 * SelectTouchLayer. Shorter presses are taps that load the stage when it is playable or FORCE_ON
 * is set and the release point lies within TOUCH_RADIUS.
 */
using UnityEngine;

public class StageSelectButton : MonoBehaviour {

	public int SE_BUTTON = 23;
	public int TOUCH_THRESHOLD = 10;
	public float TOUCH_RADIUS = 1f;
	public bool FORCE_ON = false;
	
	private string m_nextSceneName;
	private int m_index;
	private int m_moveCount = 0;
	private bool m_isLoading = false;
	private bool m_isActive = false;

	private GameObject m_textGO;
	private GameObject m_stageGO;
	private GameObject m_stageGrayGO;
	private SelectTouchLayer m_layer;
	
	public string NextSceneName{ get { return m_nextSceneName;}}
	public int Index { get { return m_index;}}

	// Use this for initialization
	void Awake () {
		if( !GameManager.Instance.IsInit) {
			GameManager.Instance.Init();
			if( GameManager.Instance.GetPlayStageCount() == 0) {
				SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("Stage1", 0.5f);
			}
		}
		// Awake hides every star object first, so SetStars only has to switch objects on.
		ClearStars();

		m_textGO = transform.Find("BmpText").gameObject;
		m_stageGO = transform.Find("MapStage").gameObject;
		m_stageGrayGO = transform.Find("MapStageGray").gameObject;
		GameObject obj = GameObject.Find ("SelectTouchLayer");
		m_layer = obj.GetComponent<SelectTouchLayer>();
		
		// The label text must be an integer, or int.Parse throws and the rest of Awake is skipped.
		m_index = int.Parse( m_textGO.GetComponent<TextMesh>().text);
		m_nextSceneName = GameManager.Instance.GetStageNameByIndex( m_index);
	}
	
	void Start() {
		
		//星の表示
		RefreshCurrentStatus();
		
		if( m_index == GameManager.Instance.LastIndex) {
			// Moves the layer by the negative of this node's world x, within SetPosition's clamp.
			m_layer.SetPosition( new Vector3( -transform.position.x, 0, 0));
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnMouseDown () {
		m_moveCount = 0;
	}

	void OnMouseDrag() {
		m_moveCount++;
		if( m_moveCount == TOUCH_THRESHOLD) {
			m_layer.DragStart();
		}
		else if( m_moveCount > TOUCH_THRESHOLD) {
			m_layer.ScrollLayer();
		}
	}
	
	void OnMouseUp () {
		// Only releases with more drag frames than TOUCH_THRESHOLD end the layer's drag; any other
		// release is judged as a tap.
		if( m_moveCount > TOUCH_THRESHOLD) {
			m_layer.OnMouseUp();
		}
		else {
			//１本指間隔でしか検知しないので、指が離れた位置で再度距離を測る
			Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position);
			Vector3 v = Camera.main.ScreenToWorldPoint(
				new Vector3( Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
			// The release point is re-projected at the node's depth, so the tap counts only if the
			// finger lifts within TOUCH_RADIUS of the node.
			float distance = Vector3.Distance( transform.position, v);
			
			if( m_isActive || FORCE_ON) {
				if( distance <= TOUCH_RADIUS && !m_isLoading) {
					// Stores this stage as the last one and resets play count and clear state
					// before loading.
					GameManager.Instance.LastIndex = m_index;
					GameManager.Instance.StagePlayCount = 0;
					GameManager.Instance.IsClearStage = false;
					GameManager.Instance.LastClearedName = string.Empty;
					SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel( m_nextSceneName, 0.5f);
					if( SingletonMonoBehaviour<SoundManager>.Instance != null) {
						SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SE_BUTTON, false);
					}
					// Set after the load request, so later taps on this node do nothing.
					m_isLoading = true;
				} 
			}
		}
	}
	
	public void RefreshCurrentStatus() {
		int star = GameManager.Instance.GetStageStar( m_nextSceneName);
		// A star value of STAGE_READY or above means playable. Anything lower locks the stage and
		// shows it greyed out.
		m_isActive = (star >= GameManager.STAGE_READY)?true:false;
		
		if( m_isActive || FORCE_ON) {
			SetStars( star);
			SetStageBack( true);
		}
		else {
			SetStageBack( false);
		}
	}
	
	public void ClearStars() {
		for( int i = 0; i < 3; i++) {
			Transform child = transform.Find( "star"+i);
			if( child != null){
				child.gameObject.SetActive( false);
			}
			child = transform.Find( "star"+i+"b");
			if( child != null){
				child.gameObject.SetActive( false);
			}
		}
	}
	public void SetStars( int stars) {
		for( int i = 0; i < 3; i++) {
			// E.g. stars = 2 shows star0 and star1, plus the blank star2b.
			if( i < stars) {
				Transform child = transform.Find( "star"+i);
				if( child != null){
					child.gameObject.SetActive( true);
				}
			}
			else {
				Transform child = transform.Find( "star"+i+"b");
				if( child != null){
					child.gameObject.SetActive( true);
				}
			}
		}
	}

	public void SetStageBack( bool isActive) {
		m_textGO.SetActive( isActive);
		m_stageGO.SetActive( isActive);
		// The grey stage image shows exactly when the normal image and label are hidden.
		m_stageGrayGO.SetActive( !isActive);
	}
}
