// Stand-in for the Flurry analytics plug-in (FlurryManager): a MonoBehaviour singleton with its
// API key that reports each logged event.
using System.Collections;
using System.Linq;
using UnityEngine;

public class FlurryManager : MonoBehaviour
{
    public static FlurryManager instance;
    public string apiKey_Android = "";

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start() => Host.Report("[flurry] session started " + apiKey_Android);

    public static void logEvent(string eventName) => Host.Report("[flurry] " + eventName);

    public static void logEvent(string eventName, Hashtable parameters) =>
        Host.Report("[flurry] " + eventName + " {" + string.Join(", ", parameters.Keys.Cast<object>()
            .OrderBy(k => k.ToString()).Select(k => k + "=" + parameters[k])) + "}");
}
