using UnityEngine;

public class Gate : MonoBehaviour
{
    /// <summary>
    /// A gate starts closed and shown.
    /// </summary>
    private bool m_isClosed = true;

    public void Switch ()
    {
        if (m_isClosed)
        {
            // オープン
            m_isClosed = false;
            // Opening hides the whole object, which also stops its components and colliders.
            this.gameObject.SetActive(false);
        }
        else
        {
            // 再クローズ
            m_isClosed = true;
            // Switch is called from outside, so it still runs while the gate object is inactive.
            this.gameObject.SetActive(true);
        }
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
