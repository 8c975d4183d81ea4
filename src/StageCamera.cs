/*
 * Sets up the main orthographic camera for a stage and keeps it adjustable afterwards. Start
 * widens the view on screens narrower than about 16:9, spawns frame overlays when m_blackBand is
 * set, pins the camera at CAMERA_ZORDER and gives tagged stage objects a depth from their height.
 * The size and position captured there become the baseline that ResetPosition restores and that
 * ZoomCameraToPosition clamps against, and UpdateCameraSize moves that size baseline.
 */
using UnityEngine;

public class StageCamera : MonoBehaviour {
    /// <summary>
    /// Depth per world unit of height: an object at y = 2 gets z = 20 and one at y = 1 gets z = 10,
    /// so lower objects sit nearer the camera.
    /// </summary>
    public const float ZORDER_STEP = 10.0f;
    public float CAMERA_ZORDER = -1000.0f;
    public bool m_blackBand = false;
    
    private float m_lastSize = 0.0f;
    private Vector3 m_lastPosition;
    /// <summary>
    /// Size computed in Start, kept as the target that ResetCameraAfterAnimation tweens back to
    /// even after m_lastSize has changed.
    /// </summary>
    private float m_originSize = 0f;

	void Start () {
        Vector2 p = Camera.main.ViewportToWorldPoint(new Vector2(1, 1));
		var currentRatio = p.x / p.y;
        // With the camera at the origin this corner point gives the aspect ratio; a 4:3 screen
        // gives about 1.333, so the size becomes 6.0 + 0.444 × 4.14 ≈ 7.84 outside the stage
        // select scene.
        if (currentRatio <= 1.7f)
        {
            if (Application.loadedLevelName == "StageSelectScene")
            {
                Camera.main.orthographicSize = 5.75f + (1.777777f - currentRatio) * 3.608f;
            }
            else
            {
                Camera.main.orthographicSize = 6.0f + (1.777777f - currentRatio) * 4.14f;
            }
        }
        m_lastSize = Camera.main.orthographicSize;
        m_originSize = Camera.main.orthographicSize;

        // The Find check keeps an existing frame from being spawned a second time.
        if (GameObject.Find ("StageFrame") == null && m_blackBand) {
			GameObject prefab = (GameObject)Resources.Load ("Prefabs/Stage/StageFrame");
			GameObject.Instantiate(prefab, new Vector3(0, 0, -990.0f), Quaternion.identity);
		}

        if (GameObject.Find("UIFrameCanvas") == null && m_blackBand)
        {
            GameObject prefab = (GameObject)Resources.Load("Prefabs/UI/UIFrameCanvas");
            GameObject.Instantiate(prefab, new Vector3(0, 0, -990.0f), Quaternion.identity);
        }
        
        Vector3 pos = Camera.main.transform.position;
        pos.z = CAMERA_ZORDER;
        Camera.main.transform.position = pos;
        
        Camera.main.farClipPlane = 3000.0f;
		m_lastPosition = pos;

        GameObject[] objects;
        
        objects = GameObject.FindGameObjectsWithTag("Wall");
        foreach (GameObject obj in objects)
        {
            pos = obj.transform.position;
            pos.z = pos.y * ZORDER_STEP;
            obj.transform.position = pos;
        }
        objects = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject obj in objects)
        {
            pos = obj.transform.position;
            pos.z = pos.y * ZORDER_STEP;
            obj.transform.position = pos;
        }
        
        objects = GameObject.FindGameObjectsWithTag("PickupCoin");
        foreach (GameObject obj in objects)
        {
            pos = obj.transform.position;
            pos.z = pos.y * ZORDER_STEP;
            obj.transform.position = pos;
        }
        
        objects = GameObject.FindGameObjectsWithTag("PickupGoalKey");
        foreach (GameObject obj in objects)
        {
            pos = obj.transform.position;
            pos.z = pos.y * ZORDER_STEP;
            obj.transform.position = pos;
        }
        objects = GameObject.FindGameObjectsWithTag("PickupGoal");
        foreach (GameObject obj in objects)
        {
            pos = obj.transform.position;
            // Goal objects get a fixed depth instead, which puts them behind any object given its
            // depth from a y below 90.
            pos.z = 900.0f;
            obj.transform.position = pos;
        }
        objects = GameObject.FindGameObjectsWithTag("Warp");
        foreach (GameObject obj in objects)
        {
            pos = obj.transform.position;
            pos.z = pos.y * ZORDER_STEP;
            obj.transform.position = pos;
        }
        objects = GameObject.FindGameObjectsWithTag("FlipMark");
        foreach (GameObject obj in objects)
        {
            pos = obj.transform.position;
            pos.z = pos.y * ZORDER_STEP;
            obj.transform.position = pos;
        }
        objects = GameObject.FindGameObjectsWithTag("ReverseY");
        foreach (GameObject obj in objects)
        {
            pos = obj.transform.position;
            pos.z = pos.y * ZORDER_STEP;
            obj.transform.position = pos;
        }
        objects = GameObject.FindGameObjectsWithTag("Clock");
        foreach (GameObject obj in objects)
        {
            pos = obj.transform.position;
            pos.z = pos.y * ZORDER_STEP;
            obj.transform.position = pos;
        }
        
