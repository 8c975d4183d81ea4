// J16 and J17: the talk before Stage7 and the tutorial stage Stage8.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Shown requires the object to exist and be active in the hierarchy. Comment returns a tutorial
/// bubble's text while it is shown, and null otherwise. Status reads TouchLayer's stage status, and
/// WaitFor steps frames until its condition holds or the limit passes, then asserts the condition.
/// Stage7's talk is followed tap by tap and must be skipped on a reload. Stage8's tutorial is
/// followed through each comment and a locked goal, plus a coin comment made to show three times.
/// </summary>
public class TalkTutorialTests
{
    static bool Shown(string path) => Host.Find(path)?.activeInHierarchy == true;
    static string Comment(string name) => Shown("TutorialControl/" + name) ? Game.Text("TutorialControl/" + name + "/TutorialComment") : null;
    static TouchLayer.StageStatus Status() => Host.Find("TouchLayer").GetComponent<TouchLayer>().GetStatus();

    static void WaitFor(System.Func<bool> done, float seconds)
    {
        // The limit is seconds * 60 frames, for example 120 for 2 s. If done is still false after
        // that, the assert fails.
        for (int i = 0; i < seconds * 60 && !done(); i++) Host.Frame();
        Assert.True(done());
    }

    [Fact]
    public void TheTalkShowsTheTableBubblesTapByTapThenPlayStartsAndARetrySkipsIt()
    {
        Game.NewDataFolder();
        int from = Host.Lines.Count;
        Host.Start("Stage7");
        Host.Wait(0.6f);
        // At 0.6 s the stage is still in STAT_BEGIN. The backdrop and the first rabbit bubble are
        // shown in EN_FONT_SIZE, and Talk2 is not shown yet.
        Assert.Equal(TouchLayer.StageStatus.STAT_BEGIN, Status());
        Assert.True(Shown("TalkControl/Black"));
        Assert.Equal("Rabbit", Game.Text("TalkControl/Talk1/TalkRabbit(Clone)/Name"));
        var comment = Host.Find("TalkControl/Talk1/TalkRabbit(Clone)/TalkComment").GetComponent<Text>();
        Assert.Equal("Oh dear! I have lost the key to my door!", comment.text);
        Assert.Equal(GameManager.Instance.EN_FONT_SIZE, comment.fontSize);
        Assert.False(Shown("TalkControl/Talk2"));

        // After two quick taps, Talk2's text is set but Talk3 is not shown. A third tap after 0.2
        // s brings up Talk3.
        Host.Click("TalkControl/Button");
        Host.Click("TalkControl/Button");
        Assert.Equal("Don't worry, Mr. Rabbit.\nI will find it for you!", Game.Text("TalkControl/Talk2/TalkAlice(Clone)/TalkComment"));
        Assert.False(Shown("TalkControl/Talk3"));
        Host.Wait(0.2f);
        Host.Click("TalkControl/Button");
        Assert.Equal("Alice", Game.Text("TalkControl/Talk2/TalkAlice(Clone)/Name"));
        Assert.True(Shown("TalkControl/Talk3/TalkRabbit(Clone)"));
        Host.Wait(0.2f);
        Host.Click("TalkControl/Button");
        Host.Wait(0.4f);
        // After the last tap, play has not started at 0.4 s but has by 0.6 s. TalkControl is then
        // hidden and AfterTalkComment is shown.
        Assert.Equal(TouchLayer.StageStatus.STAT_BEGIN, Status());
        Host.Wait(0.2f);
        Assert.Equal(TouchLayer.StageStatus.STAT_PLAY, Status());
        Assert.False(Shown("TalkControl"));
        Assert.Equal("Take the keys, then run to the goal!", Game.Text("AfterTalkComment/TutorialComment"));
        Assert.True(Shown("AfterTalkComment"));

        Host.Wait(0.5f);
        Host.Down(-6, -1.7f);
        Host.Move(-6, -1.2f);
        Host.Up();
        Assert.NotNull(Host.Find("MyLine"));
        Host.Wait(0.6f);
        Host.Down(0, 0);
        Host.Up();
        Host.Wait(1.5f);
        // The tap on open ground reloads Stage7. On that load the status is STAT_PLAY, and neither
        // the backdrop, Talk1 nor AfterTalkComment is shown.
        Assert.Equal(2, Host.Lines.Skip(from).Count(l => l == "[scene] Stage7"));
        Assert.Equal(TouchLayer.StageStatus.STAT_PLAY, Status());
        Assert.False(Shown("TalkControl/Black"));
        Assert.False(Shown("TalkControl/Talk1"));
        Assert.False(Shown("AfterTalkComment"));
    }

