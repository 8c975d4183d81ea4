/*
 * Component with empty Start and Update callbacks and no state.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {

    }
}
