// J9 to J12: line markers (Stage2), hazards (Stage3), switch and hole (Stage4), stage dressing (Stage36).
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test draws a stroke from the heroine with Game.Draw and follows the MyLine object. Near
/// passes when both coordinates lie within the given tolerance, 0.25 by default. Stage2 covers the
/// warp, flip, reverse and speed markers. Stage3 covers enemies, a moving bishop, running off the
/// stage and a spike row. Stage4 covers a switch gate and the hole, and Stage36 covers moving
/// dressing under two LANG values.
/// </summary>
public class StageObjectsTests
{
    static Vector3 LinePos => Host.Find("MyLine").transform.position;

    static void Near(float x, float y, Vector3 p, float by = 0.25f) =>
        Assert.True(Math.Abs(p.x - x) < by && Math.Abs(p.y - y) < by, $"({x}, {y}) expected, at {p}");

    [Fact]
    public void MarkersWarpTurnMirrorAndSpeedTheLine()
    {
        Game.Draw("Stage2", -5, -2, -4, -2);
        var gateB = Host.Find("WarpB").GetComponent<BoxCollider2D>();
        // Frames are stepped until the line passes x -2.6, at most 60 of them. One frame later it
        // must be at (3, 2), past the warp.
        for (int i = 0; i < 60 && LinePos.x < -2.6f; i++) Host.Frame();
        Host.Frame();
        Near(3, 2, LinePos);
        // WarpB's collider is still off 0.8 s after the warp and is on again by 1.1 s.
        Assert.False(gateB.enabled);
        Host.Wait(0.8f);
        Assert.False(gateB.enabled);
        Host.Wait(0.3f);
        Assert.True(gateB.enabled);

        Game.Draw("Stage2", -7, -2, -8, -2);
        Host.Wait(0.3f);
        Assert.Null(Host.Find("FlipMark"));
        var p = LinePos;
        Host.Wait(0.2f);
        // Once FlipMark is used and removed, the line moves to x -9 and 1.2 units up within 0.2 s.
        Near(-9, p.y + 1.2f, LinePos, 0.15f);

        Game.Draw("Stage2", -5, -1);
        Host.Wait(0.5f);
        Assert.Null(Host.Find("ReverseY"));
        p = LinePos;
        Host.Wait(0.2f);
        // After ReverseY, the line moves 0.85 right and 0.85 down in 0.2 s.
        Near(p.x + 0.85f, p.y - 0.85f, LinePos, 0.15f);

        Game.Draw("Stage2", -6, -3);
        Host.Wait(0.4f);
        // The speed marker sets m_moveSpeed to 2, and the line then drops 6 units in 0.5 s.
        Assert.Equal(2, Host.Find("TouchLayer").GetComponent<TouchLayer>().m_moveSpeed);
        p = LinePos;
        Host.Wait(0.5f);
        Near(-6, p.y - 6, LinePos, 0.3f);
    }

