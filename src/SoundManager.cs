/*
 * Plays music on one looping AudioSource and effects on a pool of sixteen sources, all added in
 * Awake. Every frame, Update copies mute and volumes from the shared SoundVolume onto all sources,
 * so settings belong in volume rather than on the sources. Awake destroys its object when another
 * object tagged SoundManager exists; otherwise it keeps the object across scene loads.
 */
using UnityEngine;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	AudioSource BGMsource;
	AudioSource[] SEsources = new AudioSource[16];
	public AudioClip[] BGM;
	public AudioClip[] SE;

	public SoundVolume volume = new SoundVolume();

	void Awake()
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag("SoundManager");
		if(objs.Length > 1 ) {
			Destroy(this.gameObject);
		} else {
			DontDestroyOnLoad(this.gameObject);
		}
		
		//audiosourceの作成
		BGMsource = gameObject.AddComponent<AudioSource>();
		BGMsource.loop = true;
		for(int i = 0; i < SEsources.Length; i++) {
			SEsources[i] = gameObject.AddComponent<AudioSource>();
		}
	}

	public void SetBGMVolume(float val)
	{
		// The next Update resets the volume to volume.BGM, so this change lasts at most one frame.
		BGMsource.volume *= val;
	}

	void Update()
	{
		//ミュート
		BGMsource.mute = volume.Mute;
		foreach(AudioSource source in SEsources) {
			source.mute = volume.Mute;
		}

		//音量調整
		BGMsource.volume = volume.BGM;
		foreach(AudioSource source in SEsources) {
			source.volume = volume.SE;
		}
	}

	//指定したインデックスのBGMを再生
	public void PlayBGM(int index)
	{
		if(0 > index || BGM.Length <= index) {
			return;
		}

		// Asking for the clip already loaded keeps it playing without a restart.
		if(BGMsource.clip == BGM[index]) {
			return;
		}

		BGMsource.Stop();
		BGMsource.clip = BGM[index];
		BGMsource.Play();
	}

	//BGMを停止
	public void StopBGM()
	{
		BGMsource.Stop();
		BGMsource.clip = null;
	}

	//指定したインデックスのSEを再生
	public void PlaySE(int index, bool loop = false)
	{
		if(0 > index || SE.Length <= index) {
			return;
		}

		// The first idle source takes the effect; when all sixteen are busy, the effect is
		// dropped.
		foreach(AudioSource source in SEsources) {
			if(source.isPlaying) {
				continue;
			}
			source.clip = SE[index];
			source.loop = loop;
			source.Play();
			return;
		}
	}

	public void StopSE(int index)
	{
		foreach(AudioSource source in SEsources) {
			// Stops every source holding that clip. The index must be valid in SE, since it is not
			// range-checked here.
			if(source.clip == SE[index]) {
				source.Stop();
				source.clip = null;
			}
		}
	}

	


}

public class SoundVolume
{
	//ミュートモードのON/OFF
	public bool Mute = false;
	//BGMのボリューム
	public float BGM  = 0.30f;
	//SEのボリューム
	public float SE = 1.0f;

	public void Init()
	{
		BGM = 0.30f;
		SE = 1.0f;
		Mute = false;
	}
}
