using UnityEngine;

/// <summary>
/// Cycles this gate through NextDestinationList, one entry every interval. Each step copies the
/// target's sprites and links the two gates to each other as destinations.
/// </summary>
public class WarpChangeColor : MonoBehaviour {

    // Time required until color change
    public float m_ColorChangeInterval = 0.5f;

    // Gate
    private GameObject m_Gate;
    // Time required until color change
    private float m_Time;
    // Count number of each color
    private int m_Index;
    public GameObject[] NextDestinationList;

    // Use this for initialization
    void Start ()
    {
        Transform gateTransform = this.gameObject.transform.Find("WarpGate");
        if (gateTransform != null)
        {
            m_Gate = gateTransform.gameObject;
        }
        
        m_Time = m_ColorChangeInterval;
    }

    // Update is called once per frame
    void Update ()
    {
        // The index advances only once the countdown has run out, so each destination lasts about
        // one interval.
        if (m_Time > 0.0f )
        {
            m_Time -= Time.deltaTime;
        }
        else
        {
            // Prevent index from going off File
            if( m_Index >= NextDestinationList.Length)
            {
                m_Index = 0;
            }

            // Every listed gate is unlinked first, so only the current pair is linked at any time.
            // Each entry needs a Warp component and a child named "WarpGate".
            ResetDestinationForAll();

            GameObject destination = NextDestinationList[m_Index].transform.Find("WarpGate").gameObject;

            // Set warp color to follow Gate
            m_Gate.GetComponent<SpriteRenderer>().sprite = destination.GetComponent<SpriteRenderer>().sprite;
            
            this.gameObject.GetComponent<SpriteRenderer>().sprite = destination.transform.parent.gameObject.GetComponent<SpriteRenderer>().sprite;

            this.gameObject.GetComponent<Warp>().m_Destionation = NextDestinationList[m_Index];
            NextDestinationList[m_Index].GetComponent<Warp>().m_Destionation = this.gameObject;

            // Reset Time
            m_Time = m_ColorChangeInterval;
            m_Index++;
        }
    }

    private void ResetDestinationForAll()
    {
        foreach(var obj in NextDestinationList)
        {
            obj.GetComponent<Warp>().m_Destionation = null;
        }
    }
}
