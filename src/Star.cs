using UnityEngine;

public class Star : MonoBehaviour {

    public GameObject m_nextStageEffect;

    public int SE_STAR = 5;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// SEの再生を行う
    /// </summary>
    public void OnPlayStarSE()
    {
        // Without a SoundManager instance, the sound is skipped rather than throwing.
        if (SingletonMonoBehaviour<SoundManager>.Instance != null)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_STAR);
        }
    }


    public void OnStartEffect()
    {
    }
}
