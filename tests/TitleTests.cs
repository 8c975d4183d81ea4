// J2-J4: master tables by language, the title screen and the prologue, played from TitleScene.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives scenes through Host and checks its log lines, counting only lines written after
/// a saved log position so output from earlier tests is ignored.
/// </summary>
public class TitleTests
{
    // A new player's first start of the program, at the title.
    internal static int StartTitle()
    {
        // A fresh data folder and cleared Play Games flags make the title act as a first run with
        // no saved results and no sign-in.
        Game.NewDataFolder();
        GooglePlayManager.Instance.IsInit = GooglePlayManager.Instance.IsGPSLogin = false;
        // The log count is taken before the scene starts, so the returned index skips all earlier
        // output.
        int from = Host.Lines.Count;
        Host.Start("TitleScene");
        Host.Wait(0.5f);
        return from;
    }

    [Fact]
    public void TablesFollowTheSystemLanguage()
    {
        Assert.Equal("そこへ懐中時計をもった\n白うさぎが走ってきた！", Game.WithLang("ja_JP.UTF-8", () => GameManager.Instance.GetTutorialText(2)));
        Assert.Equal("这时，一只拿着怀表的\n白兔跑了过去！", Game.WithLang("zh_CN.UTF-8", () => GameManager.Instance.GetTutorialText(2)));
        // The instance is captured inside the English language scope, so the lookups below read
        // the tables loaded for English.
        var en = Game.WithLang("en_US.UTF-8", () => GameManager.Instance);
        Assert.Equal("Would you rate this game?\nIt helps us a lot.", en.GetDialogText(2));
        Assert.Equal("Stage1", en.GetStageNameByIndex(1));
        Assert.Equal(9, en.GetNeededStarsByArea(2));

        // Tables saved with CRLF line ends, a blank line and a line break at the end read the same.
        var stages = Resources.Load<TextAsset>("Master/stages");
        var gates = Resources.Load<TextAsset>("Master/areaGates");
        // The asset's text property is set through reflection so the tables can be swapped in
        // place; the finally block restores both texts and restarts, so later tests see the
        // unchanged tables.
        var text = typeof(TextAsset).GetProperty("text");
        string stagesText = stages.text, gatesText = gates.text;
        try
        {
            text.SetValue(stages, stagesText.Replace("\n", "\r\n") + "\r\n");
            // A blank line is inserted after the row that reads 1, tab, 8.
            text.SetValue(gates, gatesText.Replace("1\t8\n", "1\t8\n\n"));
            // Restarting makes the tables load again from the altered text.
            Game.Restart();
            Assert.Equal("Stage1", GameManager.Instance.GetStageNameByIndex(1));
            Assert.Equal(60, GameManager.Instance.GetStageIndexByName("Stage60"));
            Assert.Equal(9, GameManager.Instance.GetNeededStarsByArea(2));
        }
        finally { text.SetValue(stages, stagesText); text.SetValue(gates, gatesText); Game.Restart(); }
    }

    [Fact]
    public void StartSignsInAndGoesToPrologueOnceOrToTheMap()
    {
        int from = StartTitle();
        Assert.False(Host.Find("PlayButtonCanvas").activeSelf);
        // Click returns null when it succeeds; a second click must not start a second sign-in or
        // load the prologue twice, which the two counts below check.
        Assert.Null(Host.Click("TitleCanvas/StartButton"));
        Assert.Null(Host.Click("TitleCanvas/StartButton"));
        Host.Wait(1.5f);
        Assert.Equal(1, Host.Lines.Skip(from).Count(l => l == "[playgames] signed in"));
        Assert.Equal(1, Host.Lines.Skip(from).Count(l => l == "[scene] Prologue"));

        // Back at the title with a result saved, signed in: the sign-out button shows, and hides
        // on sign-out; start goes to the map.
        GameManager.Instance.AddStageCoin("Stage1", 3, 3);
        Game.Restart();
        from = Host.Lines.Count;
        Host.Start("TitleScene");
        // A single frame lets the title set up its buttons before the sign-out click.
        Host.Frame();
        Assert.Null(Host.Click("PlayButtonCanvas/SignOutButton"));
        Assert.False(Host.Find("PlayButtonCanvas").activeSelf);
        Assert.Contains("[playgames] signed out", Host.Lines.Skip(from));
        Host.Click("TitleCanvas/StartButton");
        Host.Wait(1.5f);
        Assert.True(Game.Loaded(from, "StageSelectScene"));
    }

    [Fact]
    public void EscapeOpensAndClosesTheExitDialogAndExitQuits()
    {
        Game.WithLang("ja_JP.UTF-8", () =>
        {
            int from = StartTitle();
            // The first Escape opens the dialog and the second closes it, with sound se24 logged;
            // the third reopens it for the exit click.
            Host.Key("Escape");
            Assert.Equal("ゲームを終了しますか？", Host.Find("ExitDialogCanvasJa(Clone)/ExitDialog/Text").GetComponent<Text>().text);
            Host.Key("Escape");
            Assert.Null(Host.Find("ExitDialogCanvasJa(Clone)"));
            Assert.Contains("[audio] se24", Host.Lines.Skip(from));
            Host.Key("Escape");
            Assert.Null(Host.Click("ExitDialogCanvasJa(Clone)/ExitDialog/ExitButton"));
            Assert.Contains("[app] quit", Host.Lines.Skip(from));
            // The returned value only satisfies the function that WithLang expects.
            return 0;
        });
    }

    [Fact]
    public void PrologueShowsTableTextsAndFastForwardsWhileHeld()
    {
        Game.WithLang("ja_JP.UTF-8", () =>
        {
            int from = StartTitle();
            Host.Click("TitleCanvas/StartButton");
            Host.Wait(1.5f);
            var text = Host.Find("TalkCanvas/Talk2/Text").GetComponent<Text>();
            Assert.Equal("そこへ懐中時計をもった\n白うさぎが走ってきた！", text.text);
            Assert.Equal(FontStyle.Bold, text.fontStyle);
            Assert.Equal(25, text.fontSize);

            // Pressing speeds the prologue up fivefold, and releasing brings it back to normal
            // speed.
            Host.Down(0, 0);
            Assert.Equal(5f, Time.timeScale);
            Host.Up();
            Assert.Equal(1f, Time.timeScale);
            Host.Down(0, 0);
            // After 2.5 s still pressed the scale is expected back at 1, and one more second after
            // release Stage1 should have loaded.
            Host.Wait(2.5f);
            Assert.Equal(1f, Time.timeScale);
            Host.Up();
            Host.Wait(1f);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Game.Loaded(from, "Stage1"));
            return 0;
        });
    }
}
