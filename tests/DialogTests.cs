// J13-J15: the menu, the hint dialog and the clear dialog with sharing, in Stage6 (a stage with hints).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests
{
    const string Hint = "HintDialogCanvas(Clone)/HintDialog/", Next = "NextDialogCanvas(Clone)/NextDialog/";

    static int Play()
    {
        Game.NewDataFolder();
        int from = Host.Lines.Count;
        Host.Start("Stage6");
        Host.Wait(1);
        return from;
    }

    static string Text(string path) => Host.Find(path).GetComponent<Text>().text;
    static bool TouchOn() => Host.Find("TouchLayer").GetComponent<BoxCollider2D>().enabled;

    [Fact]
    public void MenuTurnsTouchOffWithTheBannerAndStageSelectGoesToTheMap()
    {
        int from = Play();
        Assert.Null(Host.Click("ButtonCanvas(Clone)/MenuButton"));
        Assert.False(TouchOn());
        Assert.Equal("[ads] banner shown", Host.Lines.Last(l => l.StartsWith("[ads]")));
        Assert.Null(Host.Click("MenuDialogCanvas(Clone)/MenuDialog/ContinueButton"));
        Assert.True(TouchOn());
        Assert.Equal("[ads] banner hidden", Host.Lines.Last(l => l.StartsWith("[ads]")));
        Assert.Null(Host.Find("MenuDialogCanvas(Clone)"));

        Host.Key("Escape");
        Host.Frame();
        Assert.False(TouchOn());
        Host.Key("Escape");
        Assert.True(TouchOn());
        Host.Key("Escape");
        Assert.Null(Host.Click("MenuDialogCanvas(Clone)/MenuDialog/StageSelectButton"));
        Host.Wait(1);
        Assert.True(TitleTests.Loaded(from, "StageSelectScene"));
    }

    [Fact]
    public void HintsOpenInOrderForTheirPointsAndAreSaved()
    {
        Play();
        Assert.Null(Host.Click("ButtonCanvas(Clone)/HintButton"));
        Assert.Equal("10", Text(Hint + "HintPoint"));
        Assert.True(Host.Find("HintDialogCanvas(Clone)/Tutorial").activeSelf);
        Assert.NotNull(Host.Click(Hint + "Hint2Button"));
        Assert.Null(Host.Click(Hint + "Hint1Button"));
        Assert.Null(Host.Find("HintDialogCanvas(Clone)"));
        Assert.True(Host.Find("StageHint").transform.Find("Hint1").gameObject.activeSelf);
        Assert.False(Host.Find("StageHint").transform.Find("Hint2").gameObject.activeSelf);
        Host.Wait(0.6f);
        Assert.Equal(1f, Host.Find("StageHint").transform.Find("Hint1/Dot1").GetComponent<SpriteRenderer>().material.color.a);
        Host.Click("ButtonCanvas(Clone)/HintButton");
        Assert.False(Host.Find("HintDialogCanvas(Clone)/Tutorial").activeSelf);
        Assert.Null(Host.Click(Hint + "Hint2Button"));
        Host.Click("ButtonCanvas(Clone)/HintButton");
        Assert.Null(Host.Click(Hint + "Hint3Button"));
        Game.Restart();
        GameManager.Instance.Init();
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
        Play();
        Host.Click("ButtonCanvas(Clone)/HintButton");
        Assert.Null(Host.Click(Hint + "AdButton"));
        Host.Wait(1.2f);
        Assert.Equal("13", Text(Hint + "HintPoint"));
        Assert.NotNull(Host.Click(Hint + "AdButton"));
        Assert.Matches("^Next video in 0 min 5[89] sec$", Text(Hint + "OutText"));
        Game.Restart();
        GameManager.Instance.Init();
        Assert.Equal(13, GameManager.Instance.HintPoint);
        Assert.InRange((DateTime.Now - GameManager.Instance.LastAdTime).TotalSeconds, 0, 5);

        GameManager.Instance.LastAdTime = DateTime.Now.AddSeconds(-61);
        Host.Frame();
        Assert.Equal("", Text(Hint + "OutText"));
        Assert.True(Host.Find(Hint + "AdButton").GetComponent<Button>().interactable);

        // The service has no video: the error text, and the button stays off.
        AdColony.Configure("", "");
        Host.Frame();
        Assert.Equal(GameManager.Instance.GetTutorialText(38), Text(Hint + "OutText"));
        Assert.NotNull(Host.Click(Hint + "AdButton"));
    }

    static int Clear(string forcedNext = "")
    {
        int from = Play();
        Host.Find("TouchLayer").GetComponent<TouchLayer>().m_nextStageName = forcedNext;
        Host.Down(-6, -3);
        Host.Move(-5.5f, -2.5f);
        Host.Move(-5, -2);
        Host.Up();
        Host.Wait(5);
        return from;
    }

    [Fact]
    public void ClearDialogSharesAndOnlyItsFirstButtonActs()
    {
        int from = Clear();
        Assert.Equal("2", Text(Next + "CoinNumber"));
        Assert.Equal("6", Text(Next + "StageNumber"));
        string text = GameManager.Instance.GetTutorialText(41).Replace("{STAGE}", "6");
        Assert.Contains("6", text);
        Host.Click(Next + "LineButton");
        Host.Click(Next + "TwitterButton");
        Assert.Null(Host.Find(Next + "FBButton"));
        var lines = Host.Lines.Skip(from).ToList();
        Assert.Contains("[app] open url line://msg/text/?" + WWW.EscapeURL(text), lines);
        Assert.Contains("[share] twitter " + text, lines);
        foreach (var type in new[] { "Line", "Twitter" })
            Assert.Contains("[flurry] Social Message {Stage=6, type=" + type + "}", lines);

        Host.Click(Next + "NextButton");
        Host.Click(Next + "RetryButton");
        Host.Click(Next + "CloseButton");
        Host.Wait(1.5f);
        Assert.Equal(1, Host.Lines.Skip(from).Count(l => l == "[scene] StageSelectScene" || l.StartsWith("[error] Level 'StageSelectScene'")));
        Assert.Equal(1, Host.Lines.Skip(from).Count(l => l == "[scene] Stage6"));

        from = Clear("Stage1");
        Host.Click(Next + "NextButton");
        Host.Wait(1.5f);
        Assert.True(TitleTests.Loaded(from, "Stage1"));
        Assert.False(TitleTests.Loaded(from, "StageSelectScene"));
    }
}
