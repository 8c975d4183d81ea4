// J21-J23: sound and fades, analytics and ads, as TitleScene and the scripts set them up.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    [Fact]
    public void OneSoundManagerAndFlurryAcrossAFadedReload()
    {
        int from = TitleTests.StartTitle();
        var sound = GameObject.FindWithTag("SoundManager");
        var flurry = FlurryManager.instance;
        SoundManager.Instance.PlaySE(7, true);
        int reload = Host.Lines.Count;
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("", 0.5f);
        Host.Wait(0.3f);
        Assert.False(TitleTests.Loaded(reload, "TitleScene"));
        Host.Wait(1f);
        Assert.Single(Host.Lines.Skip(reload), "[scene] TitleScene");

        Assert.Same(sound, GameObject.FindGameObjectsWithTag("SoundManager").Single());
        Assert.Single(Host.Lines.Skip(from), "[audio] bgm00 (loop)");
        Assert.Same(flurry, FlurryManager.instance);
        Assert.Single(Host.Lines.Skip(from), "[flurry] session started YOUR_FLURRY_ANDROID_API_KEY");

        Func<bool> swipe = () => sound.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip?.name == "se07");
        Assert.True(swipe());
        SoundManager.Instance.StopSE(7);
        Assert.False(swipe());
    }

    [Fact]
    public void BannerIsMadeOnceAndVideoZoneFollowsLanguage()
    {
        int from = Host.Lines.Count;
        AdmobManager.Instance.Show();
        AdmobManager.Instance.Hide();
        Assert.Equal(new[] { "[ads] banner shown", "[ads] banner hidden" }, Host.Lines.Skip(from).Where(l => l.StartsWith("[ads] banner s") || l.StartsWith("[ads] banner h")));
        Assert.Single(Host.Lines, l => l.StartsWith("[ads] banner created"));

        var old = Environment.GetEnvironmentVariable("LANG");
        try
        {
            foreach (var (lang, zone) in new[] { ("ja_JP.UTF-8", "YOUR_ADCOLONY_ZONE_ID_JP"), ("en_US.UTF-8", "YOUR_ADCOLONY_ZONE_ID") })
            {
                Environment.SetEnvironmentVariable("LANG", lang);
                AdColonyManager.Instance.Init();
                Assert.True(AdColonyManager.Instance.PlayAVideo());
                Assert.Equal("[adcolony] playing video " + zone, Host.Lines.Last());
            }
        }
        finally { Environment.SetEnvironmentVariable("LANG", old); }
    }
}
