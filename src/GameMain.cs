/*
 * Component with empty Awake and Start callbacks and no state.
 */
using UnityEngine;

public class GameMain : MonoBehaviour
{
    void Awake()
    {
    }

    void Start()
    {
        
    }
}
