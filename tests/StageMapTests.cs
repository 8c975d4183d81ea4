// J5, J6 and J20: the stage map, the unlock walk with the rate prompt, and the debug buttons.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Save writes results by stage index into a fresh data folder, then restarts GameManager so the
/// scene's instance reads them. Map then opens the map. Tap presses and releases on a node's world
/// position. Saved reads back what reached disk through a fresh, initialised manager. The tests
/// cover node display, gates and clouds, drag scrolling with chapter snapping, the heroine's walk
/// after a clear, the rate prompt after Stage30, and the debug buttons.
/// </summary>
public class StageMapTests
{
    // A player whose save holds these results opens the map.
    static void Map(params (int index, int stars)[] saved)
    {
        Save(saved);
        Host.Start("StageSelectScene");
        Host.Wait(1);
    }

    static void Save(params (int index, int stars)[] saved)
    {
        Game.NewDataFolder();
        // The results go through the current instance, which has not had Init called. Game.Restart
        // then drops that instance so the scene gets a new one that reads the files.
        foreach (var s in saved) GameManager.Instance.AddStageCoinByIndex(s.index, s.stars, 3);
        Game.Restart();
    }

    static int Saved(string stage) => Game.RestartAndInit().GetStageStar(stage);

    /// <summary>
    /// Nodes sit five to an area: Stage5 gives (5-1)/5+1 = Area1, and Stage6 gives (6-1)/5+1 =
    /// Area2.
    /// </summary>
    static GameObject Node(int n) => Host.Find("SelectTouchLayer/Area" + ((n - 1) / 5 + 1) + "/Stage" + n);

    static void Tap(int n)
    {
        var p = Node(n).transform.position;
        Host.Down(p.x, p.y);
        Host.Up();
        Host.Wait(1);
    }

    [Fact]
    public void APlayerWithNoSaveIsSentToStage1()
    {
        int from = Host.Lines.Count;
        Map();
        Assert.True(Game.Loaded(from, "Stage1"));
    }

    [Fact]
    public void OpenNodesShowStarsAndLoadTheirStageLockedOnesAndDragsDoNothing()
    {
        // Stage1 is saved with 2 stars and Stage2 as STAGE_READY. Stage3 has no record, so it is
        // drawn gray.
        Map((1, 2), (2, GameManager.STAGE_READY));
        int from = Host.Lines.Count;
        Assert.True(Node(1).transform.Find("star1").gameObject.activeSelf);
        Assert.True(Node(1).transform.Find("star2b").gameObject.activeSelf);
        Assert.True(Node(3).transform.Find("MapStageGray").gameObject.activeSelf);
        Assert.False(Node(3).transform.Find("MapStage").gameObject.activeSelf);
        // Neither the tap on locked Stage3 nor the twelve-step drag from Stage2 (2.4 units right)
        // may log a scene load or an error. Only the later plain tap loads Stage2.
        Tap(3);
        var p = Node(2).transform.position;
        Host.Down(p.x, p.y);
        for (int i = 1; i <= 12; i++) Host.Move(p.x + i * 0.2f, p.y);
        Host.Up();
        Host.Wait(1);
        Assert.DoesNotContain(Host.Lines.Skip(from), l => l.StartsWith("[scene]") || l.StartsWith("[error]"));
        Tap(2);
        Assert.True(Game.Loaded(from, "Stage2"));
    }

    [Fact]
    public void AGateShowsTheMissingStarsAndOpensWithEnoughThenEscapeGoesToTheTitle()
    {
        Map((1, 3));
        var gate = Host.Find("SelectTouchLayer/Area1/Gate1");
        // With only Stage1 at 3 stars, Gate1 shows 5 missing stars. With 3+3+2 = 8 stars below,
        // the gate and Area2's clouds are gone.
        Assert.Equal("5", gate.transform.Find("Text").GetComponent<TextMesh>().text);
        Assert.True(gate.activeSelf);
        Assert.True(Host.Find("SelectTouchLayer/Area2/Clouds").activeSelf);

        Map((1, 3), (2, 3), (3, 2));
        Assert.False(Host.Find("SelectTouchLayer/Area1/Gate1").activeSelf);
        Assert.False(Host.Find("SelectTouchLayer/Area2/Clouds").activeSelf);
        Assert.True(Host.Find("SelectTouchLayer/Area2/Gate2").activeSelf);
        int from = Host.Lines.Count;
        Host.Key("Escape");
        Host.Wait(1);
        Assert.True(Game.Loaded(from, "TitleScene"));
    }

