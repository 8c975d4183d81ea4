// J13-J15 and J23: the menu with the banner, the hint dialog with the video, and the clear dialog
// with sharing, in Stage6 (a stage with hints).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests
{
    /// <summary>
    /// Path prefixes of the cloned hint and clear dialogs, joined with a child name to reach a
    /// button or text.
    /// </summary>
    const string Hint = "HintDialogCanvas(Clone)/HintDialog/", Next = "NextDialogCanvas(Clone)/NextDialog/";

    /// <summary>
    /// The returned number is used as a start index into Host.Lines, so a test checks only the
    /// lines logged after this play, and it is also passed to Game.Loaded.
    /// </summary>
    static int Play() => Game.Play("Stage6");

    /// <summary>
    /// Tests treat the TouchLayer collider being enabled as the sign that touches reach the stage.
    /// </summary>
    static bool TouchOn() => Host.Find("TouchLayer").GetComponent<BoxCollider2D>().enabled;

    [Fact]
    public void MenuTurnsTouchOffWithTheBannerAndStageSelectGoesToTheMap()
    {
        int from = Play();
        // Host.Click gives null when the click went through. The tests assert non-null where a
        // button must not act, as with Hint2 before Hint1 is opened.
        Assert.Null(Host.Click("ButtonCanvas(Clone)/MenuButton"));
        Assert.False(TouchOn());
        Assert.Equal("[ads] banner shown", Host.Lines.Last(l => l.StartsWith("[ads]")));
        Assert.Null(Host.Click("MenuDialogCanvas(Clone)/MenuDialog/ContinueButton"));
        Assert.True(TouchOn());
        Assert.Equal("[ads] banner hidden", Host.Lines.Last(l => l.StartsWith("[ads]")));
        Assert.Null(Host.Find("MenuDialogCanvas(Clone)"));
        // However often the menu opens and closes, the banner is created only once.
        Assert.Single(Host.Lines, l => l.StartsWith("[ads] banner created"));

        // Escape toggles the menu. The first press opens it and turns touch off, the second shuts
        // it, and the third opens it again so that StageSelectButton can be clicked.
        Host.Key("Escape");
        Host.Frame();
        Assert.False(TouchOn());
        Host.Key("Escape");
        Assert.True(TouchOn());
        Host.Key("Escape");
        Assert.Null(Host.Click("MenuDialogCanvas(Clone)/MenuDialog/StageSelectButton"));
        Host.Wait(1);
        Assert.True(Game.Loaded(from, "StageSelectScene"));
    }

    [Fact]
    public void HintsOpenInOrderForTheirPointsAndAreSaved()
    {
        Play();
        Assert.Null(Host.Click("ButtonCanvas(Clone)/HintButton"));
        Assert.Equal("10", Game.Text(Hint + "HintPoint"));
        Assert.True(Host.Find("HintDialogCanvas(Clone)/Tutorial").activeSelf);
        // Hints open only in order, so Hint2 refuses while Hint1 is still shut.
        Assert.NotNull(Host.Click(Hint + "Hint2Button"));
        Assert.Null(Host.Click(Hint + "Hint1Button"));
        Assert.Null(Host.Find("HintDialogCanvas(Clone)"));
        Assert.True(Host.Find("StageHint").transform.Find("Hint1").gameObject.activeSelf);
        Assert.False(Host.Find("StageHint").transform.Find("Hint2").gameObject.activeSelf);
        // After 0.6 seconds the opened hint's dots have faded in fully, to alpha 1.
        Host.Wait(0.6f);
        Assert.Equal(1f, Host.Find("StageHint").transform.Find("Hint1/Dot1").GetComponent<SpriteRenderer>().material.color.a);
        Host.Click("ButtonCanvas(Clone)/HintButton");
        // The tutorial shows only the first time the hint dialog opens.
        Assert.False(Host.Find("HintDialogCanvas(Clone)/Tutorial").activeSelf);
        Assert.Null(Host.Click(Hint + "Hint2Button"));
        Host.Click("ButtonCanvas(Clone)/HintButton");
        Assert.Null(Host.Click(Hint + "Hint3Button"));
        Game.RestartAndInit();
        // Hints cost 1, 2 and 3 points, so 10 - 1 - 2 - 3 = 4 points must remain after the restart
        // reloads the saved data.
        Assert.Equal(10 - 1 - 2 - 3, GameManager.Instance.HintPoint);

        // No points: the first hint stays shut.
        Play();
        GameManager.Instance.HintPoint = 0;
        Host.Click("ButtonCanvas(Clone)/HintButton");
        Assert.NotNull(Host.Click(Hint + "Hint1Button"));
        Assert.False(Host.Find("StageHint").transform.Find("Hint1").gameObject.activeSelf);
    }

    [Fact]
    public void AVideoAddsThreePointsThenTheButtonWaitsAMinute()
    {
        int from = Play();
        Host.Click("ButtonCanvas(Clone)/HintButton");
        Assert.Null(Host.Click(Hint + "AdButton"));
        Assert.Contains("[adcolony] playing video YOUR_ADCOLONY_ZONE_ID", Host.Lines.Skip(from));
        Host.Wait(1.2f);
        // A finished video adds 3 points: 10 + 3 = 13.
        Assert.Equal("13", Game.Text(Hint + "HintPoint"));
        Assert.NotNull(Host.Click(Hint + "AdButton"));
        // The minute's wait counts from the video, so after about 1.2 seconds the text shows 58 or
        // 59 seconds, depending on how the remainder is cut.
        Assert.Matches("^Next video in 0 min 5[89] sec$", Game.Text(Hint + "OutText"));
        Game.RestartAndInit();
        Assert.Equal(13, GameManager.Instance.HintPoint);
        Assert.InRange((DateTime.Now - GameManager.Instance.LastAdTime).TotalSeconds, 0, 5);

        // Moving the last video 61 seconds back puts it past the minute, so one frame later the
        // text is empty and the button can be pressed again.
        GameManager.Instance.LastAdTime = DateTime.Now.AddSeconds(-61);
        Host.Frame();
        Assert.Equal("", Game.Text(Hint + "OutText"));
        Assert.True(Host.Find(Hint + "AdButton").GetComponent<Button>().interactable);

        // The service has no video: the error text, and the button stays off.
        AdColony.Configure("", "");
        Host.Frame();
        Assert.Equal(GameManager.Instance.GetTutorialText(38), Game.Text(Hint + "OutText"));
        Assert.NotNull(Host.Click(Hint + "AdButton"));

        // The video zone follows the language.
        from = Game.WithLang("ja_JP.UTF-8", () =>
        {
            int start = Play();
            Host.Click("ButtonCanvas(Clone)/HintButton");
            Assert.Null(Host.Click("HintDialogCanvasJa(Clone)/HintDialog/AdButton"));
            return start;
        });
        Assert.Contains("[adcolony] playing video YOUR_ADCOLONY_ZONE_ID_JP", Host.Lines.Skip(from));
    }

    static int Clear()
    {
        // The numbers are passed as they stand to Game.Draw. The five-second wait leaves time for
        // the clear dialog that the tests then read.
        int from = Game.Draw("Stage6", -5.5f, -1.2f, -5, -0.7f);
        Host.Wait(5);
        return from;
    }

    [Fact]
    public void ClearDialogSharesAndOnlyItsFirstButtonActs()
    {
        int from = Clear();
        Assert.Equal("2", Game.Text(Next + "CoinNumber"));
        Assert.Equal("6", Game.Text(Next + "StageNumber"));
        // The shared text is tutorial text 41 with {STAGE} replaced by the stage number, 6.
        string text = GameManager.Instance.GetTutorialText(41).Replace("{STAGE}", "6");
        Host.Click(Next + "LineButton");
        Host.Click(Next + "TwitterButton");
        Assert.Null(Host.Find(Next + "FBButton"));
        var lines = Host.Lines.Skip(from).ToList();
        Assert.Contains("[app] open url line://msg/text/?" + WWW.EscapeURL(text), lines);
        Assert.Contains("[share] twitter " + text, lines);
        foreach (var type in new[] { "Line", "Twitter" })
            Assert.Contains("[flurry] Social Message {Stage=6, type=" + type + "}", lines);

        // Next is clicked first. The counts below allow one move to the map and only the one
        // Stage6 load from Game.Draw, so Retry and Close did nothing after Next.
        Host.Click(Next + "NextButton");
        Host.Click(Next + "RetryButton");
        Host.Click(Next + "CloseButton");
        Host.Wait(1.5f);
        Assert.Equal(1, Host.Lines.Skip(from).Count(l => l == "[scene] StageSelectScene"));
        Assert.Equal(1, Host.Lines.Skip(from).Count(l => l == "[scene] Stage6"));

        // The last stage's scene names the ending as its next scene.
        from = Game.Draw("Stage36", -5, -2, -4, -2, -2, -2);
        Host.Wait(5);
        Host.Click(Next + "NextButton");
        Host.Wait(1.5f);
        Assert.True(Game.Loaded(from, "Ending"));
        Assert.False(Game.Loaded(from, "StageSelectScene"));
    }
}
