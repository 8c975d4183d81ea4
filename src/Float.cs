/*
 * Bobs the "Texture" child up and down while the "Shadow" child shrinks and grows, in alternating
 * tweens of half m_WaveExecTime each. Each tween starts from the current position or scale. Both
 * offsets flip sign after each tween, so the motion goes back and forth. A zero time or zero
 * offset stops the motion.
 */
using UnityEngine;

public class Float : MonoBehaviour
{
	public float m_WaveOffset = 0.1f;
	public float m_WaveScaleOffset = 0.1f;
	public float m_WaveExecTime = 0.5f;

	private float m_Time;
	
	GameObject m_texture;
	GameObject m_shadow;
	float m_originScaleRato;
	
	// Use this for initialization
	void Start () 
	{
		m_texture = transform.Find("Texture").gameObject;
		m_shadow = transform.Find("Shadow").gameObject;
		// Keeps the shadow's shape: scale (2,1) gives ratio 0.5, so offset 0.1 changes the scale
		// by (0.1,0.05).
		m_originScaleRato = m_shadow.transform.localScale.y / m_shadow.transform.localScale.x;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (m_WaveExecTime == 0 ||
		    m_WaveOffset == 0) 
		{
			return;
		}
		if (m_Time > 0)
		{
			m_Time -= Time.deltaTime;
		}
		else
		{
			Vector3 waveVec = new Vector3(0, m_WaveOffset, 0);
			Vector3 waveScaleVec = new Vector3(m_WaveScaleOffset, m_WaveScaleOffset*m_originScaleRato, 0);
			
			m_Time = m_WaveExecTime / 2;
			if( m_texture != null )
			{
				iTween.MoveTo(m_texture, iTween.Hash("position", waveVec+m_texture.transform.position, "easetype", iTween.EaseType.easeInOutQuad, "time", m_Time));
			}
			if( m_shadow != null )
			{
				// Subtracting means the shadow shrinks while the texture rises, and grows again as
				// it falls.
				iTween.ScaleTo(m_shadow, iTween.Hash("scale", m_shadow.transform.localScale-waveScaleVec, "easetype", iTween.EaseType.easeInOutQuad, "time", m_Time));
			}
			m_WaveOffset = -m_WaveOffset;
			m_WaveScaleOffset = -m_WaveScaleOffset;
		}
	}

}