    [Fact]
    public void TheTutorialCommentsEachStepAndAGoalWithoutTheKeysResets()
    {
        Game.NewDataFolder();
        Host.Start("Stage8");
        Host.Wait(1.6f);
        var cam = Host.Find("MainCamera");
        // At 1.6 s the camera's and the rabbit's animators have speed 0, and the camera sits at
        // (3, 0.5, -1000). The goal key's sprite is hidden.
        Assert.Equal(0, cam.GetComponent<Animator>().speed);
        Assert.Equal(new Vector3(3, 0.5f, -1000), cam.transform.position);
        Assert.Equal(0, Host.Find("Rabbit").GetComponent<Animator>().speed);
        Assert.Equal("Draw a line with your finger!", Comment("SwipeGuide"));
        Assert.False(Host.Find("PickupGoalKey").GetComponent<SpriteRenderer>().enabled);
        Host.Click("TalkControl/Button");
        Host.Wait(0.2f);
        Host.Click("TalkControl/Button");
        Host.Wait(0.9f);
        // TouchLayer's collider is off 0.9 s after the second tap and on at 1.1 s. By 1.6 s the
        // camera animator is off and the camera is at (0, 0, -1000).
        Assert.False(Host.Find("TouchLayer").GetComponent<BoxCollider2D>().enabled);
        Host.Wait(0.2f);
        Assert.True(Host.Find("TouchLayer").GetComponent<BoxCollider2D>().enabled);
        Host.Wait(0.5f);
        Assert.False(cam.GetComponent<Animator>().enabled);
        Assert.Equal(new Vector3(0, 0, -1000), cam.transform.position);

        Host.Down(-6, -2.3f);
        Host.Move(-7, -2.3f);
        Host.Up();
        Assert.Equal("Alice runs your line\nagain and again!", Comment("SwipeDone"));
        Assert.False(Shown("TouchGuide"));
        var line = Host.Find("MyLine").transform;
        float x = line.position.x;
        Host.Wait(0.9f);
        // The line's x does not change over 0.9 s after the leftward stroke.
        Assert.Equal(x, line.position.x);
        Assert.Null(Comment("SwipeGuide"));
        WaitFor(() => Comment("ForgetKey") != null, 1);
        // ForgetKey shows within a second and reveals the goal key. One second later the line is
        // gone and the heroine is back at (-6, -2, 0).
        Assert.Equal("The goal is locked!\nTake the keys first.", Comment("ForgetKey"));
        Assert.True(Host.Find("PickupGoalKey").GetComponent<SpriteRenderer>().enabled);
        Host.Wait(1);
        Assert.Null(Host.Find("MyLine"));
        Assert.Equal(new Vector3(-6, -2, 0), Host.Find("Alice").transform.position);

        Host.Down(-6, -2.3f);
        Host.Move(-5, -2.3f);
        Host.Move(-4, -2.3f);
        Host.Move(-2, -2.3f);
        Host.Up();
        Assert.Equal("A coin! Take them all\nfor three stars.", Comment("CoinGot"));
        WaitFor(() => Host.Find("PickupGoalKey") == null, 2);
        // KeysGot is still null when PickupGoalKey disappears, shows within the next second, and
        // by then PickupGoalKey2 is gone too.
        Assert.Null(Comment("KeysGot"));
        WaitFor(() => Comment("KeysGot") != null, 1);
        Assert.Null(Host.Find("PickupGoalKey2"));
        WaitFor(() => Comment("GoalIn") != null, 5);
        // GoalIn must show within 5 s, and NextTip within 2 s more, with the NextDialog present.
        Assert.Equal("Goal! Well done!", Comment("GoalIn"));
        WaitFor(() => Comment("NextTip") != null, 2);
        Assert.NotNull(Host.Find("NextDialogCanvas(Clone)"));
    }

    [Fact]
    public void ACoinCommentShownAgainStaysInView()
    {
        Game.NewDataFolder();
        Host.Start("Stage8");
        Host.Wait(1.6f);
        Host.Click("TalkControl/Button");
        Host.Wait(0.2f);
        Host.Click("TalkControl/Button");
        Host.Wait(1.6f);
        Host.Down(-6, -2.3f);
        Host.Move(-7, -2.3f);
        Host.Up();
        // Up to 3 s are allowed for the first line to be removed before the tutorial fields are
        // changed.
        WaitFor(() => Host.Find("MyLine") == null, 3);

        // Shown three times: two coins together, then one after the first key's comment.
        var tutorial = Host.Find("TutorialControl").GetComponent<Tutorial>();
        tutorial.m_getCoinCommentsShowCount = 3;
        tutorial.m_showKeyCommentsAfterCount = 1;
        var coin = Host.Find("Coin1");
        // Both copies are placed on the stroke's path. The one at x 1 is the one watched below.
        Object.Instantiate(coin, new Vector3(-2.5f, -2, 0), Quaternion.identity);
        var late = (GameObject)Object.Instantiate(coin, new Vector3(1, -2, 0), Quaternion.identity);
        var canvas = Host.Find("TutorialControl/CoinGot").GetComponent<CanvasGroup>();
        Host.Down(-6, -2.3f);
        Host.Move(-5, -2.3f);
        Host.Move(-4, -2.3f);
        Host.Move(-2, -2.3f);
        Host.Up();
        // On each frame until the goal key is gone, at most 120 of them, the coin comment must be
        // shown.
        for (int i = 0; i < 120 && Host.Find("PickupGoalKey") != null; i++)
        {
            Assert.NotNull(Comment("CoinGot"));
            Host.Frame();
        }
        // Unity's == null is true once the copy is destroyed. One frame later the comment must
        // still show at alpha 1.
        WaitFor(() => late == null, 2);
        Host.Frame();
        Assert.NotNull(Comment("CoinGot"));
        Assert.Equal(1f, canvas.alpha);
    }
}
