/*
 * Loops a spike trap after m_startDelay through pop, hold, retract and rest phases. Each phase's
 * iTween completion callback starts the next, and DownMotionDone restarts PopMotion. During pop
 * and retract a value runs between 0 and 11, and SetSpikePos sets each spike child's sprite to the
 * matching Spike_ frame. The collider turns on a quarter into the pop and off three quarters into
 * the retract.
 */
using UnityEngine;

public class Spike : MonoBehaviour {

	public float m_startDelay = 0f;

	private Collider2D  _collider = null;
	private GameObject[ ] _spikes = new GameObject[5];
	private Sprite[] _spikeSplite;

	public float ActiveTime = 1f;

	public float PopMotionTime = 0.5f;

	public float DeactiveTime = 1f;

	public float DownMotionTime = 0.5f;

	void Start () {
		//必要な変数の準備
		this._collider = this.gameObject.GetComponent<Collider2D> ();

		var i=0;
		foreach (Transform child in transform)
		{
			// Each direct child needs a child named Spike; _spikes holds five.
			_spikes[i] = child.FindChild("Spike").gameObject;

			i++;
		}


		_spikeSplite = Resources.LoadAll<Sprite> ("Sprites/objects/traps/SpikeNew");

		Invoke("PopMotion",m_startDelay);
	}

	void PopMotion(){
		Invoke ("EnableCollider", PopMotionTime / 4);
		iTween.ValueTo (this.gameObject, iTween.Hash(
			"from" , 0,
			"to" , 11 ,
			"easetype" , iTween.EaseType.linear,
			"time" , PopMotionTime,
			"onUpdate", "SetSpikePos",
			"oncomplete", "PopMotionDone",
			"oncompleteparams",this.gameObject
		));
	}

	void PopMotionDone(){
		// A MoveTo with only a time acts as a timer: after ActiveTime its completion starts the
		// retract.
		iTween.MoveTo (this.gameObject,iTween.Hash (
			"time",ActiveTime,
			"oncomplete","DownMotion",
			"oncompleteparams",this.gameObject
		));
	}

	void DownMotion(){
		Invoke ("DisableCollider", DownMotionTime*3/4);
		iTween.ValueTo (this.gameObject, iTween.Hash(
			"from" , 11,
			"to" , 0 ,
			"easetype" , iTween.EaseType.linear,
			"time" , DownMotionTime,
			"onUpdate", "SetSpikePos",
			"oncomplete", "DownMotionDone",
			"oncompleteparams",this.gameObject
		));
	}

	void DownMotionDone(){
		iTween.MoveTo (this.gameObject,iTween.Hash (
			"time",DeactiveTime,
			"oncomplete","PopMotion",
			"oncompleteparams",this.gameObject
		));
	}

	void EnableCollider(){
		this._collider.enabled = true;
	}

	void DisableCollider(){
		this._collider.enabled = false;
	}

	void SetSpikePos(int pos){
		// Slots past the last child stay null.
		for (int i = 0; i < 5 && _spikes [i] != null; i++) {
			// The sprite array is searched by name on every update. A missing frame yields null
			// and clears the sprite.
			_spikes [i].GetComponent<SpriteRenderer> ().sprite = LoadSprite ("Spike_" + pos);
		}
	}

	Sprite LoadSprite(string spriteName){
		Sprite sprite = System.Array.Find(_spikeSplite, s => s.name.Equals(spriteName));
		return sprite;
	}
}
