/*
 * Checks the race rules for coins, level unlocking and flip counting, with RaceSteps playing,
 * jumping and finishing levels within one run.
 */
using UnityEngine;
using Xunit;

public class RaceRulesTests : GameTest
{
    static ProgressManager.LevelInfo Level1 { get { return Managers.Progress.Level(1); } }

    [Fact]
    public void Coins_NewMissionsOverTargetAndTimeRecord_OnlyOnce()
    {
        RaceSteps.Play("1_01");
        // Four stars on a level whose star mission asks for three pass the target and earn the
        // extra 50.
        Run("trigger Car Star1", "trigger Car Star2", "trigger Car Star3", "trigger Car Star4");
        RaceSteps.Jump(90, 180, 270, 0);
        RaceSteps.Finish();
        Assert.Equal(100 + 100 + 150 + 50 + 50, Managers.Progress.Coins); // three missions, stars over target, time record
        Assert.True(Level1.Mission1IsComplete && Level1.Mission2IsComplete && Level1.Mission3IsComplete);
        float record = Level1.TimeRecord;

        RaceSteps.Play("1_01");
        Run("trigger Car Star1", "trigger Car Star2", "trigger Car Star3", "trigger Car Star4");
        RaceSteps.Finish();
        Assert.Equal(450 + 50, Managers.Progress.Coins); // only the new time record
        // Missions done before are crossed out, and the time and flip labels stay hidden.
        Assert.True(Find("CrossOut1").GetComponent<TweenFillAmount>().enabled && Find("CrossOut3").GetComponent<TweenFillAmount>().enabled);
        Assert.False(Find("LabelSwitcher/time").activeSelf || Find("LabelSwitcher/flip").activeSelf);
        Assert.True(Level1.TimeRecord < record);
        record = Level1.TimeRecord;

        RaceSteps.Play("1_01");
        // The extra second makes this run slower, so neither coins nor record change.
        Run("wait 1");
        RaceSteps.Finish();
        Assert.Equal(500, Managers.Progress.Coins);
        Assert.Equal(record, Level1.TimeRecord);
    }

    [Fact]
    public void LostOrStarlessLevel_GivesNoStarsNoRewardsOpensNothing()
    {
        RaceSteps.Play("1_03");
        RaceSteps.Finish();
        Assert.Equal(150, Managers.Progress.Coins);

        RaceSteps.Play("1_01");
        // Two ground touches of the body at angle 250 fail the race, so the three stars earn
        // nothing and level 2 stays locked.
        Run("trigger Car Star1", "trigger Car Star2", "trigger Car Star3", "touch Car Ground 250", "untouch Car", "touch Car Ground 250", "wait 3");
        Assert.Equal("Level failed", Get<UILabel>("EndDialogPanel/_caption").text);
        Assert.Equal(150, Managers.Progress.Coins);
        Assert.False(Level1.Mission1IsComplete || Level1.Mission2IsComplete);
        Assert.False(Managers.Progress.Level(2).isOpened);

        RaceSteps.Play("1_06");
        // Crossing the finish of 1_06 alone fails too: no coins, no Next button, level 7 locked.
        Run("trigger Car Finish", "wait 5");
        Assert.Equal(150, Managers.Progress.Coins);
        Assert.False(Managers.Progress.Level(7).isOpened);
        Assert.False(Find("EndDialogPanel/Next").activeSelf);
        Assert.Equal("Level failed", Get<UILabel>("EndDialogPanel/_caption").text);
    }

    [Fact]
    public void Flips_FullTurnsOnlyFrontBackAndDouble()
    {
        RaceSteps.Play("1_05");
        // Falling angles 270, 180, 90, 0 make one front flip; rising 90 to 0 twice in one jump
        // make two back flips and one double back flip.
        RaceSteps.Jump(270, 180, 90, 0);
        Assert.Equal(1, Managers.Race.FrontFlipCount);
        Assert.Equal(0, Managers.Race.BackFlipCount);
        RaceSteps.Jump(90, 180, 270, 0, 90, 180, 270, 0);
        Assert.Equal(3, Managers.Race.FlipCount);
        Assert.Equal(2, Managers.Race.BackFlipCount);
        Assert.Equal(1, Managers.Race.DoubleFlipCount);
        Assert.Equal(1, Managers.Race.DoubleBackFlipCount);
        Assert.Equal(0, Managers.Race.DoubleFrontFlipCount);
        Assert.Equal("BACK FLIP [ffbb00]x2", Get<BonusMesseges>("BonusMesseges").flipLabel.text);
        // A turn that stops at 300 degrees, or one that turns back, adds no flip.
        RaceSteps.Jump(100, 200, 300);
        RaceSteps.Jump(200, 100, 0);
        Assert.Equal(3, Managers.Race.FlipCount);
        Assert.Equal(1, Managers.Race.FrontFlipCount);
    }
}
