/*
 * Holds a public flip direction, zero by default; both callbacks are empty.
 */
using UnityEngine;

public class FlipMark : MonoBehaviour {
    public Vector3 flipDirection = Vector3.zero;
    void Start () {
        
    }

    void Update () {
        
    }
}