    [Fact]
    public void EnemyChessPiecesAndStageoutOverEndTheRun()
    {
        // The enemy hit leaves the die effect and hides the heroine. By 1.7 s, the output holds a
        // second Stage3 load line.
        int from = Game.Draw("Stage3", -5, -1);
        Host.Wait(0.5f);
        Assert.NotNull(Host.Find("EffectDieLeft(Clone)"));
        Assert.False(Host.Find("Alice").activeSelf);
        Host.Wait(1.2f);
        Assert.Equal(2, Host.Lines.Skip(from).Count(l => l == "[scene] Stage3"));

        Host.Start("Stage3");
        Host.Wait(1.6f);
        // The Bishop moves from (6.24, 1.73) at 1.6 s to (8.31, 2.73) one second later, checked to
        // within 0.01.
        Near(6.24f, 1.73f, Host.Find("Bishop").transform.position, 0.01f);
        Host.Wait(1);
        Near(8.31f, 2.73f, Host.Find("Bishop").transform.position, 0.01f);

        from = Game.Draw("Stage3", -7, -2, -8, -2);
        Host.Wait(0.6f);
        // Leaving the stage past x -8 sets STAT_STAGEOUTOVER and shrinks the heroine below scale
        // 0.7. The reload comes between 0.6 s and 1.2 s.
        Assert.Equal(TouchLayer.StageStatus.STAT_STAGEOUTOVER, Host.Find("TouchLayer").GetComponent<TouchLayer>().GetStatus());
        Assert.True(Host.Find("Alice").transform.localScale.x < 0.7f);
        Assert.Equal(1, Host.Lines.Skip(from).Count(l => l == "[scene] Stage3"));
        Host.Wait(0.6f);
        Assert.Equal(2, Host.Lines.Skip(from).Count(l => l == "[scene] Stage3"));

        // A row of four spikes rises with no error.
        from = Host.Lines.Count;
        Host.Start("Stage3");
        // Detaching N5 leaves four spikes, and by 1.3 s N4's sprite is Spike_11.
        Host.Find("Spikes/N5").transform.SetParent(null);
        Host.Wait(1.3f);
        Assert.Equal("Spike_11", Host.Find("Spikes/N4/Spike").GetComponent<SpriteRenderer>().sprite.name);
        Assert.DoesNotContain(Host.Lines.Skip(from), l => l.StartsWith("[error]"));
    }

    [Fact]
    public void TheSwitchOpensThenClosesItsGateAndTheHoleIsOpen()
    {
        Game.Draw("Stage4", -4, -2, -2, -2, -4, -2, -6, -2);
        // The stroke out and back over the switch unlocks the hole at once. The gate hides by 0.5
        // s and is back by 0.8 s.
        Assert.False(Host.Find("RabbitHole/Lock").activeSelf);
        var gate = Host.Find("Gate");
        Assert.True(gate.activeSelf);
        Host.Wait(0.5f);
        Assert.False(gate.activeSelf);
        Host.Wait(0.3f);
        Assert.True(gate.activeSelf);
    }

    [Fact]
    public void DressingMovesAndFollowsTheLanguage()
    {
        // WithLang restarts GameManager under LANG, so Stage36 shows the Japanese sign and
        // board_ja. The title starts above 400 and settles at 200 after 1 s, and the cloud then
        // lies near x 2.
        Game.WithLang("ja_JP.UTF-8", () =>
        {
            Game.NewDataFolder();
            Host.Start("Stage36");
            Host.Frame();
            Assert.True(Host.Find("TitleCanvas/Title").transform.localPosition.y > 400);
            Assert.True(Host.Find("SignJa").activeSelf);
            Assert.False(Host.Find("SignOther").activeSelf);
            Assert.Equal("board_ja", Host.Find("Board").GetComponent<SpriteRenderer>().sprite.name);
            Host.Wait(1);
            Assert.Equal(200, Host.Find("TitleCanvas/Title").transform.localPosition.y, 2);
            Host.Wait(1);
            Assert.InRange(Host.Find("Cloud").transform.position.x, 1.98f, 2f);
            return 0;
        });
        Game.WithLang("en_US.UTF-8", () =>
        {
            Host.Start("Stage36");
            // Shaken by count, the leaf ends where it began.
            var leaf = Host.Find("Leaf");
            // moveByCount is set before the first Host.Frame. After 1 s the leaf is within 0.02 of
            // (-4, 3).
            leaf.GetComponent<Shake>().m_moveType = Shake.moveType.moveByCount;
            Host.Frame();
            Assert.False(Host.Find("SignJa").activeSelf);
            Assert.True(Host.Find("SignOther").activeSelf);
            Assert.Equal("board_en", Host.Find("Board").GetComponent<SpriteRenderer>().sprite.name);
            Host.Wait(1);
            Near(-4, 3, leaf.transform.position, 0.02f);
            return 0;
        });
    }
}
