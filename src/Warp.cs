/*
 * Spins the WarpGate child every frame and, after something leaves the trigger, counts down
 * m_StopDelay seconds before turning the BoxCollider2D back on.
 */
using UnityEngine;

public class Warp : MonoBehaviour {

    public float m_RotateSpeed = 10.0f;
    public float m_StopDelay = 1.0f;
    public GameObject m_Destionation;
    private Transform m_Gate;
    private float m_Time;

    public void activateStopDelay()
    {
        m_Time = m_StopDelay;
    }

    void OnTriggerExit2D()
    {
        activateStopDelay();
    }

    // Use this for initialization
    void Start ()
    {
        m_Gate = this.transform.Find("WarpGate");
    }

    // Update is called once per frame
    void Update ()
    {
        // A positive m_Time is a running countdown, restarted only through activateStopDelay.
        if (m_Time > 0.0f)
        {
            m_Time -= Time.deltaTime;
            if (m_Time <= 0.0f)
            {
                gameObject.GetComponent<BoxCollider2D>().enabled = true;
            }
        }
        m_Gate.Rotate(Vector3.forward * Time.deltaTime * m_RotateSpeed);
    }
}
