using UnityEngine;

public class StageHint : MonoBehaviour {
    // Use this for initialization
    void Start () {
        for (int i = 1; i <= 3; ++i)
        {
            // Children must be named Hint1 to Hint3; a missing child is skipped.
            Transform ht = transform.Find("Hint" + i.ToString());
            if (ht != null)
            {
                // A hint shows only while its number is at most the unlocked count, so a count of
                // 0 hides all three.
                ht.gameObject.SetActive(i <= GameManager.Instance.HintStatus);
            }
        }
	}
	
    // Update is called once per frame
    void Update () {
	}
}