    [Fact]
    public void ADragScrollsHidesTheBannerAndTheReleaseSnapsToTheNearestChapter()
    {
        Map((1, 3));
        var banner = Host.Find("ChapterTitleCanvas/ChapterPanel");
        Assert.True(banner.transform.Find("Chapter1").gameObject.activeSelf);
        Host.Down(6, -4);
        foreach (var x in new[] { 5f, 4, 3, 1, -1 }) Host.Move(x, -4);
        Assert.False(banner.GetComponent<ChapterTitle>().isShow);
        Host.Up();
        Host.Wait(2);
        // The release leaves the layer at x -20.48. The banner switches to Chapter2, and the
        // Chapter2 tutorial panel shows GetTutorialText(50).
        Assert.Equal(-20.48f, Host.Find("SelectTouchLayer").transform.position.x, 2);
        Assert.True(banner.transform.Find("Chapter2").gameObject.activeSelf);
        Assert.False(banner.transform.Find("Chapter1").gameObject.activeSelf);
        var panel = Host.Find("SelectTutorialCanvas/Chapter2");
        Assert.Equal(GameManager.Instance.GetTutorialText(50), panel.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text);

        // The first drag of a visit begun on a stage node snaps too, and the banner comes back.
        Map((1, 3));
        var node = Node(2).transform.position;
        Host.Down(node.x, node.y);
        // 30 steps of 0.3 move the finger 9 units left from Stage2's node, and the layer must snap
        // to the same -20.48.
        for (int i = 1; i <= 30; i++) Host.Move(node.x - i * 0.3f, node.y);
        Host.Up();
        Host.Wait(2);
        Assert.Equal(-20.48f, Host.Find("SelectTouchLayer").transform.position.x, 2);
        Assert.True(Host.Find("ChapterTitleCanvas/ChapterPanel").GetComponent<ChapterTitle>().isShow);

        // A release on the very drag frame that started the drag snaps too, and the banner comes back.
        Map((1, 3));
        Host.Down(6, -4);
        foreach (var x in new[] { 5f, 4, 3 }) Host.Move(x, -4);
        Host.Up();
        Host.Wait(2);
        Assert.True(Host.Find("ChapterTitleCanvas/ChapterPanel").GetComponent<ChapterTitle>().isShow);
    }

    [Fact]
    public void AfterStage1sClearTheHeroineWalksToStage2AndItIsSavedOpen()
    {
        Game.Draw("Stage1", -5, -2, -4, -2, -2, -2);
        Host.Wait(5.5f);
        Assert.Null(Host.Click("NextDialogCanvas(Clone)/NextDialog/NextButton"));
        int from = Host.Lines.Count;
        // After NextButton, the map loads and se31 plays for the walk. The heroine stands 2 units
        // left of Stage2's node, and Stage2 is saved as STAGE_OPEN rather than the STAGE_READY the
        // clear itself saves.
        Host.Wait(4);
        Assert.True(Game.Loaded(from, "StageSelectScene"));
        Assert.Contains("[audio] se31", Host.Lines.Skip(from));
        var alice = Host.Find("SelectTouchLayer/Alice").transform.position;
        var stage2 = Node(2).transform.position;
        Assert.Equal(stage2.x - 2, alice.x, 2);
        Assert.Equal(GameManager.STAGE_OPEN, Saved("Stage2"));
    }

    /// <summary>
    /// Each debug button pressed here must load StageSelectScene within 2 s. The returned count
    /// marks where that load's output starts.
    /// </summary>
    static int ClearStage30(string button)
    {
        Host.Start("Stage30");
        Host.Wait(1);
        int from = Host.Lines.Count;
        Assert.Null(Host.Click("DebugCanvas/" + button));
        Host.Wait(2);
        Assert.True(Game.Loaded(from, "StageSelectScene"));
        return from;
    }