        GameObject touchLayer = GameObject.Find("TouchLayer");
        if(touchLayer != null)
        {
            GameObject.Find("TouchLayer").transform.position = new Vector3(0, 0, -990.0f);
        }
    }

	void Update () {
	}
    /// <summary>
    /// Restores the size baseline, which UpdateCameraSize may have changed, and the position saved
    /// in Start.
    /// </summary>
    public void ResetPosition()
    {
        Camera.main.orthographicSize = m_lastSize;
        Camera.main.transform.position = m_lastPosition;
    }
    /// <summary>
    /// Moves the camera 1/zoomWeight of the way toward target and its size toward minSize, so
    /// repeated calls ease in: from x = 0 toward x = 12 with weight 12 gives x = 1, and size 6 with
    /// minSize 4 becomes (4 + 66) / 12 ≈ 5.83.
    /// </summary>
    public void ZoomCameraToPosition(Vector3 target, int zoomWeight = 12, float minSize = 4.0f)
    {
        Vector3 pos = (Camera.main.transform.position * (float)(zoomWeight-1) + target) / (float)zoomWeight;
        pos.z = Camera.main.transform.position.z;
        if(Camera.main.orthographicSize > minSize)
        {
            Camera.main.orthographicSize = (minSize + Camera.main.orthographicSize * (zoomWeight-1)) / (float)(zoomWeight);
        }
        float ratio = Camera.main.aspect;
        // Keeps the zoomed view inside the area seen at size m_lastSize: at size 5.83 against 6, y
        // may move only ±0.17, and x that range times the aspect.
        pos.y = Mathf.Clamp(pos.y, (Camera.main.orthographicSize - m_lastSize), (m_lastSize - Camera.main.orthographicSize));
        pos.x = Mathf.Clamp(pos.x, (Camera.main.orthographicSize - m_lastSize) * ratio, (m_lastSize - Camera.main.orthographicSize) * ratio);
        Camera.main.transform.position = pos;
    }
    void OnPauseAnimations()
    {
        // Forwards to the Tutorial on the tagged object, and does nothing when no such object
        // exists.
        GameObject tutorialControl = GameObject.FindWithTag("TutorialControl");
        if(tutorialControl != null)
        {
            Tutorial tutorial = tutorialControl.GetComponent<Tutorial>();
            tutorial.PauseAnimations();
        }
    }

    public void ResetCameraAfterAnimation()
    {
        // Already at the origin in x and y, so there is nothing to tween back.
        if (this.gameObject.transform.position.x == 0 && this.gameObject.transform.position.y == 0)
        {
            return;
        }

        // The Animator is turned off so it cannot write the transform while the tween below moves
        // it to (0, 0, -1000) over 1.5 seconds.
        this.gameObject.GetComponent<Animator>().enabled = false;
        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", this.gameObject.transform.position,
            "to", new Vector3(0, 0,  -1000),
            "Time", 1.5f,
            "onupdate", (System.Action<Vector3>)((pos) =>
            {
                        this.gameObject.transform.position = pos;
            })
            ));

        //原点に近づくと, カメラが止まらない場合がありたまに0なることを避けて, m_originSizeを渡して精密にする
        iTween.ValueTo(this.gameObject, iTween.Hash("from", Camera.main.orthographicSize, "to", m_originSize, "Time", 1.5f, "onupdate", "UpdateCameraSize"));
    }

    /// <summary>
    /// Also updates m_lastSize, so ResetPosition and the zoom clamp use the tweened size.
    /// </summary>
    void UpdateCameraSize(float val)
    {
        Camera.main.orthographicSize = val;
        m_lastSize = val;
    }

    void OnStartTalk()
    {
        // Same lookup-and-forward pattern as OnPauseAnimations.
        GameObject talkControl = GameObject.FindWithTag("TalkControl");
        if(talkControl != null)
        {
            TalkControl talk = talkControl.GetComponent<TalkControl>();
            talk.StartTalk();
        }
    }
}
