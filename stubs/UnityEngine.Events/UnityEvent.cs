// Stand-in for UnityEngine.Events: UnityEvent with the persistent calls that an asset file wires
// (a target component and a method name).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        internal class Call { public Object target; public string method; }
        internal List<Call> persistent = new List<Call>();
        internal void AddPersistent(Call c) => persistent.Add(c);

        internal UnityEvent CloneWith(Func<Object, Object> map)
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.persistent = persistent.Select(c => new Call { target = map(c.target), method = c.method }).ToList();
            return copy;
        }

        public void Invoke()
        {
            foreach (var c in persistent.ToList())
                if (c.target) Engine.Call(c.target, c.method);
        }
    }
}
