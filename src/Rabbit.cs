using UnityEngine;

public class Rabbit : MonoBehaviour {

	private TouchLayer m_layer;

	// Use this for initialization
	void Start () {
		GameObject layer = GameObject.Find("TouchLayer");
		m_layer = layer.GetComponent<TouchLayer>();

		// チュートリアル用にオブジェクト作成一番最初はレイヤーが反応しないように
		m_layer.SetCollider (false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	// コライダーを作動させる
	public void setTouchLayer(){
		m_layer.SetCollider (true);
	}
}
