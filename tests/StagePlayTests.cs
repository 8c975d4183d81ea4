// J7 and J8: drawing from the heroine in Stage1, the run, walls, pickups, goal and clear.
using System.Linq;
using UnityEngine;
using Xunit;

public class StagePlayTests
{
    static void Play(string scene)
    {
        Game.NewDataFolder();
        Host.Start(scene);
        Host.Wait(1);
    }

    static void DrawRight()
    {
        Host.Down(-6, -1.7f);
        Host.Move(-5, -2);
        Host.Move(-4, -2);
        Host.Move(-2, -2);
        Host.Up();
    }

    [Fact]
    public void ALineFromTheHeroineRunsInALoopAndOthersAreDropped()
    {
        int from = Host.Lines.Count;
        Play("Stage1");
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
        Assert.Equal(13, line.GetComponent<MyLine>().GetCount());
        Assert.Equal("43", Host.Find("DrawGauge(Clone)/INK/Text").GetComponent<UnityEngine.UI.Text>().text);
        Host.Wait(0.5f);
        Assert.True(line.transform.position.y > 0.5f, "the 1 unit line repeats: " + line.transform.position);
        Assert.InRange(Host.Find("Alice").transform.position.y, 0f, 2f);

        Host.Down(0, 0);
        Host.Up();
        Host.Wait(1.5f);
        Assert.Equal(2, Host.Lines.Skip(from).Count(l => l == "[scene] Stage1"));
    }

    [Fact]
    public void ARunTakingCoinsAndKeyToTheGoalClearsAndSaves()
    {
        Play("Stage1");
        DrawRight();
        Host.Wait(1.2f);
        Assert.Null(Host.Find("Coin1"));
        Assert.Null(Host.Find("Key1"));
        Assert.False(Host.Find("Goal").transform.Find("Lock").gameObject.activeSelf);
        Host.Wait(4);
        Assert.Equal("2", Host.Find("NextDialogCanvas(Clone)/NextDialog/CoinNumber").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(Host.Find("NextDialogCanvas(Clone)/NextDialog/Star3").activeSelf);

        Game.Restart();
        GameManager.Instance.Init();
        Assert.Equal(3, GameManager.Instance.GetStageStar("Stage1"));
        Assert.Equal(GameManager.STAGE_READY, GameManager.Instance.GetStageStar("Stage2"));
    }

    [Fact]
    public void AWallMirrorsXOrYByTheSideHit()
    {
        Play("Stage1");
        var ceiling = new GameObject("Ceiling") { tag = "Wall" };
        ceiling.transform.position = new Vector3(-6, 1, 0);
        ceiling.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
        Host.Down(-6, -1.7f);
        Host.Move(-6, -1.2f);
        Host.Up();
        var line = Host.Find("MyLine").transform;
        Host.Wait(1);
        float y = line.position.y;
        Host.Wait(0.2f);
        Assert.True(line.position.y < y, "after the ceiling the line runs down");

        Play("Stage1");
        DrawRight();
        Host.Wait(1.6f);
        float x = Host.Find("MyLine").transform.position.x;
        Host.Wait(0.2f);
        Assert.True(Host.Find("MyLine").transform.position.x < x, "after the side wall the line runs left");
    }
}
