// Host-only calls of the engine stand-in (not a Unity API): step frames, set the pointer and
// keys, click a UI button, list the scene, and collect what the game and stand-ins report.
// Only the example host and the tests call this class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
    public static readonly List<string> Lines = new List<string>();
    internal static bool quitRequested;
    public static bool QuitRequested => quitRequested;

    public static void Report(string line)
    {
        Lines.Add(line);
        Console.WriteLine(line);
    }

    // A new run: the objects, timers and input of an earlier run go.
    public static void Start(string scene)
    {
        UnityEngine.Engine.sceneFile = name => Path.Combine(AppContext.BaseDirectory, "Scenes", name + ".json");
        foreach (var go in UnityEngine.Engine.LiveObjects().Where(g => g.transform.parent == null)) go.keepOnLoad = false;
        UnityEngine.Engine.pendingLoad = null;
        Time.timeScale = 1;
        Input.buttonHeld = false;
        quitRequested = false;
        UnityEngine.Engine.LoadScene(scene);
    }

    public static void Frame() => UnityEngine.Engine.Step();
    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60); i++) Frame();
    }

    static Vector3 ToScreen(float x, float y) =>
        Camera.main != null ? Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)) : new Vector3(x, y, 0);
    public static void Down(float x, float y) { Input.pointer = ToScreen(x, y); Input.buttonHeld = Input.buttonDown = true; Frame(); }
    public static void Move(float x, float y) { Input.pointer = ToScreen(x, y); Frame(); }
    public static void Up() { Input.buttonHeld = false; Input.buttonUp = true; Frame(); }
    public static void Key(string name)
    {
        var key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        Input.Press(key); Frame();
        Input.Release(key); Frame();
    }

    public static string Click(string path)
    {
        var go = Find(path);
        string why = go == null ? "no object " + path
            : !go.activeInHierarchy ? path + " is not active"
            : go.GetComponent<UnityEngine.UI.Button>() is var b && b == null ? path + " has no Button"
            : !b.interactable || !b.enabled ? path + " is not interactable" : null;
        if (why != null) { Report("[host] cannot click: " + why); Frame(); return why; }
        go.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Frame();
        return null;
    }

    public static GameObject Find(string path) =>
        UnityEngine.Engine.LiveObjects().FirstOrDefault(g => g.transform.Path() == path) ?? GameObject.Find(path);

    public static string Show(string path = null)
    {
        var sb = new StringBuilder();
        var roots = path == null
            ? UnityEngine.Engine.LiveObjects().Where(g => g.transform.parent == null && g.activeSelf)
            : new[] { Find(path) }.Where(g => g != null && g.activeInHierarchy);
        foreach (var r in roots) Describe(r.transform, 0, sb);
        var text = sb.ToString().TrimEnd('\n');
        Report(text);
        return text;
    }

    static void Describe(Transform t, int depth, StringBuilder sb)
    {
        var go = t.gameObject;
        var p = t.position;
        sb.Append(new string(' ', depth * 2)).Append(go.name);
        if (go.tag != "Untagged") sb.Append(" [").Append(go.tag).Append(']');
        sb.Append(FormattableString.Invariant($" pos=({p.x:0.##}, {p.y:0.##}, {p.z:0.##})"));
        var s = t.localScale;
        if (s != Vector3.one) sb.Append(FormattableString.Invariant($" scale=({s.x:0.###}, {s.y:0.###})"));
        var e = t.eulerAngles;
        if (e != Vector3.zero) sb.Append(FormattableString.Invariant($" rot=({e.x:0.#}, {e.y:0.#}, {e.z:0.#})"));
        foreach (var c in go.components)
        {
            switch (c)
            {
                case SpriteRenderer sr:
                    if (sr.sprite != null) sb.Append(" sprite=").Append(sr.sprite.name);
                    if (sr.color.a != 1 || sr.material.color.a != 1) sb.Append(FormattableString.Invariant($" alpha={sr.color.a * sr.material.color.a:0.##}"));
                    if (!sr.enabled) sb.Append(" (hidden)");
                    break;
                case UnityEngine.UI.Text tx: sb.Append(" text=\"").Append(tx.text.Replace("\n", "\\n")).Append('"'); break;
                case TextMesh tm: sb.Append(" text=\"").Append(tm.text.Replace("\n", "\\n")).Append('"'); break;
                case CanvasGroup cg: if (cg.alpha != 1) sb.Append(FormattableString.Invariant($" alpha={cg.alpha:0.##}")); break;
                case Collider2D col: if (col.enabled) sb.Append(" ").Append(col.GetType().Name); break;
                case ParticleEmitter pe: sb.Append(pe.emit ? " emit" : " emit(off)"); break;
                case UnityEngine.UI.Button b: sb.Append(b.interactable ? " button" : " button(off)"); break;
                case LWF.LWFObject lo when lo.lwf != null:
                    // The label each movie last played: _root's as movie=, _root.face's as face=.
                    foreach (var m in lo.lwf.movies.Where(m => m.Value.label != null))
                        sb.Append(m.Key == "_root" ? " movie=" : " " + m.Key.Substring(m.Key.LastIndexOf('.') + 1) + "=").Append(m.Value.label);
                    if (lo.lwf._root.alpha != 1) sb.Append(FormattableString.Invariant($" alpha={lo.lwf._root.alpha:0.##}"));
                    break;
                case Renderer rd: if (rd.material.color.a != 1) sb.Append(FormattableString.Invariant($" alpha={rd.material.color.a:0.##}")); break;
            }
        }
        sb.Append('\n');
        foreach (Transform child in t)
            if (child.gameObject.activeSelf) Describe(child, depth + 1, sb);
    }
}
