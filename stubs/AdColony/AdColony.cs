// Stand-in for the AdColony video ad plug-in: configured zones have a video; ShowV4VC "plays" it
// and calls OnVideoFinished(true) one second of game time later.
using System.Collections.Generic;
using UnityEngine;

public enum ADCVideoZoneType { }

public static class AdColony
{
    public delegate void VideoFinishedDelegate(bool adWasShown);
    public static VideoFinishedDelegate OnVideoFinished;
    static readonly HashSet<string> zones = new HashSet<string>();

    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        zones.Clear();
        zones.UnionWith(zoneIds);
        Host.Report("[adcolony] configured " + appId + " zones " + string.Join(",", zoneIds));
    }

    public static bool IsV4VCAvailable(string zoneId) => zones.Contains(zoneId);

    public static bool ShowV4VC(bool popup, string zoneId)
    {
        Host.Report("[adcolony] playing video " + zoneId);
        var player = new GameObject("AdColonyVideo").AddComponent<VideoPlayer>();
        player.Invoke("Finish", 1f);
        return true;
    }

    class VideoPlayer : MonoBehaviour
    {
        void Finish()
        {
            Host.Report("[adcolony] video finished");
            OnVideoFinished?.Invoke(true);
            Destroy(gameObject);
        }
    }
}
