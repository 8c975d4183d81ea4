// J1: stage results and hint data written to the data folder are read back on the next start.
using System;
using System.IO;
using Xunit;

/// <summary>
/// Each test starts from an empty data folder, writes stage results or hint data through
/// GameManager, and then calls Game.RestartAndInit. That call creates a new manager instance that
/// reads the files back, and the test checks what survived. The cases are plain read-back, a stage
/// file with its last byte cut off, and the clear calls.
/// </summary>
public class SaveDataTests
{
    [Fact]
    public void ResultsAndHintsAreReadBackAndResultsOnlyRise()
    {
        Game.NewDataFolder();
        var gm = GameManager.Instance;
        gm.Init();
        // Stage1 is saved with 2 stars and then with 1. The read-back expects 2, so the lower
        // result does not replace the higher one.
        gm.AddStageCoin("Stage1", 2, 3);
        gm.AddStageCoin("Stage1", 1, 3);
        gm.AddStageCoin("Stage2", GameManager.STAGE_READY, 3);
        var seen = new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc);
        gm.HintPoint = 7;
        gm.LastAdTime = seen;
        // WriteHintData is called after both HintPoint and LastAdTime are set, so both values are
        // in the file read back below.
        gm.WriteHintData();

        gm = Game.RestartAndInit();
        Assert.Equal(2, gm.GetStageStar("Stage1"));
        Assert.Equal(GameManager.STAGE_READY, gm.GetStageStar("Stage2"));
        Assert.Equal(GameManager.STAGE_NULL, gm.GetStageStar("Stage3"));
        Assert.Equal(7, gm.HintPoint);
        Assert.Equal(seen, gm.LastAdTime);
    }

    [Fact]
    public void ACutOffTailIsDroppedAndEarlierRecordsKept()
    {
        var dir = Game.NewDataFolder();
        var gm = GameManager.Instance;
        gm.Init();
        gm.AddStageCoin("Stage1", 3, 3);
        gm.AddStageCoin("Stage2", 1, 3);
        var file = Path.Combine(dir, "stages.dat");
        var bytes = File.ReadAllBytes(file);
        // The range bytes[..^1] drops the file's last byte. Stage1's record must still load, while
        // Stage2's cut record reads as STAGE_NULL.
        File.WriteAllBytes(file, bytes[..^1]);

        gm = Game.RestartAndInit();
        Assert.Equal(3, gm.GetStageStar("Stage1"));
        Assert.Equal(GameManager.STAGE_NULL, gm.GetStageStar("Stage2"));
    }

    [Fact]
    public void ClearingRemovesSavedData()
    {
        Game.NewDataFolder();
        var gm = GameManager.Instance;
        gm.Init();
        gm.AddStageCoin("Stage1", 3, 3);
        gm.AddStageCoin("Stage2", 3, 3);
        gm.HintPoint = 2;
        gm.WriteHintData();
        gm.ClearStageData("Stage1");
        gm.ClearHintData();

        gm = Game.RestartAndInit();
        Assert.Equal(GameManager.STAGE_NULL, gm.GetStageStar("Stage1"));
        Assert.Equal(3, gm.GetStageStar("Stage2"));
        // After ClearHintData, the next start reports 10 hint points instead of the 2 written
        // before the clear.
        Assert.Equal(10, gm.HintPoint);

        // ClearPlayData removes every stage result, so after the next start no played stage is
        // counted.
        gm.ClearPlayData();
        Game.RestartAndInit();
        Assert.Equal(0, GameManager.Instance.GetPlayStageCount());
    }
}
