/*
 * Draws the remaining-ink gauge for a MyLine. SetMyLine must supply the line and its maximum count
 * before UpdateGaugeLine does anything, so the call from Start returns early if that has not
 * happened yet.
 */
using UnityEngine;

public class DrawGauge : MonoBehaviour {

	const float GAUGE_MAX = 100f;
	private int MAX_LINECOUNT;
	private GameObject m_drawGauge;
	private GameObject m_gauge;
	private GameObject m_gaugeRight;
	private GameObject m_gaugePen;
	private UnityEngine.UI.Text m_gaugeCount;
	private MyLine m_myLine;
	
	// Use this for initialization
	void Start () {
		m_gauge = transform.Find("Gauge/width").gameObject;
		m_gaugeRight = transform.Find("Gauge/GaugeRight").gameObject;
		m_gaugePen = transform.Find("Gauge/GaugePen").gameObject;
		m_gaugeCount = transform.Find("INK/Text").GetComponent<UnityEngine.UI.Text>();
		
		UpdateGaugeLine();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void UpdateGaugeLine() {
		if( m_myLine == null) {
			return;
		}
		// Width falls linearly from 100 to 0 as the line count rises, e.g. count 150 of max 300
		// gives 100 - 0.5 * 100 = 50.
		float width = GAUGE_MAX - (float)m_myLine.GetCount() / MAX_LINECOUNT * GAUGE_MAX;
		m_gauge.transform.localScale = new Vector3( width, 1, 0);
		// The right cap and the pen follow the bar's end at a fifth of its width.
		m_gaugeRight.transform.localPosition = new Vector3( width/5, 0, 0);
		m_gaugePen.transform.localPosition = new Vector3( width/5+0.3f, 0.4f, -1);
		
		// Shown ink is the remaining count divided by 2.5 and rounded, e.g. 300 - 150 = 150 gives
		// "60".
		m_gaugeCount.text = ((MAX_LINECOUNT - m_myLine.GetCount()) / 2.5).ToString("0");
	}
	
	public void SetMyLine( MyLine myLine, int maxLineCount) {
		m_myLine = myLine;
		MAX_LINECOUNT = maxLineCount;
	}
}
