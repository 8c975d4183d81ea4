// Stand-in for UnityEngine.UI: Text and Button keep their values; a Button's onClick runs its
// persistent calls when the host clicks it. Nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public int fontSize = 14;
        public FontStyle fontStyle = FontStyle.Normal;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
