// Stand-in for Unity's Resources and for its scene and prefab files: reads the plain JSON asset
// format that the README describes from the output's Resources/ and the host's Scenes/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var o)) return o;
            // Only .txt, .prefab and .png files are looked for here, in that order, where Unity
            // also loads other text extensions such as .json or .bytes as TextAsset. A path with
            // none of them gives null, and that null is cached like any other result.
            var file = Path.Combine(Root, path);
            if (File.Exists(file + ".txt")) o = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
            else if (File.Exists(file + ".prefab")) o = Assets.LoadPrefab(file + ".prefab");
            else if (File.Exists(file + ".png")) o = new Sprite(Path.GetFileName(path));
            return cache[path] = o;
        }
        /// <summary>
        /// The type is applied after loading instead of choosing among assets, so where a .txt and
        /// a .png share a path, Load&lt;Sprite&gt; gives null here, while Unity returns the sprite.
        /// </summary>
        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Select(f => Path.GetRelativePath(Root, f))
                .Select(f => Path.ChangeExtension(f, null)).OrderBy(f => f.Length).ThenBy(f => f, StringComparer.Ordinal)
                .Select(Load).OfType<T>().ToArray();
        }
    }

    internal static class Assets
    {
        class Context
        {
            public bool template;
            public List<GameObject> roots = new List<GameObject>();
            public List<Action> fixups = new List<Action>();
        }

        internal static GameObject LoadPrefab(string file)
        {
            var ctx = new Context { template = true };
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            var root = Build(doc.RootElement, null, ctx);
            ctx.fixups.ForEach(f => f());
            return root;
        }

        internal static void LoadScene(string file)
        {
            var ctx = new Context();
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            foreach (var e in doc.RootElement.EnumerateArray()) Build(e, null, ctx);
            ctx.fixups.ForEach(f => f());
            foreach (var r in ctx.roots.Where(r => r.activeSelf)) Engine.Activate(r);
        }

        static GameObject Build(JsonElement e, Transform parent, Context ctx)
        {
            var comps = e.TryGetProperty("components", out var c) ? c.EnumerateArray().ToList() : new List<JsonElement>();
            bool rect = comps.Any(x => x.GetProperty("type").GetString() == "RectTransform");
            var go = new GameObject(Str(e, "name") ?? "GameObject", ctx.template, rect);
            if (parent == null) ctx.roots.Add(go);
            else { go.transform.parentField = parent; parent.children.Add(go.transform); }
            go.tag = Str(e, "tag") ?? "Untagged";
            if (e.TryGetProperty("layer", out var l)) go.layer = l.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(l.GetString()) : l.GetInt32();
            if (e.TryGetProperty("active", out var a)) go.activeField = a.GetBoolean();
            if (e.TryGetProperty("position", out var p)) go.transform.localPosition = (Vector3)Value(p, typeof(Vector3), go, ctx);
            if (e.TryGetProperty("rotation", out var r)) go.transform.localRotation = Quaternion.Euler((Vector3)Value(r, typeof(Vector3), go, ctx));
            if (e.TryGetProperty("scale", out var s)) go.transform.localScale = (Vector3)Value(s, typeof(Vector3), go, ctx);
            foreach (var ce in comps)
            {
                var typeName = ce.GetProperty("type").GetString();
                Component comp;
                if (typeName == "Transform" || typeName == "RectTransform") comp = go.transform;
                else
                {
                    var type = FindType(typeName) ?? throw new Exception("unknown component type " + typeName);
                    comp = (Component)Activator.CreateInstance(type, true);
                    comp.go = go;
                    go.components.Add(comp);
                }
                foreach (var f in ce.EnumerateObject().Where(f => f.Name != "type"))
                    SetMember(comp, f.Name, f.Value, go, ctx);
            }
            if (e.TryGetProperty("children", out var ch))
                foreach (var ce in ch.EnumerateArray()) Build(ce, go.transform, ctx);
            return go;
        }

        static string Str(JsonElement e, string name) => e.TryGetProperty(name, out var v) ? v.GetString() : null;

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes)
                .FirstOrDefault(x => (x.FullName == name || x.Name == name) && typeof(Component).IsAssignableFrom(x));
            return types[name] = t;
        }
        static IEnumerable<Type> SafeTypes(Assembly a) { try { return a.GetTypes(); } catch { return new Type[0]; } }

        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static void SetMember(object target, string name, JsonElement v, GameObject owner, Context ctx)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All | BindingFlags.DeclaredOnly);
                if (f != null) { Assign(v, f.FieldType, owner, ctx, x => f.SetValue(target, x)); return; }
                var p = t.GetProperty(name, All | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) { Assign(v, p.PropertyType, owner, ctx, x => p.SetValue(target, x)); return; }
            }
            throw new Exception(target.GetType().Name + " has no field " + name);
        }

        // References ("@Path") are set once the whole file is built.
        static void Assign(JsonElement v, Type type, GameObject owner, Context ctx, Action<object> set)
        {
            if (IsReference(v, type) || (IsList(type) && v.ValueKind == JsonValueKind.Array && v.EnumerateArray().Any(x => IsReference(x, ElementType(type)))))
                ctx.fixups.Add(() => set(Value(v, type, owner, ctx)));
            else set(Value(v, type, owner, ctx));
        }
        static bool IsReference(JsonElement v, Type type) =>
            v.ValueKind == JsonValueKind.String && v.GetString().StartsWith("@") && typeof(Object).IsAssignableFrom(type);
        static bool IsList(Type t) => t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static float F(JsonElement a, int i) => a.GetArrayLength() > i ? a[i].GetSingle() : 0;

        static object Value(JsonElement v, Type type, GameObject owner, Context ctx)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return v.GetString();
            if (type == typeof(int)) return v.GetInt32();
            if (type == typeof(float)) return v.GetSingle();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            if (type == typeof(Vector2)) return new Vector2(F(v, 0), F(v, 1));
            if (type == typeof(Vector3)) return new Vector3(F(v, 0), F(v, 1), F(v, 2));
            if (type == typeof(Color)) return new Color(F(v, 0), F(v, 1), F(v, 2), v.GetArrayLength() > 3 ? F(v, 3) : 1);
            if (type == typeof(Sprite)) return new Sprite(v.GetString());
            if (type == typeof(AudioClip)) return new AudioClip(v.GetString());
            if (type == typeof(AnimationEvent))
                return new AnimationEvent { time = v[0].GetSingle(), method = v[1].GetString(), argument = v.GetArrayLength() > 2 ? Plain(v[2]) : null };
            if (typeof(UnityEvent).IsAssignableFrom(type))
            {
                var ev = (UnityEvent)Activator.CreateInstance(type);
                foreach (var call in v.EnumerateArray()) ev.AddPersistent(Persistent(call.GetString(), owner, ctx));
                return ev;
            }
            if (IsList(type))
            {
                var et = ElementType(type);
                var items = v.EnumerateArray().Select(x => Value(x, et, owner, ctx)).ToList();
                if (type.IsArray)
                {
                    var arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                items.ForEach(x => list.Add(x));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                var s = v.GetString();
                GameObject go = s.StartsWith("@") ? Resolve(s.Substring(1), ctx) : Resources.Load(s) as GameObject;
                if (go == null) throw new Exception("no object " + s);
                if (type == typeof(GameObject)) return go;
                if (type == typeof(Transform)) return go.transform;
                return go.GetComponent(type);
            }
            var obj = Activator.CreateInstance(type);
            foreach (var f in v.EnumerateObject()) SetMember(obj, f.Name, f.Value, owner, ctx);
            return obj;
        }

        static object Plain(JsonElement v) => v.ValueKind switch
        {
            JsonValueKind.Number => v.TryGetInt32(out var i) ? (object)i : v.GetSingle(),
            JsonValueKind.String => v.GetString(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null
        };

        static GameObject Resolve(string path, Context ctx)
        {
            var parts = path.Split('/');
            foreach (var root in ctx.roots.Where(r => r.name == parts[0]))
            {
                var t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null) return t.gameObject;
            }
            return null;
        }

        // "Type.Method" on the object holding the event, or "@Path:Type.Method" on another.
        static UnityEvent.Call Persistent(string spec, GameObject owner, Context ctx)
        {
            var call = new UnityEvent.Call();
            var at = spec.IndexOf(':');
            var typeAndMethod = at >= 0 ? spec.Substring(at + 1) : spec;
            var dot = typeAndMethod.LastIndexOf('.');
            call.method = typeAndMethod.Substring(dot + 1);
            var typeName = typeAndMethod.Substring(0, dot);
            ctx.fixups.Add(() =>
            {
                var go = at >= 0 ? Resolve(spec.Substring(1, at - 1), ctx) : owner;
                call.target = go?.GetComponent(FindType(typeName));
                if (call.target == null) throw new Exception("no target for " + spec);
            });
            return call;
        }
    }
}
