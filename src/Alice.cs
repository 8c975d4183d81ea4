/*
 * Controls the Alice character during a stage. Awake finds the goal object, the TouchLayer and the
 * Shadow child, and records the starting position. It enables the Animator only when a tutorial
 * object exists and the layer is not in start-from-anywhere mode. MoveAlice follows the MyLine
 * given through SetMyLine, turning Alice to face where she is heading. Goal animations run on
 * iTween and end by deactivating the object, and fades send iTween values through setAlpha so the
 * LWF animation and the shadow change together.
 */
using UnityEngine;
using LWF;

public class Alice : MonoBehaviour {

	/// <summary>
	/// Tracks whether the object is turned 180 degrees about Y, so MoveAlice rotates only when the
	/// direction of travel changes.
	/// </summary>
	bool m_isFlipped;
	Vector3 m_lastPosition;

	//Aliceのアニメーション制御
	LwfAlice m_lwfAlice;

	//アリスに与えられたライン
	MyLine m_myLine;

	GameObject m_goal;

	//タッチを制御するスクリプト
	TouchLayer m_layer;

	//影
	GameObject m_shadow;

	void Awake()
	{
		m_goal = GameObject.FindWithTag("PickupGoal");

		GameObject layer = GameObject.Find("TouchLayer");
		m_layer = layer.GetComponent<TouchLayer>();
		
		//影の初期化
		m_lwfAlice = this.gameObject.GetComponent<LwfAlice>();
		m_shadow = this.transform.Find("Shadow").gameObject;

		//初期状態を記録しておく
		m_lastPosition = this.transform.position;

		//チュートリアルがある場合のみAnimatorを有効にする
		GameObject tc = GameObject.FindWithTag("TutorialControl");
		gameObject.GetComponent<Animator>().enabled = (tc != null && !m_layer.m_isStartFromAnywhere);
	}

	void Start()
	{
		if(m_layer.m_isStartFromAnywhere) {
			// Starts invisible in start-from-anywhere mode until something such as FadeIn raises
			// the alpha.
			setAlpha(0);
		}
	}

	// Update is called once per frame
	void Update () {
	}

	void OnDisableAnimator()
	{
		Animator a = gameObject.GetComponent<Animator>();
		a.enabled = false;
	}
	
	void OnSetStartFromAnywhere()
	{
		m_layer.m_isStartFromAnywhere = true;
	}
	
	//座標をセットする
	public void SetPosition(Vector3 pos)
	{
		m_lwfAlice.SetPosition(pos);
	}
	
	//座標を初期化してロード直後の状態へ戻す
	public void ResetPosition()
	{
        this.transform.position = m_lastPosition;
	}

	public void MoveAlice()
	{
		m_lwfAlice.Run(false);

		// SetMyLine must have been called first. The position comes from the line's first point,
		// while the point from GetNextPostion(3) only decides facing.
		Vector3 src = m_myLine.GetAt(0);
		Vector3 dest = m_myLine.GetNextPostion(3);
		// The 0.1 margin stops tiny moves near dest.x from flipping back and forth: at x = 2.0, a
		// dest.x of 1.85 turns Alice (2.0 > 1.95), but a dest.x of 1.95 does not.
		if(this.transform.position.x > dest.x + 0.1f && !m_isFlipped) {
			m_isFlipped = true;
			this.transform.Rotate(Vector3.up * -180);
		} else if(this.transform.position.x < dest.x - 0.1f && m_isFlipped) {
			m_isFlipped = false;
			this.transform.Rotate(Vector3.up * 180);
		}

		m_lwfAlice.SetPosition(src);
	}

	public void SetGoalAnimation()
	{
		Vector3 goal = m_goal.transform.position;
		// iTween calls GoalAnimationDone with this gameObject after the one-second move, which
		// hides Alice while the 1.5-second shrink is still running.
		iTween.MoveTo(gameObject, iTween.Hash("x", goal.x, "y", goal.y+0.2f, "time", 1f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "GoalAnimationDone", "oncompleteparams", gameObject));
		iTween.RotateTo(gameObject, iTween.Hash("z", 200, "time", 1f));
		iTween.ScaleTo(gameObject, iTween.Hash("x", 0.001f, "y", 0.001f, "time", 1.5f));
	}

	//ステージ３のアニメーション
	public void SetGoalWalkAnimation()
	{
		iTween.MoveBy(gameObject, iTween.Hash("x",2.5, "time", 3f, "oncomplete", "GoalAnimationDone", "oncompleteparams", gameObject));

		// The line moves by the same 2.5 over the same 3 seconds, so it stays under Alice.
		iTween.MoveBy(m_myLine.gameObject, iTween.Hash("x",2.5, "time", 3f));
	}

	void GoalAnimationDone(GameObject obj)
	{
		obj.SetActive(false);
	}

	public void OnPunyo()
	{
		GetComponent<Animator>().SetBool("isDrawing",true);
	}

	public void OutPunyo()
	{
		GetComponent<Animator>().SetBool("isDrawing",false);
	}

	//ラインを設置
	public void SetMyLine(MyLine myLine)
	{
		m_myLine = myLine;
	}

	//フェードイン処理
	public void FadeIn(float time)
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", time, "easetype", "linear", "onupdate", "setAlpha"));
	}

	//フェードアウト処理
	public void FadeOut(float time)
	{
		iTween.ValueTo(gameObject, iTween.Hash( "from", 1.0f, "to", 0.0f, "time", time, "easetype", "linear", "onupdate", "setAlpha"));
	}

	//アニメーションオブジェクトの透過率を設定する
	public void setAlpha(float newAlpha)
	{
		gameObject.GetComponent<LwfAlice>().setAlpha(newAlpha);
		m_shadow.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, newAlpha);
	}
}
