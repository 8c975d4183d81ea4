using UnityEngine;

public class DisableEmitterAfterSecond : MonoBehaviour
{
    private float m_time;
    public float exec_time = 0.5f;

	// Use this for initialization
	void Start () {
        // The countdown runs on exec_time itself, so the value kept in m_time is not used here.
        m_time = exec_time;
	}
	
	// Update is called once per frame
	void Update () {
        if ( exec_time > 0f )
        {
            exec_time -= Time.deltaTime;
        }
        else
        {
            // Runs every frame once time is up; needs a ParticleEmitter on this object.
            this.gameObject.GetComponent<ParticleEmitter>().emit = false;
        }
    }
}
