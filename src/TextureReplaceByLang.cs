/*
 * Chooses the SpriteRenderer's sprite at startup by matching the system language against
 * m_showLanguage and taking the sprite at the same index in m_showTexture, falling back to
 * m_Default.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureReplaceByLang : MonoBehaviour {
    public List<SystemLanguage> m_showLanguage;
    public List<Sprite> m_showTexture;

    public Sprite m_Default;

    void Start () {
        // When either list is empty the sprite set in the scene stays as it is.
        if (m_showLanguage.Count > 0 && m_showTexture.Count > 0)
        {
            for (int i = 0; i < m_showLanguage.Count; ++i)
            {
                // The first match wins, so a repeated language uses its earlier index.
                if (Application.systemLanguage == m_showLanguage[i])
                {
                    gameObject.GetComponent<SpriteRenderer>().sprite = m_showTexture[i];
                    return;
                }
            }
            gameObject.GetComponent<SpriteRenderer>().sprite = m_Default;
        }

    }
	
	// Update is called once per frame
	void Update () {
	}
}
