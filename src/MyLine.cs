/*
 * Moves a drawn line object along its recorded shape and reacts to the stage objects it touches.
 * AddPosition fills m_list (the shape) and m_movePos (recent positions). After Init sets FPS,
 * MoveMyLine steps the object by the gaps between points in m_list, looping over the shape. The
 * trigger handlers branch on TouchLayer state: with no drag started, touching a tagged object
 * hands drawing to TouchLayer. Otherwise, tags flip, rotate, warp or mirror the route, collect
 * items, or end the stage. m_isFlippedX/Y link wall bounces to the move loop.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MyLine : MonoBehaviour {

	public float STAGEOVER_COUNT = 30.0f;

	/// <summary>
	/// Sound effect ids passed to SoundManager.PlaySE. SE_COIN_GET is the first of four consecutive
	/// coin sounds (see the PickupCoin case).
	/// </summary>
	public int SE_WALL = 6;
	public int SE_BOUND = 22;
	public int SE_FLIP = 24;
	public int SE_REVERSE = 25;
	public int SE_CLOCK = 26;
	public int SE_MESSAGE = 27;
	public int SE_WARP = 28;
	public int SE_GATE_OPEN = 5;
	public int SE_COIN_GET = 33;

	private List<Vector3> m_list;		//線座標
	private List<Vector3> m_movePos;	//軌道座標
	private int m_moveCount;			//移動カウント
	private int m_overCount;			//線外滞在カウント
	/// <summary>
	/// When set, the x (or, below, y) part of every step read from m_list is negated, mirroring the
	/// remaining route. CheckWallBounds toggles these flags and Clear resets them.
	/// </summary>
	private bool m_flipX;
	private bool m_flipY;
	//連続で同じ軸に反射しないようにするためのフラグ
	private bool m_isFlippedX = false;
	/// <summary>
	/// MoveMyLine clears both flags after every step. So several wall triggers between two steps
	/// toggle each axis at most once instead of cancelling each other.
	/// </summary>
	private bool m_isFlippedY = false;

	private TouchLayer m_layer;
	// Trailの表示時間
	private float m_myLineTrailTime = 200.0f;
	// 軌跡（トレイル）
	private UnityEngine.TrailRenderer m_myLineTrail;
	// アリス
	private Alice m_alice; 
	//移動時間に対するフレームレートを定義、
	//それを基準にフレームカウントを算出	
	private int FPS;

	//ピックアップ回収数
	private int m_pickupCount = 0;
	/// <summary>
	/// Counts down as keys are collected. The goal opens once it is zero or below.
	/// </summary>
	private int m_keyCount = 0;
	/// <summary>
	/// Coins taken so far, read only to choose the coin sound.
	/// </summary>
	private int m_coinCount = 0;

	//　ゴール
	private GameObject m_goal;
	// カメラ
	private StageCamera m_camera;
	// チュートリアル
	private Tutorial m_tutorial = null;

    /// <summary>
    /// When null, a wall hit spawns no effect object.
    /// </summary>
    public GameObject m_wallCollisionEffect;
	/// <summary>
	/// Index 0 is spawned for a goal key and index 1 for a coin. Each copy is destroyed after two
	/// seconds.
	/// </summary>
	public GameObject[] effects;

	void Awake(){
		// TouchLayer, the main camera and the object named Alice are used without null checks. The
		// tutorial lookup is guarded, so stages without one leave m_tutorial null.
		m_list 		= new List<Vector3>();
		m_movePos 	= new List<Vector3>();
		m_goal = GameObject.FindWithTag ("PickupGoal");
	
		GameObject layer = GameObject.Find("TouchLayer");
		m_layer = layer.GetComponent<TouchLayer>();

		layer = GameObject.FindWithTag ("MainCamera");
		m_camera = layer.GetComponent<StageCamera>();


		InitStatus ();

		// チュートリアル初期化
		layer = GameObject.FindWithTag ("TutorialControl");
		if (layer != null) {
			m_tutorial = layer.GetComponent<Tutorial> ();
		}

		m_alice = GameObject.Find ("Alice").GetComponent<Alice> ();

	}

	// 回収状態をリセットする
	public void InitStatus(){
		// Counts what is in the scene at call time. For example, three objects tagged
		// PickupGoalKey give m_keyCount 3, and the goal stays locked until all three are taken.
		// m_coinCount is not reset here.
		m_pickupCount = m_keyCount = 0;

		// 回収アイテムの初期化
		var objects = GameObject.FindGameObjectsWithTag ("Pickup");
		if (objects != null) {
			m_pickupCount += objects.Length;
		}
		objects = GameObject.FindGameObjectsWithTag ("PickupBox");
		if (objects != null) {
			m_pickupCount += objects.Length;
		}


		// 回収アイテム（ゴール開放キー）
		objects = GameObject.FindGameObjectsWithTag ("PickupGoalKey");
		if (objects != null) {
			m_keyCount += objects.Length;
		}
	}

	// Use this for initialization
	void Start () {
		// m_myLineTrail stays null until this runs, and SetTrailTime and the trigger handlers
		// dereference it. The trail is parented so it follows the object.
		GameObject layer = GameObject.Find("TouchLayer");
		m_layer = layer.GetComponent<TouchLayer>();

		// trailを生成してMyLineの子にする。
		GameObject obj = (GameObject)Instantiate (Resources.Load ("Prefabs/Stage/MyLineTrail"), this.transform.position, Quaternion.identity);
		m_myLineTrail = obj.GetComponent<UnityEngine.TrailRenderer> ();
		m_myLineTrail.time = m_myLineTrailTime; 
		obj.transform.parent = this.transform; 

	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// プレイヤーが他のコライダーと接触した場合に呼び出される
	/// </summary>
	void OnTriggerEnter2D (Collider2D other) {

		// This branch runs while TouchLayer reports no drag start. Every listed tag gets the same
		// handoff and other tags are ignored.
		if(!m_layer.IsDragStart()){
			switch(other.gameObject.tag){
			case "FlipMark":			//線反転
			case "ReverseY":			//線の反転（Ｘ軸）
			case "MoveEnemy":			//移動する岩(?)
			case "EnemyNeedle":			//移動する岩(?)
			case "Enemy":				//移動する岩(?)
			case "StageoutOver":		//滞在時間内に線外だと負け
			case "Wall":				//壁
			case "PickupCoin":			//アイテム
			case "PickupGoalKey":		//ゴール解除用アイテム
			case "PickupGoal":			//ゴール
			case "BoxGoal":				//ゴール
			case "Stageout":			//線消失判定
			case "Clock":				//速度変更判定
			case "Warp":				//ワープ
				//描画オブジェクトの描画先を変更する
				m_layer.OnMarkerRset();
				//描画オブジェクトの描画先を線にするため、
				//OnTriggerExit()できても線を描画開始しないようにする
				m_layer.SkipRayDetection = true;
				//描画済みの線を消す
				m_myLineTrail.enabled = false;
				break;
			default:
				break;
			}
		}
		else{
			//描画オブジェクトが線に向かっている（線はスルー判定にしている）のではない場合
			if(!m_layer.SkipRayDetection){

				// Several cases share a pattern: if movement has not started, the touched object's
				// position goes to SetCompletePoint and StartMyLine is asked to begin. If that
				// returns false, the case stops there.
				switch(other.gameObject.tag){

				case "Warp":
					// ワープ時はワープ先の位置へ移動させる
					GameObject warp_dest = other.gameObject.GetComponent<Warp> ().m_Destionation;
					if (warp_dest == null) {
						break;
					}
					// Warp shifts the object and every stored point by the same offset, so the
					// shape continues from the destination. The destination's collider is turned
					// off so its trigger cannot fire on arrival.
					if (m_layer.IsMoveStart () || m_layer.StartMyLine ()) {
						Vector3 diff = warp_dest.transform.position - this.gameObject.transform.position;
						Warp (diff);
						warp_dest.GetComponent<BoxCollider2D> ().enabled = false;
						warp_dest.GetComponent<Warp> ().activateStopDelay ();
						SingletonMonoBehaviour<SoundManager>.Instance.PlaySE (SE_WARP);
					}
					break;

				case "FlipMark":			//線反転
					if (!m_layer.IsMoveStart ()) {
						m_layer.SetCompletePoint (other.gameObject.transform.position);
						if (!m_layer.StartMyLine ()) {
							break;
						}	
					} 

					var flip_dir = other.GetComponent<FlipMark> ().flipDirection;
					// 向き指定がない場合は反転しない
					if (flip_dir == Vector3.zero) {
						break;
					}

					// The angle from the line's overall direction to flipDirection is made 0–360
					// by the cross product's z sign. Example: direction (1,0) and flip (0,1) give
					// Angle 90 and cross z +1, so 270. PointRotate by 270 maps (1,0) onto (0,1).
					var my_line_dir = getDirection ();
					var flip_angle = Vector2.Angle (my_line_dir, flip_dir);
					var mc = Vector3.Cross (my_line_dir, flip_dir);
					if (mc.z > 0) {
						flip_angle = 360 - flip_angle;
					}

					// Rotation is about the mark. Warp then moves object and points by the gap to
					// the mark, so the new route starts exactly there. Destroying the mark makes
					// it act once.
					RouteRotate (other.gameObject.transform.position, flip_angle);
					var diff2 = other.gameObject.transform.position - this.gameObject.transform.position;
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE (SE_FLIP);
					// RouteRotateの修正により直線を描いたリダイレクトが発生するため
					// Warp先に線を引かないようにする
					Warp (diff2);

					Destroy (other.gameObject);
					break;

				case "ReverseY":			//線の反転（Ｘ軸）
					if (!m_layer.IsMoveStart ()) {
						m_layer.SetCompletePoint (other.gameObject.transform.position);
						if (!m_layer.StartMyLine ()) {
							break;	
						}
					}
					// Mirrors across the horizontal line at the object's own y. The object stays
					// put (2y − y = y) and only the stored shape is reflected.
					FlipY (this.gameObject.transform.position.y);
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE (SE_REVERSE);
					Destroy (other.gameObject);
					break;
				case "MoveEnemy":			//移動する岩(?)
				case "EnemyNeedle":			//移動する岩(?)
					// Fatal only once movement has started. While drawing, these are ignored.
					if (m_layer.IsMoveStart ()) {
						//移動広場で線と敵が接触したらゲームオーバ
						m_layer.ShowGameOver ();
					}
					break;
				case "Enemy":
					//描画中であれば危険。線と敵が接触したらゲームオーバ
					if (!m_layer.IsMoveStart ()) {
						// Enemy is fatal in both phases. Before movement it ends through the
						// stage-out game over with a zero argument.
						m_layer.ShowGameOverWithStageoutOver (0);
					} else {
						m_layer.ShowGameOver ();
					}
					break;
				case "StageoutOver":	//滞在時間内に線外だと負け
					if (!m_layer.IsMoveStart ()) {
						m_layer.ShowGameOverWithStageoutOver (0f);
						break;
					}
					// During movement the game over gets 0.5 and Alice shrinks to 0.005 scale over
					// three seconds. While drawing, it ended above with 0.
					m_layer.ShowGameOverWithStageoutOver (0.5f);
					iTween.ScaleTo (this.m_alice.gameObject, iTween.Hash (
						"x",0.005f,
						"y",0.005f,
						"time",3.0f
					));
					break;
				case "Wall":			//壁
					// 描画中であれば描画を開始し、切無い場合にはコリジョンのみチェックをおこなう
					if (!m_layer.IsMoveStart ()) {
						if (!m_layer.StartMyLine ()) {
							break;
						}
					}

					if (this.m_wallCollisionEffect != null) {
						GameObject effect = (GameObject)Instantiate (this.m_wallCollisionEffect, this.gameObject.transform.position, Quaternion.identity);
						Destroy (effect, 1f);
					}

					// Flips the route's x or y depending on which side of the wall was hit. The
					// sound plays even when no flip happens because the axis was already flipped
					// this step.
					CheckWallBounds (this.gameObject, other);
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE (SE_WALL);
					break;
				case "PickupCoin":			//アイテム
					if (!m_layer.IsMoveStart ()) {
						m_layer.SetCompletePoint (other.gameObject.transform.position);
						if (!m_layer.StartMyLine ()) {
							break;
						}
					}
					GameObject effectobj = (GameObject)Instantiate (effects [1], other.gameObject.transform.position, Quaternion.identity);
					Destroy (effectobj, 2);
					Destroy (other.gameObject);
					// The sound rises per coin. The first plays SE_COIN_GET, the second +1, the
					// third +2, and the fourth and later +3 (36 with the default 33).
					int sound_id = SE_COIN_GET;
					if (m_coinCount >= 3) {
						sound_id = SE_COIN_GET + 3;
					} else {
						sound_id = SE_COIN_GET + m_coinCount;
					}
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE (sound_id);
					m_coinCount++;

					m_layer.AddCoin ();
					if (null != m_tutorial) {
						m_tutorial.GetComponent<Tutorial> ().OnGetCoin ();
					}

					break;
				case "PickupGoalKey":		//ゴール解除用アイテム
					if (!m_layer.IsMoveStart ()) {
						m_layer.SetCompletePoint (other.gameObject.transform.position);
						if (!m_layer.StartMyLine ()) {
							break;	
						}
					}
					effectobj = (GameObject)Instantiate (effects [0], other.gameObject.transform.position, Quaternion.identity);
					Destroy (effectobj, 2);
					Destroy (other.gameObject);
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE (1);

					// When this reaches zero or below, the goal's child named Lock is hidden and
					// the gate sound plays. The tutorial is told whether this was the last key.
					this.m_keyCount--;
					//鍵を全部回収したら封印を解く
					if (m_goal != null) {
						if (m_keyCount <= 0) {
							Transform o = this.m_goal.transform.Find ("Lock");
							o.gameObject.SetActive (false);
							SingletonMonoBehaviour<SoundManager>.Instance.PlaySE (SE_GATE_OPEN);
						}
					}

					if (m_tutorial != null) {
						m_tutorial.GetComponent<Tutorial> ().OnGetKey ((m_keyCount <= 0));
					}

					break;
				case "PickupGoal":			//ゴール
				case "BoxGoal":				//ゴール
					// チュートリアル用ゴール接触
					if (null != m_tutorial) {
						if (!m_layer.IsMoveStart ()) {
							m_layer.ShowGameOverWithoutAnimation ();
							break;
						} else {
							m_tutorial.GetComponent<Tutorial> ().OnGoal ();
							// 鍵を取り忘れた場合はリセットさせる
							if (m_tutorial.NeedToFindKey ()) {
								m_layer.ShowGameClear ();
								break;
							}
						}
					}
					//勝利
					if (m_keyCount <= 0) {
						if (other.gameObject.tag == "PickupGoal") {
							GameObject goalEffect = (GameObject)Resources.Load ("Prefabs/Effect/GoalEffect");
							Vector3 effectPos = other.gameObject.transform.position;
							effectPos.z -= 100f;
							Instantiate (goalEffect, effectPos, Quaternion.identity);
						}

						this.gameObject.GetComponent<CircleCollider2D> ().enabled = false;
						m_layer.ShowGameClear ();
					}
					break;

				case "Stageout":		//線消失判定						
					// Ends the stage in either phase, without the start checks the other cases
					// use.
					m_layer.ShowGameOverWithoutAnimation ();
					break;
				case "Clock":			//速度変更判定
					if (!m_layer.IsMoveStart ()) {
						m_layer.SetCompletePoint (other.gameObject.transform.position);
						if (!m_layer.StartMyLine ()) {
							break;	
						}
					}
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE (SE_CLOCK);
					// Copies the clock's m_GameSpeed into TouchLayer. Destroying the clock makes
					// it apply once.
					m_layer.m_moveSpeed = other.gameObject.GetComponent<Clock> ().m_GameSpeed;
					Destroy (other.gameObject);
					break;
				default:
					break;
				}
			}
		}
	}

	/// <summary>
	/// Runs every physics step while overlapping, whatever the drag state. A wall keeps pushing the
	/// object back through its history. StageoutOver during movement keeps calling the camera zoom
	/// on Alice with 48 and 4.0.
	/// </summary>
	void OnTriggerStay2D(Collider2D other) {
		switch (other.gameObject.tag) {
		case "Wall":
			BackMyLine (this.gameObject, other);
			break;
		case "StageoutOver":		// 引っかかると あふぉー  
			if (m_layer.IsMoveStart()) {
				m_camera.ZoomCameraToPosition (m_alice.gameObject.transform.position, 48, 4.0f);
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// OnTriggerEnter()の逆で、描画オブジェクトがトリガー外に出た際に呼び出される
	/// </summary>
	void OnTriggerExit2D(Collider2D other){

		//タップを離すと所定の位置に崩折るが、
		//このときOnTriggerExit()が実行されるため、
		//タップを離した正はここで処理指せないようにしている
		//また、MyLineはコライダのトリガーイベントを使用して
		//目的のオブジェクトを描画しているが、
		//線と敵が接触したら判定終了なので、ここに到達しないように処理している
		if(m_layer != null){

			// Before movement only: leaving any listed object restarts the line as a single point
			// at the current position and restores the marker. This undoes what OnTriggerEnter2D
			// set up.
			if(!m_layer.IsMoveStart()){

				switch(other.gameObject.tag){
				case "FlipMark":			//線反転
				case "ReverseY":			//線の反転（Ｘ軸）
				case "MoveEnemy":			//移動する岩(?)
				case "EnemyNeedle":			//移動する岩(?)
				case "Enemy":				//移動する岩(?)
				case "Wall":				//壁
				case "PickupCoin":			//アイテム
				case "PickupGoalKey":		//ゴール解除用アイテム
				case "PickupGoal":			//ゴール
				case "BoxGoal":				//ゴール
				case "Stageout":			//線消失判定
				case "Clock":				//速度変更判定
				case "Warp":				//ワープ
					// Clear empties both lists and resets flips, so the point added next is the
					// sole start of a new shape.
					Clear ();
					// The old trail is destroyed, discarding what it drew. The replacement
					// receives the stored m_myLineTrailTime.
					Destroy (this.m_myLineTrail.gameObject);
					AddPosition (transform.position);
					m_layer.OnMarkerSet();
					//                            線オブジェクトの描画再開処理が済んだので、
					//                            トリガーイベント中に描画をスキップするフラグを外す
					m_layer.SkipRayDetection = false;
					// trailを生成してMyLineの子にする。
					GameObject obj = (GameObject)Instantiate (Resources.Load ("Prefabs/Stage/MyLineTrail"), this.transform.position, Quaternion.identity);
					this.m_myLineTrail = obj.GetComponent<UnityEngine.TrailRenderer> ();
					obj.GetComponent<UnityEngine.TrailRenderer> ().time = m_myLineTrailTime; 
					obj.transform.parent = this.transform; 
					break;
				default:
					break;
				}
			}
		}

	}

	public bool StartMyLine(bool isLimit = false){
		// Sets the trail lifetime to one loop of the shape: point count divided by FPS. For
		// example, 120 points at 60 FPS give 2 seconds, so the trail shows about one shape's
		// length. Returns true in every case.
		m_moveCount =0;

		// 線の長さを移動時間で等速化する
		// 元の長さ / 全体移動時間 + くっつけた長さ / くっつけた時間 = FPS で等速にする。
		SetTrailTime ((float)m_list.Count / (float)FPS);

		return true;
	}

	public void MoveMyLine(float time){

		// time is total elapsed movement time, and the loop runs the missing steps to reach
		// time*FPS. So a long frame takes several steps in one call. Example: FPS 60 and time 0.5
		// give 30 steps in all. When i reaches the last point it wraps to 0, repeating the shape.
		int countForMove = (int)(time * this.FPS);
		int i = m_moveCount % m_list.Count;

		while(m_moveCount < countForMove){

			if(i+1 >= m_list.Count){
				i = 0;
			}

			Vector3 pos = m_list[i+1] - m_list[i];

			if (m_flipX) {
				pos.x *= -1;
			}
			if (m_flipY) {
				pos.y *= -1;
			}

			Vector3 newPos = gameObject.transform.position;
			// In the stage-out state each step is cut to a tenth and loses any downward part, so
			// the object drifts slowly and never down.
			if (m_layer.GetStatus () == TouchLayer.StageStatus.STAT_STAGEOUTOVER) {
				pos.y = (pos.y > 0) ? pos.y : 0;
				newPos += pos * 0.1f;
			} else {
				newPos += pos;
			}
			newPos.z = 0f;

			// 次の座標を予測しておく
			SetNextPosition (newPos);

			m_moveCount++;
			i = m_moveCount % m_list.Count;

			// 値反転済み判定をリセットする
			m_isFlippedX = m_isFlippedY = false;

		}
	}

	// 次の座標を線上の現在位置にセットする
	public void SetNextPosition(Vector3 pos){

		// 配列をずらす
		ShiftMovePosition ();

		// 次の座標を保存しておく
		m_movePos[0] = pos;

		// 移動する
		gameObject.transform.position = pos;
	}

	// 指定数先の線上の座標を返す
	public Vector3 GetNextPostion(int index){

		// Simulates index further steps with the same wrap, flips and stage-out damping as
		// MoveMyLine, changing no state. Index 0 or less returns the current position.
		int limitCount = m_moveCount + index;
		int i = m_moveCount;

		int mov = m_moveCount % m_list.Count;

		Vector3 nextPos = gameObject.transform.position;
		Vector3 pos = gameObject.transform.position;

		while (i < limitCount) {
			if (mov + 1 >= m_list.Count) {
				mov = 0;
			}

			var tempPos = m_list [mov+1] - m_list [mov];
			nextPos = pos;

			if (m_flipX) {
				tempPos.x *= -1;
			}
			if (m_flipY) {
				tempPos.y *= -1;
			}
			if (m_layer.GetStatus () == TouchLayer.StageStatus.STAT_STAGEOUTOVER) {
				tempPos.y = (tempPos.y > 0) ? tempPos.y : 0;
				nextPos += tempPos * 0.1f;
			} else {
				nextPos += tempPos;
			}

			// 変に潜り込ませないようにz座標を0にしておく
			nextPos.z = 0f;

			pos = nextPos;
			i += 1;
			mov = i % m_list.Count;
		}

		return nextPos;
	}

	// 配列をずらす
	private void ShiftMovePosition(){
		// 配列をえっちらおっちらコピーしていく
		// ずらしていくときは降順にずらしていく
		for (int i = m_movePos.Count - 1; i > 0; i--) {
			// Shifts each entry one slot toward the end, dropping the oldest. m_movePos thus keeps
			// a fixed-length history, newest at index 0, whose length was set by AddPosition.
			m_movePos [i] = m_movePos [i - 1];
		}

	}

	/// <summary>
	/// 壁で折り返す.　単純に壁のBoundsの上下左右4頂点から目下の頂点に伸ばしたベクトルの角度が
	/// 幅方向だったら左右、高さ方向だったら上下に反射する。（上下左右４つの長方形に壁を4つに分けて角度を比較する）
	/// </summary>
	void CheckWallBounds(GameObject myLine, Collider2D wallCollider) {
		// Classifies the hit by the angle from the wall center to the object, 0–360 from +x.
		// Example: a 4×2 wall gives top corners near 26.6° and 153.4° and bottom corners near
		// 206.6° and 333.4°. An object at 90° flips y, and one at 10° flips x.
		Vector3 wallCenter = wallCollider.collider2D.bounds.center;
		Vector3 wallMax = wallCollider.collider2D.bounds.max;
		Vector3 wallMin = wallCollider.collider2D.bounds.min;

		Vector3 a = new Vector3 (wallMax.x, wallMax.y, wallCenter.z);
		Vector3 b = new Vector3 (wallMin.x, wallMax.y, wallCenter.z);
		Vector3 c = new Vector3 (wallMax.x, wallMin.y, wallCenter.z);
		Vector3 d = new Vector3 (wallMin.x, wallMin.y, wallCenter.z);

		// からのベクトル
		Vector3 t = new Vector3 (1f, 0, 0);
		Vector3 s = new Vector3 (myLine.transform.position.x, myLine.transform.position.y, wallCenter.z);

		float angleA = Vector3.Angle (t, a-wallCenter);
		float angleB = Vector3.Angle (t, b-wallCenter);
		float angleC = 360f - Vector3.Angle (t, c-wallCenter);
		float angleD = 360f - Vector3.Angle (t, d-wallCenter);

		float vecAngle = Vector3.Angle (t, s-wallCenter);
		if (s.y < wallCenter.y) {
			vecAngle = 360f - vecAngle;
		}

		// 上下の壁にぶつかった場合
		if (angleA <= vecAngle && vecAngle <= angleB || angleD <= vecAngle && vecAngle <= angleC) {
			// Blocks a second toggle before the next step, which would undo this one.
			if (m_isFlippedY == false) {
				m_flipY = !m_flipY;
				m_isFlippedY = true;
			}
		}
		// 左右の壁にぶつかった場合
		else {
			if (m_isFlippedX == false) {
				m_flipX = !m_flipX;
				m_isFlippedX = true;
			}
		}
	}

	/// <summary>
	/// 壁にぶつかった時の処理
	/// </summary>
	void BackMyLine(GameObject myLine, Collider2D wallCollider){

		// 座標配列を一つ戻して直前で折り返すように
		for (int i = 0; i < 3 && i < m_movePos.Count -1; i++) {
			Vector3 pos = m_movePos[i + 1];
			myLine.transform.position = pos;
			m_movePos[i] = pos;
		}
		
	}


	/// <summary>
	/// 線データを初期化.
	/// </summary>
	public void Init(int fps){

		// FPS is the rate StartMyLine divides by and MoveMyLine multiplies by.
		Clear ();

		FPS = fps;
	}
	public void Clear()
	{
		// m_moveCount and m_overCount are left alone. StartMyLine resets the former.
		m_list.Clear();

		m_movePos.Clear();

		m_flipX = false;
		m_flipY = false;
	}
	public void AddPosition(Vector3 pos){
		// Each point goes into both lists, so the history length equals the points added since the
		// last Clear.
		m_list.Add(pos);
		m_movePos.Add(pos);
	}
	public Vector3 GetAt(int index){
		// Reads the position history, not the shape.
		return m_movePos[index];
	}
	public void RemoveAt(int index){
		// Removes from the history only. m_list keeps its point, so the lists can differ in length
		// afterward.
		m_movePos.RemoveAt(index);
	}
	public int GetCount(){
		return m_movePos.Count;
	}
	public Vector3 GetLastLinePosition(){
		return m_list[m_list.Count-1];
	}
	public int IncreaseOverCount(){
		// Pre-increment returns the new count, 1 on the first call.
		return ++m_overCount;
	}

	public void Warp(Vector3 diff){
		// Zeroing z keeps the shift in the 2D plane.
		diff.z = 0f;

		gameObject.transform.position += diff;

		for (int i = 0; i < m_list.Count; i++) {
			m_list [i] += diff;
		}
	}

	public void FlipY(float y){
		this.gameObject.transform.position = new Vector3(gameObject.transform.position.x, 2*y - gameObject.transform.position.y, gameObject.transform.position.z);

		for (int i = 0; i < m_list.Count; i++) {
			m_list [i] = new Vector3 (m_list [i].x, 2*y - m_list [i].y, m_list [i].z);
		}

	}

	public Vector3 getDirection(){
		// The chord from the first to the last point, not the current segment's direction.
		var diff = m_list[m_list.Count-1] - m_list[0];
		return diff;
	}

	public void RouteRotate(Vector3 center, float angle) {
		gameObject.transform.position = PointRotate(center, gameObject.transform.position, angle);

		for (int i = 0; i < m_list.Count; i++) {
			m_list [i] = PointRotate(center, m_list [i], angle);
		}

	}

	// 三次元線形変換による線分回転
	private Vector3 PointRotate(Vector3 center, Vector3 p1, float angle){
		Vector3 p2;
		p2 = new Vector3();

		// For positive angles this turns clockwise in a y-up frame: at 90°, offset (1,0) maps to
		// (0,-1). The result's z is 0, since p2 starts at zero and only x and y are set.
		float rotationAngle = angle * Mathf.PI / 180.0f; // 角度からradianに変換

		float x = (p1.x - center.x)*Mathf.Cos (rotationAngle) + (p1.y - center.y) * Mathf.Sin (rotationAngle) + center.x;
		float y = -(p1.x - center.x)*Mathf.Sin (rotationAngle) + (p1.y - center.y) * Mathf.Cos (rotationAngle) + center.y;
		p2.x = x;
		p2.y = y;

		return p2;
	}

	// Trail の表示時間を変更する
	public void SetTrailTime(float time) {
		// Stored so a trail recreated in OnTriggerExit2D gets the same lifetime.
		this.m_myLineTrailTime = time;
		m_myLineTrail.time = time;
	}
}
