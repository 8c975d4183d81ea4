using UnityEngine;

public class Wall : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// This trigger handler does nothing, so the wall reacts to nothing on entry.
    /// </summary>
    void OnTriggerEnter2D (Collider2D other)
    {
    }
}
