/*
 * Exposes a public game speed value that defaults to 1; both callbacks are empty.
 */
using UnityEngine;

public class Clock : MonoBehaviour
{
    public float m_GameSpeed = 1f;

    void Start()
    {
    }

    void Update()
    {

    }
}
