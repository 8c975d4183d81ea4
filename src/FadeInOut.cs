/*
 * Pulses a sprite's alpha between 0 and m_fadeTo for m_execCout cycles. Update alternates fade-in
 * and fade-out tweens, each lasting half of m_execTime, and counts down one cycle after each
 * fade-out. iTween drives setAlpha, which also forces the colour to white. resetColor restores the
 * colour captured in Start.
 */
using UnityEngine;

public class FadeInOut : MonoBehaviour
{
    public float m_execTime = 1.0f;
    public float m_fadeTo = 0.5f;
    public int m_execCout = 1;
    private Vector4 originColor;
    private bool fadeOut;
    private float m_Time;

	// Use this for initialization
	void Start () {
        originColor = GetComponent<SpriteRenderer>().color;
	}
	
	// Update is called once per frame
	void Update () {
        if ( m_execCout <= 0 )
        {
            return;
        }
        if (m_Time > 0)
        {
            m_Time -= Time.deltaTime;
            return;
        }
        // m_execTime 1 gives a 0.5 s fade in, then a 0.5 s fade out.
        m_Time = m_execTime / 2;
        // fadeOut starts false, so the first tween is a fade in.
        if ( fadeOut )
        {
            FadeOut(m_Time);
            m_execCout--;
        }
        else
        {
            FadeIn(m_Time);
        }
        fadeOut = !fadeOut;
    }
    
    public void resetColor () {
        GetComponent<SpriteRenderer>().color = originColor;
    }

    public void FadeIn(float time)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", m_fadeTo, "time", time, "easetype", "linear", "onupdate", "setAlpha"));
    }
    public void FadeOut(float time)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", m_fadeTo, "to", 0.0f, "time", time, "easetype", "linear", "onupdate", "setAlpha"));
    }

    public void setAlpha(float newAlpha)
    {
        // RGB is forced to white, so any tint is lost until resetColor runs.
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, newAlpha);
    }
}
