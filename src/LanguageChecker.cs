using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Language check.
/// </summary>
public class LanguageChecker : MonoBehaviour {

    /// <summary>
    /// Both lists empty leaves the object as it is. When both are filled, the show list runs second
    /// and overrides the hide list.
    /// </summary>
    public List<SystemLanguage> m_showLanguage;
    public List<SystemLanguage> m_notShowLanguage;
	
    // Use this for initialization
	void Start () {

        // 非表示対象がある場合
        if (m_notShowLanguage.Count > 0)
        {
            // First Active Show
            gameObject.SetActive(true);

            // Check not show language
            foreach (SystemLanguage language in m_notShowLanguage)
            {
                if (Application.systemLanguage == language)
                {
                    // Deactive Object
                    gameObject.SetActive(false);
                }
            }
        }

        // 表示対象がある場合
        if (m_showLanguage.Count > 0)
        {
            // First Deactive Show
            gameObject.SetActive(false);

            // Check show language
            foreach (SystemLanguage language in m_showLanguage)
            {
                // Only a listed language turns the object back on; any other system language
                // leaves it hidden.
                if (Application.systemLanguage == language)
                {
                    // Active Object
                    gameObject.SetActive(true);
                }
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
