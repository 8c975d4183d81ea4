// Stand-in for the mobile native popup plug-in (UnionAssets.FLE events, MobileNativeRateUs,
// MNDialogResult): shows its texts in the report and completes with the answer held in Answer
// (REMIND unless a test sets another).
using System.Collections.Generic;
using UnityEngine;

namespace UnionAssets.FLE
{
    public class CEvent
    {
        public object data;
        public EventDispatcher dispatcher;
    }

    public delegate void EventHandlerFunction(CEvent e);

    public class EventDispatcher
    {
        readonly Dictionary<string, List<EventHandlerFunction>> listeners = new Dictionary<string, List<EventHandlerFunction>>();
        public void addEventListener(string name, EventHandlerFunction listener)
        {
            if (!listeners.TryGetValue(name, out var l)) listeners[name] = l = new List<EventHandlerFunction>();
            l.Add(listener);
        }
        public void removeEventListener(string name, EventHandlerFunction listener)
        {
            if (listeners.TryGetValue(name, out var l)) l.Remove(listener);
        }
        protected void dispatch(string name, object data)
        {
            if (!listeners.TryGetValue(name, out var l)) return;
            foreach (var f in l.ToArray()) f(new CEvent { data = data, dispatcher = this });
        }
    }
}

public enum MNDialogResult { RATED, REMIND, DECLINED }

public class MobileNativeRateUs : UnionAssets.FLE.EventDispatcher
{
    public static MNDialogResult Answer = MNDialogResult.REMIND;
    readonly string[] texts;
    string url;

    public MobileNativeRateUs(string title, string message, string yes, string later, string no)
    {
        texts = new[] { title, message, yes, later, no };
    }
    public void SetAndroidAppUrl(string appUrl) => url = appUrl;

    // The popup answers at once on the next frame, after the caller has added its listener.
    public void Start()
    {
        Host.Report("[rate] " + string.Join(" | ", texts) + " (" + url + ")");
        var popup = new GameObject("RateUsPopup").AddComponent<Popup>();
        popup.owner = this;
    }

    class Popup : MonoBehaviour
    {
        public MobileNativeRateUs owner;
        void Update()
        {
            Host.Report("[rate] answer " + Answer);
            owner.dispatch("complete", Answer);
            Destroy(gameObject);
        }
    }
}
