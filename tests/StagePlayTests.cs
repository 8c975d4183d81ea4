// J7 and J8: drawing from the heroine in Stage1, the run, walls, pickups, goal and clear.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests play Stage1 and Stage6 through Game.Play and Game.Draw, and read MyLine, the ink
/// gauge, the clear dialog and the saved results. DrawRight's stroke to x -2 takes Coin1 and Key1
/// on its way.
/// </summary>
public class StagePlayTests
{
    static void DrawRight() => Game.Draw("Stage1", -5, -2, -4, -2, -2, -2);

    [Fact]
    public void ALineFromTheHeroineRunsInALoopAndOthersAreDropped()
    {
        int from = Game.Play("Stage1");
        // A touch at (4, 3), away from the heroine, makes no line. A tap on her with no move makes
        // none either.
        Host.Down(4, 3);
        Assert.Null(Host.Find("MyLine"));
        Host.Up();
        Host.Down(-6, -1.7f);
        Host.Up();
        Host.Wait(0.6f);
        Assert.Null(Host.Find("MyLine"));

        Host.Down(-6, -1.7f);
        Host.Move(-6, -1.2f);
        Host.Move(-6, -0.7f);
        Host.Up();
        var line = Host.Find("MyLine");
        // Two 0.5-unit moves give 13 line points and leave 43 ink. The 1-unit line then repeats
        // upward past y 0.5.
        Assert.Equal(13, line.GetComponent<MyLine>().GetCount());
        Assert.Equal("43", Host.Find("DrawGauge(Clone)/INK/Text").GetComponent<UnityEngine.UI.Text>().text);
        Host.Wait(0.5f);
        Assert.True(line.transform.position.y > 0.5f, "the 1 unit line repeats: " + line.transform.position);
        Assert.InRange(Host.Find("Alice").transform.position.y, 0f, 2f);

        // A tap at (0, 0) while the line runs leads to a second Stage1 load line.
        Host.Down(0, 0);
        Host.Up();
        Host.Wait(1.5f);
        Assert.Equal(2, Host.Lines.Skip(from).Count(l => l == "[scene] Stage1"));
    }

    [Fact]
    public void ARunTakingCoinsAndKeyToTheGoalClearsAndSaves()
    {
        DrawRight();
        Host.Wait(1.2f);
        Assert.Null(Host.Find("Coin1"));
        Assert.Null(Host.Find("Key1"));
        Assert.False(Host.Find("Goal").transform.Find("Lock").gameObject.activeSelf);
        Host.Wait(4);
        // Two coins and Star3 appear in the dialog. The save holds 3 stars for Stage1 and
        // STAGE_READY for Stage2.
        Assert.Equal("2", Host.Find("NextDialogCanvas(Clone)/NextDialog/CoinNumber").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(Host.Find("NextDialogCanvas(Clone)/NextDialog/Star3").activeSelf);

        var gm = Game.RestartAndInit();
        Assert.Equal(3, gm.GetStageStar("Stage1"));
        Assert.Equal(GameManager.STAGE_READY, gm.GetStageStar("Stage2"));
    }

    [Fact]
    public void AWallMirrorsXOrYByTheSideHit()
    {
        // Stage6's ceiling spans x -2 to 8 at y 4.5; the line runs up and right into it.
        Game.Draw("Stage6", -5.5f, -1.2f, -5, -0.7f);
        var line = Host.Find("MyLine").transform;
        // At most 300 frames run until y reaches 4, then 0.4 s more. A falling y afterwards shows
        // the ceiling mirrored Y.
        for (int i = 0; i < 300 && line.position.y < 4; i++) Host.Frame();
        Host.Wait(0.4f);
        float y = line.position.y;
        Host.Wait(0.2f);
        Assert.True(line.position.y < y, "after the ceiling the line runs down: " + line.position);

        DrawRight();
        // By 1.6 s, Stage1's side wall has turned the line, so x falls over the next 0.2 s.
        Host.Wait(1.6f);
        float x = Host.Find("MyLine").transform.position.x;
        Host.Wait(0.2f);
        Assert.True(Host.Find("MyLine").transform.position.x < x, "after the side wall the line runs left");
    }

    [Fact]
    public void ADrawnLineStopsAtTheFirstWallAndStartsOnce()
    {
        // A wall between the heroine and Coin1: the stroke to the coin ends at the wall.
        Game.Play("Stage1");
        Host.Find("Wall1").transform.position = new Vector3(-4.5f, -2, 0);
        Host.Down(-6, -1.7f);
        Host.Move(-3, -1.7f);
        // With Wall1 moved to x -4.5, the move to x -3 stops the line at 11 points.
        Assert.Equal(11, Host.Find("MyLine").GetComponent<MyLine>().GetCount());

        // The line reaches its limit on the stroke that meets the wall: one start, one sound.
        Game.Play("Stage1");
        Host.Find("Wall1").transform.position = new Vector3(3.5f, 1.5f, 0);
        Host.Down(-6, -1.7f);
        foreach (var x in new[] { -6f, -3, 0 }) Host.Move(x, 1.8f);
        int from = Host.Lines.Count;
        Host.Move(3.5f, 1.8f);
        // Wall1 at (3.5, 1.5) is met by this last move, and se05 must be logged exactly once for
        // it.
        Assert.Single(Host.Lines.Skip(from), l => l == "[audio] se05");
    }
}
