/*
 * Passes simple calls through to the LwfAlice component fetched in Start, switching its animation,
 * alpha and enabled state, and asks FadeManager to load StageSelectScene.
 */
using UnityEngine;
using LWF;

public class HoleDownAlice : MonoBehaviour {
	LwfAlice m_lwfAlice;

	// Use this for initialization
	void Start () {
		m_lwfAlice = this.gameObject.GetComponent<LwfAlice>();
	}

	// Update is called once per frame
	void Update () {
	}

	public void OnIdle()
	{
		m_lwfAlice.Idle(false);
	}

	public void OnBurst()
	{
		m_lwfAlice.Burst(false);
	}

	public void OnSlip()
	{
		m_lwfAlice.Slip(false);
	}

	public void OnSetLWFAlpha(float alpha)
	{
		m_lwfAlice.setAlpha(alpha);
	}

	public void OnSetEnable()
	{
		m_lwfAlice.enabled = true;
	}

	public void OnNextStage()
	{
		FadeManager.Instance.LoadLevel("StageSelectScene",0.5f,0.0f);
	}
}