    [Fact]
    public void NoWalkAcrossAGateThatLacksStars()
    {
        // Stages 26 to 30 at one star each leave the gate short of stars. So there is no walk
        // sound and no prompt, the heroine stays at Stage30, and Stage31 stays STAGE_NULL.
        Save((26, 1), (27, 1), (28, 1), (29, 1));
        int from = ClearStage30("ClearStar1Button");
        Assert.DoesNotContain("[audio] se31", Host.Lines.Skip(from));
        Assert.DoesNotContain(Host.Lines.Skip(from), l => l.StartsWith("[rate]"));
        Assert.Equal(Node(30).transform.position.x - 2, Host.Find("SelectTouchLayer/Alice").transform.position.x, 2);
        Assert.Equal(GameManager.STAGE_NULL, Saved("Stage31"));
    }

    [Fact]
    public void TheRatePromptAfterStage30SavesItsAnswerAndIsNotShownOnceRated()
    {
        Save(Enumerable.Range(1, 29).Select(i => (i, 3)).ToArray());
        // The finally block puts REMIND back, so later tests run with that answer.
        MobileNativeRateUs.Answer = MNDialogResult.RATED;
        try
        {
            int from = ClearStage30("ClearStar3Button");
            Assert.Contains("[rate] Thank you for playing up to stage 30! | ", Host.Lines.Skip(from).First(l => l.StartsWith("[rate]")));
            // A RATED answer is stored as PlayerPrefs RatedStatus 3.
            Assert.Equal(3, PlayerPrefs.GetInt("RatedStatus"));
            Assert.Equal(GameManager.STAGE_OPEN, Saved("Stage31"));

            // With Stage31 cleared, the walk runs again, but no second prompt is shown.
            GameManager.Instance.ClearStageData("Stage31");
            from = ClearStage30("ClearStar3Button");
            Assert.Contains("[audio] se31", Host.Lines.Skip(from));
            Assert.DoesNotContain(Host.Lines.Skip(from), l => l.StartsWith("[rate]"));
        }
        finally { MobileNativeRateUs.Answer = MNDialogResult.REMIND; }
    }

    [Fact]
    public void StageDebugButtonsSaveTheirEffectAndGoToTheMap()
    {
        Game.NewDataFolder();
        ClearStage30("ClearStar1Button");
        Assert.Equal(1, Saved("Stage30"));
        ClearStage30("ClearStar3Button");
        Assert.Equal(3, Saved("Stage30"));
        ClearStage30("DeleteStageInfoButton");
        Assert.Equal(GameManager.STAGE_NULL, Saved("Stage30"));

        GameManager.Instance.HintPoint = 2;
        GameManager.Instance.WriteHintData();
        Host.Start("Stage30");
        Host.Wait(1);
        Assert.Null(Host.Click("DebugCanvas/DeleteHintInfoButton"));
        Assert.Equal(10, Game.RestartAndInit().HintPoint);
    }

    [Fact]
    public void MapDebugButtonsHideThemselvesAndSaveTheirEffect()
    {
        Map((1, 3));
        // Both map debug buttons start inactive, so the test activates each one before clicking
        // it.
        Assert.False(Host.Find("DebugCanvas/AllStageButton").activeSelf);
        Host.Find("DebugCanvas/AllStageButton").SetActive(true);
        Assert.Null(Host.Click("DebugCanvas/AllStageButton"));
        Host.Wait(1.5f);
        foreach (var n in new[] { 1, 2, 10, 29, 30, 31 }) Assert.Equal(3, Saved("Stage" + n));
        Assert.False(Host.Find("DebugCanvas/ClearInfoButton").activeSelf);

        Host.Find("DebugCanvas/ClearInfoButton").SetActive(true);
        Assert.Null(Host.Click("DebugCanvas/ClearInfoButton"));
        Host.Wait(1.5f);
        Assert.Equal(GameManager.STAGE_NULL, Saved("Stage1"));
        Assert.Equal(0, GameManager.Instance.GetPlayStageCount());
    }
}
