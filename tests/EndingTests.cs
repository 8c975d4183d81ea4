// J18: the ending, the staff roll and The End back to the title. J19: the hole-down fall.
using System;
using System.Linq;
using LWF;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndingTests
{
    static void WaitFor(string scene, float seconds)
    {
        // Up to seconds * 60 frames are stepped, 540 for 9 seconds, stopping as soon as the scene
        // has loaded. The assert then fails if it never did.
        for (int n = 0; Application.loadedLevelName != scene && n < seconds * 60; n++) Host.Frame();
        Assert.Equal(scene, Application.loadedLevelName);
    }

    static Transform At(string path) => Host.Find(path).transform;
    /// <summary>
    /// Gives null when the renderer has no sprite, so a missing sprite fails the equality checks.
    /// </summary>
    static string Sprite(string path) => Host.Find(path).GetComponent<SpriteRenderer>().sprite?.name;

    [Fact]
    public void EndingStaffRollAndTheEndLeadBackToTheTitle()
    {
        Game.NewDataFolder();
        Host.Start("Ending");
        Host.Frame();
        var text = Host.Find("EndingTalkCanvas/Talk5/Text").GetComponent<Text>();
        Assert.Equal("Thank you for playing!", text.text);
        Assert.Equal(20, text.fontSize);
        // Holding the pointer for two seconds must not leave the game sped up once it is released,
        // so timeScale is back to 1.
        Host.Down(0, 0);
        Host.Wait(2);
        Host.Up();
        Assert.Equal(1, Time.timeScale);
        Host.Wait(10.5f);
        Assert.Equal("Endroll", Application.loadedLevelName);

        Host.Wait(3);
        for (int phase = 1; phase <= 12; phase++)
        {
            // Held down, the pointer plays the roll five times faster: 9 seconds in 1.8.
            if (phase > 1) { Host.Down(-11, 0); Host.Wait(1.78f); Host.Up(); }
            string p = phase.ToString("00");
            // The name count cycles from 1 to 5. Phase 7 gives (7 - 1) % 5 + 1 = 2 rows.
            int names = (phase - 1) % 5 + 1;
            Assert.Equal("title" + p, Sprite("TextPanel/Title"));
            Assert.Equal("ch" + p, Sprite("BackImage"));
            Assert.Equal("base" + p, Sprite("BaseImage"));
            // The text panel rises 0.4 per extra row. Two names put it at y 0.4.
            Assert.Equal(0.4f * (names - 1), At("TextPanel").localPosition.y, 3);
            Assert.InRange(At("BackImage").position.x, -8f, -5f);
            Assert.InRange(At("BaseImage").position.x, -24f, -16f);
            for (int i = 1; i <= 5; i++)
            {
                var name = At("TextPanel/Row" + i + "/Name");
                // Rows in use slide in to x -11, and unused rows stay at 0.
                Assert.Equal(i <= names ? -11f : 0f, name.position.x, 3);
                if (i <= names) Assert.Equal("name" + p + "-" + i, Sprite("TextPanel/Row" + i + "/Name"));
            }
            Assert.Equal(0f, Host.Find("FadePanel").GetComponent<SpriteRenderer>().material.color.a, 3);
        }

        WaitFor("TheEnd", 9);
        Host.Wait(0.9f);
        // The button does not yet act 0.9 seconds into TheEnd, and 0.2 seconds later it is
        // enabled.
        Assert.NotNull(Host.Click("Canvas/Button"));
        Host.Wait(0.2f);
        Assert.True(Host.Find("Canvas/Button").GetComponent<Button>().enabled);
        Host.Wait(9);
        var bgm = GameObject.FindWithTag("SoundManager").GetComponent<AudioSource>();
        // After nine more seconds the music is fading, between full silence and 0.3, while TheEnd
        // is still loaded.
        Assert.InRange(bgm.volume, 0.01f, 0.29f);
        Assert.Equal("TheEnd", Application.loadedLevelName);
        WaitFor("TitleScene", 0.6f);
    }

    [Fact]
    public void HoleDownFallPlaysItsSoundPosesAliceAndGoesToTheMap()
    {
        Game.NewDataFolder();
        int from = Host.Lines.Count;
        Host.Start("HoleDown");
        var alice = Host.Find("Alice").GetComponent<LwfAlice>();
        var rabbit = Host.Find("Rabbit").GetComponent<LwfRabbit>();
        // The fall runs on a timeline. Alice is at slip by 0.3 s and se07 plays before 0.6 s.
        // Alice bursts while the rabbit watches by 1.1 s, the rabbit runs and blinks by 1.6 s, and
        // Alice is idle by 2.1 s. Her alpha is 0.5 by 2.6 s, the movie stops by 3.1 s and the map
        // loads by 3.45 s.
        Host.Wait(0.3f);
        Assert.True(alice.enabled);
        Assert.Equal("slip", alice.lwf._root.label);
        Assert.DoesNotContain("[audio] se07", Host.Lines.Skip(from));
        Host.Wait(0.3f);
        Assert.Contains("[audio] se07", Host.Lines.Skip(from));
        Host.Wait(0.5f);
        Assert.Equal("burst", alice.lwf._root.label);
        Assert.Equal("watch", rabbit.lwf._root.label);
        Host.Wait(0.5f);
        Assert.Equal("run", rabbit.lwf._root.label);
        Assert.Equal("blink", rabbit.lwf.SearchMovieInstance("_root.face").label);
        Host.Wait(0.5f);
        Assert.Equal("idle", alice.lwf._root.label);
        Host.Wait(0.5f);
        Assert.Equal(0.5f, alice.lwf._root.alpha);
        // GameManager has no SceneName set yet at this point of the fall.
        Assert.Null(GameManager.Instance.SceneName);
        Host.Wait(0.5f);
        Assert.Contains("[lwf] stop _root", Host.Lines.Skip(from));
        Host.Wait(0.35f);
        Assert.Contains("[scene] StageSelectScene", Host.Lines.Skip(from));
    }
}
