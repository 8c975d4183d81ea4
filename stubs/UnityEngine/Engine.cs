// Stand-in for the Unity player loop: object registry, Awake/Start/Update, Invoke, coroutines,
// messages, destroys, scene loads, Instantiate and a fixed per-frame order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static readonly List<(MonoBehaviour mb, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static event Action FrameHooks;
        internal static string pendingLoad;
        internal static string loadedLevel = "";
        internal static Func<string, string> sceneFile;

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed).ToList();

        // ---- messages ----
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(All | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        internal static bool Call(object target, string name, object arg = null, bool hasArg = false)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            try
            {
                m.Invoke(target, ps.Length == 0 ? null : new[] { hasArg || arg != null ? Convert(arg, ps[0].ParameterType) : DefaultFor(ps[0]) });
            }
            catch (Exception ex) { LogException(ex, target.GetType().Name + "." + name); }
            return true;
        }
        static object DefaultFor(ParameterInfo p) => p.HasDefaultValue ? p.DefaultValue : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null;
        static object Convert(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v)) return v;
            if (t.IsEnum) return Enum.ToObject(t, v);
            return System.Convert.ChangeType(v, t);
        }

        internal static void LogException(Exception ex, string where)
        {
            while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
            var frame = new System.Diagnostics.StackTrace(ex).GetFrames()?.FirstOrDefault(f => f.GetMethod()?.DeclaringType?.Assembly != typeof(Engine).Assembly);
            var at = frame?.GetMethod() is MethodBase mb ? mb.DeclaringType?.Name + "." + mb.Name : where;
            Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n  at " + at);
        }

        internal static void SendMessage(GameObject go, string name, object value, bool require)
        {
            bool any = false;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!Object.IsNull(mb)) any |= Call(mb, name, value, value != null);
            if (!any && require) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---- life cycle ----
        internal static void Activate(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants().ToList())
            {
                if (!t.gameObject.activeInHierarchy || t.gameObject.destroyed) continue;
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.destroyed || !t.gameObject.activeInHierarchy) continue;
                    if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                }
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            // Only Awake runs here. Unity also calls OnEnable right after Awake when a script is
            // added to an active object, but this stub never calls OnEnable.
            if (c is MonoBehaviour mb && !go.isTemplate && go.activeInHierarchy)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            return c;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            destroys.Add((obj, Time.time + t));
        }

        /// <summary>
        /// Destroyed objects and components are only flagged and unlinked in this stub, and
        /// OnDestroy is never called. Unity calls OnDestroy on each destroyed script.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var t in go.transform.SelfAndDescendants().ToList())
                {
                    foreach (var c in t.gameObject.components) c.destroyed = true;
                    t.gameObject.destroyed = true;
                }
                go.transform.parentField?.children.Remove(go.transform);
                objects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- Invoke and coroutines ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float time) =>
            invokes.Add((mb, method, Time.time + time));

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            var co = new Coroutine { owner = mb, routine = routine };
            Resume(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        /// <summary>
        /// Each frame advances a coroutine by exactly one step, whatever it yielded. So a yielded
        /// WaitForSeconds or nested coroutine doesn't wait here, unlike Unity, which suspends the
        /// routine until the time has passed or the nested routine has finished.
        /// </summary>
        static void Resume(Coroutine co)
        {
            try { co.done = !co.routine.MoveNext(); }
            catch (Exception ex) { LogException(ex, co.owner.GetType().Name); co.done = true; }
        }

        // ---- instantiate ----
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(srcGo.transform, map);
            copy.name = srcGo.name + "(Clone)";
            Func<Object, Object> remap = o => o != null && map.TryGetValue(o, out var n) ? n : o;
            foreach (var pair in map.ToList())
                if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, remap);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (copy.activeInHierarchy) Activate(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(Transform src, Dictionary<Object, Object> map, Transform parent = null)
        {
            var go = new GameObject(src.gameObject.name, false, src is RectTransform)
            { tag = src.gameObject.tag, layer = src.gameObject.layer, activeField = src.gameObject.activeField };
            map[src.gameObject] = go;
            map[src] = go.transform;
            go.transform.localPosition = src.localPosition;
            go.transform.localRotation = src.localRotation;
            go.transform.localScale = src.localScale;
            if (parent != null) { go.transform.parentField = parent; parent.children.Add(go.transform); }
            foreach (var c in src.gameObject.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (var child in src.children) CloneTree(child, map, go.transform);
            return go;
        }

        static bool IsEngineType(Type t) => t.Assembly == typeof(Engine).Assembly;

        // Engine components copy all their state; scripts copy what Unity serializes
        // (public or [SerializeField] fields), other fields keep their initial values.
        internal static void CopyFields(Component src, Component dst, Func<Object, Object> map)
        {
            for (var t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(All | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    if (!IsEngineType(t) && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, IsEngineType(t)));
                }
            }
            if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
            dst.AfterClone(map);
        }

        /// <summary>
        /// Other reference values, such as instances of plain [Serializable] classes, are returned
        /// as the same object, so the clone shares them with the source. Unity instead serializes
        /// such fields by value and gives the clone its own copy.
        /// </summary>
        internal static object CopyValue(object v, Func<Object, Object> map, bool engine)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map(o);
                case string _: return v;
                case UnityEngine.Events.UnityEvent ev: return ev.CloneWith(map);
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, engine), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(CopyValue(e, map, engine));
                    return nl;
                default:
                    return v;
            }
        }

        // ---- scenes ----
        internal static void LoadScene(string name)
        {
            if (sceneFile == null || !System.IO.File.Exists(sceneFile(name)))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var root in LiveObjects().Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(root);
            destroys.RemoveAll(d => d.obj.destroyed);
            invokes.RemoveAll(i => i.mb.destroyed);
            coroutines.RemoveAll(c => c.owner.destroyed);
            loadedLevel = name;
            Host.Report("[scene] " + name);
            Assets.LoadScene(sceneFile(name));
        }

        // ---- the frame ----
        internal static void Step()
        {
            Time.Advance();
            Physics2D.Step();
            Input.SendMouseEvents();

            var behaviours = LiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in behaviours)
                if (!mb.started && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) { mb.started = true; Call(mb, "Start"); }
            // This loop drives only Start, Update and OnGUI. Unity also calls FixedUpdate and
            // LateUpdate, which scripts never receive here.
            foreach (var mb in behaviours)
                if (mb.started && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, "Update");

            foreach (var inv in invokes.ToList())
            {
                if (inv.due > Time.time || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.mb.destroyed) continue;
                Call(inv.mb, inv.method);
            }

            foreach (var co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { coroutines.Remove(co); continue; }
                Resume(co);
                if (co.done) coroutines.Remove(co);
            }

            foreach (var anim in LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Animator>()).ToList())
                anim.Tick();
            FrameHooks?.Invoke();

            // OnGUI is called once per frame here, unlike Unity, which calls it several times per
            // frame, once for each GUI event such as layout and repaint.
            foreach (var mb in behaviours)
                if (mb.started && mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnGUI");

            foreach (var d in destroys.ToList())
                if (d.due <= Time.time) { destroys.Remove(d); DestroyNow(d.obj); }

            if (pendingLoad != null)
            {
                var name = pendingLoad;
                pendingLoad = null;
                LoadScene(name);
            }
            Input.EndFrame();
        }
    }
}
