// J21 and J22: sound and fades, and analytics, as TitleScene and the scripts set them up.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test opens the title screen and reloads it through FadeManager with a 0.5 s fade. The scene
/// must appear only once the fade has passed. The SoundManager object, the title music and the
/// FlurryManager session must each still be single afterwards, and a looping sound effect keeps
/// playing until StopSE ends it.
/// </summary>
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
        // At 0.3 s into the 0.5 s fade, the reload has not happened yet.
        Assert.False(Game.Loaded(reload, "TitleScene"));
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
}
