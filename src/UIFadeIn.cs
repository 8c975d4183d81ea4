/*
 * Slides a UI element in vertically when it starts: y is first snapped to FROM_Y keeping x, then
 * iTween eases the local y to TO_Y over TIME seconds after DELAY, along the EASE_TYPE curve.
 */
using UnityEngine;

public class UIFadeIn : MonoBehaviour {
    //初期時のいちY位置
    public float FROM_Y= 450f;
    //最終的なY位置
    public float TO_Y;
    public float TIME= 0.5f;
    public string EASE_TYPE= "easeOutElastic";
    public float DELAY;
    
	void Start () {
        RectTransform parentRT = this.gameObject.GetComponent<RectTransform>();
        float originX = parentRT.anchoredPosition.x;
        this.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(
                    originX,
                    FROM_Y);
        iTween.MoveTo(this.gameObject, iTween.Hash("y", TO_Y, "easeType", EASE_TYPE,
            "time", TIME,
            "delay", DELAY,
            "islocal", true));
    }
	
	void Update () {
	
	}
}
