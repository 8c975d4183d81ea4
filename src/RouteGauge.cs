/*
 * Drives a fill gauge for a drawn MyLine. The orange content slides left by 103 units times a fill
 * fraction, which starts at the share of m_maxLength beyond TouchLayer.MAX_LINECOUNT. SetMyLine
 * attaches the line, and UpdateGauge moves the content by the line's count and turns on the red
 * flash and shake once full.
 */
using UnityEngine;

public class RouteGauge : MonoBehaviour {

    public int m_maxLength = 300;   // ゲージの調整デフォルト値

    private GameObject m_gaugeContent;
    private RectTransform m_gaugeContentTransform;

    private MyLine m_myLine;

    private float m_gaugeContentScale = 1f;

    private float m_originX;

    // ゲージの色
    private GameObject m_gaugeRed;

	// Use this for initialization
	void Start () {

        // みかん色の部分
        m_gaugeContent = transform.Find("Canvas/Mask/GaugeContent").gameObject;

        // Example: MAX_LINECOUNT 150 and m_maxLength 300 give 1 - 0.5 = 0.5, so the content starts
        // 51.5 units left of its original x.
        m_gaugeContentScale = 1.0f - (float)GameObject.Find("TouchLayer").GetComponent<TouchLayer>().MAX_LINECOUNT / (float)m_maxLength;

        m_gaugeContentTransform = m_gaugeContent.GetComponent<RectTransform>();
        m_originX = m_gaugeContentTransform.localPosition.x;
        Vector3 pos = m_gaugeContentTransform.localPosition;
        pos.x = m_originX - 103.0f * m_gaugeContentScale;
        m_gaugeContentTransform.localPosition = pos;

        // 赤いゲージ
        m_gaugeRed = GameObject.Find("GaugeRed");
    }


    // ゲージ更新
    public void UpdateGauge()
    {
        if (m_myLine == null)
        {
            return;
        }

        // Adds the drawn fraction to the starting offset: with the example, 75 gives 0.5 + 0.25 =
        // 0.75, and 150 reaches 1.0, the full gauge.
        float length = m_gaugeContentScale + (float)m_myLine.GetCount() / (float)m_maxLength;

        Vector3 pos = m_gaugeContentTransform.localPosition;
        pos.x = m_originX - 103.0f * length;
        m_gaugeContentTransform.localPosition = pos;

        // 赤いゲージ演出
        if (length >= 1.0f)
        {
            m_gaugeRed.GetComponent<FadeInOut>().enabled = true;

            gameObject.GetComponent<Shake>().enabled = true;
        }
    }


    /// <summary>
	/// MyLineの設定
	/// </summary>
    /// <param name="myLine"></param>
    public void SetMyLine(MyLine myLine)
    {
        // Needs Start to have run first, since it uses the transform and origin that Start cached.
        m_myLine = myLine;

        m_gaugeContentScale = 1.0f - (float)GameObject.Find("TouchLayer").GetComponent<TouchLayer>().MAX_LINECOUNT / (float)m_maxLength;
        Vector3 pos = m_gaugeContentTransform.localPosition;
        pos.x = m_originX - 103.0f * m_gaugeContentScale;
        m_gaugeContentTransform.localPosition = pos;
    }
}
