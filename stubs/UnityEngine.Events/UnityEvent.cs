// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners and the persistent calls
// that an asset file wires (a target component and a method name).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal class Call { public Object target; public string method; }
        internal List<Call> persistent = new List<Call>();
        internal void AddPersistent(Call c) => persistent.Add(c);

        internal UnityEventBase CloneWith(Func<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.persistent = persistent.Select(c => new Call { target = map(c.target), method = c.method }).ToList();
            copy.CloneListeners();
            return copy;
        }
        internal abstract void CloneListeners();

        protected void InvokePersistent()
        {
            foreach (var c in persistent.ToList())
                if (c.target) Engine.Call(c.target, c.method);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
        internal override void CloneListeners() => listeners = listeners.ToList();
        public void Invoke()
        {
            InvokePersistent();
            foreach (var l in listeners.ToList())
            {
                try { l(); }
                catch (Exception ex) { Engine.LogException(ex, l.Method.Name); }
            }
        }
    }
}
