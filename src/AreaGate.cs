/*
 * Shows an area's gate and cloud cover while the player lacks the stars to enter that area. Awake
 * makes sure GameManager is initialized, computes the open state, and removes the next area's
 * clouds when the gate is open. Start then hides the gate and its canvas objects when open, and
 * otherwise prints the stars still missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaGate : MonoBehaviour {

    public int m_areaNumber;
    public List<GameObject> m_canvasObjectList;

    private int m_neededStars;
    private int m_areaStars;
    private bool m_isOpen;
    private SelectTouchLayer m_layer;

    void Awake()
    {
        GameObject l_tmpLayerObj = GameObject.Find("SelectTouchLayer");
        m_layer = l_tmpLayerObj.GetComponent<SelectTouchLayer>();

        if( GameManager.Instance.IsInit == false)
        {
            // Init all data
            GameManager.Instance.Init();

            // If play data is not exist, load to first stage
            if ( GameManager.Instance.GetPlayStageCount() == 0)
            {
                // Load first stage
                SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("Stage1", 0.5f, 0.0f);
            }
        }

        m_isOpen = IsGateOpen();
        if (m_isOpen == true && l_tmpLayerObj != null)
        {
            // An open gate n removes the clouds under the layer child named Area(n+1); for
            // example, gate 2 clears Area3/Clouds.
            Transform l_areaObj = l_tmpLayerObj.transform.Find("Area" + (m_areaNumber + 1));
            if (l_areaObj != null)
            {
                Transform l_cloudObj = l_areaObj.Find("Clouds");
                if (l_cloudObj != null)
                {
                    l_cloudObj.gameObject.SetActive(false);
                }
            }

        }
    }

    // Use this for initialization
    void Start ()
    {
        gameObject.SetActive(!m_isOpen);
        foreach (var l_objects in m_canvasObjectList)
        {
            l_objects.SetActive(!m_isOpen);
        }

        TextMesh txt = transform.Find("Text").gameObject.GetComponent<TextMesh>();
        // Uses the values cached by IsGateOpen during Awake; 20 stars needed and 14 earned shows
        // 6.
        txt.text = (m_neededStars - m_areaStars).ToString();
    }
    
    // Update is called once per frame
    void Update ()
    {
	}

    public bool IsGateOpen()
    {
        m_neededStars = GameManager.Instance.GetNeededStarsByArea(m_areaNumber);
        m_areaStars = GameManager.Instance.CountAreaStars(m_areaNumber);

        return m_areaStars >= m_neededStars;
    }
}
