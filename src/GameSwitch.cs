/*
 * When a collider tagged Alice enters this trigger, it calls Switch on the linked Gate, which
 * toggles it, so a second entry closes the gate again; other tags are ignored.
 */
using UnityEngine;

public class GameSwitch : MonoBehaviour
{
    public Gate m_gate;
    
    void OnTriggerEnter2D (Collider2D other)
    {
        switch (other.gameObject.tag)
        {
            // アリスはゲートを開けられる
            case "Alice":
                m_gate.Switch();
                break;
        }
    }

    void Start()
    {
    }

    void Update()
    {

    }
}
