using System.Linq;
using UnityEngine;
using Xunit;

/// The steps of a race as a player takes them, with the example's commands.
static class RaceSteps
{
    public static void Run(params string[] lines)
    {
        foreach (string line in lines) Commands.Run(line);
    }

    /// The game's way into a level (GameManager.LoadLevel through the Preloader), the todo list's Play, the
    /// countdown, the car on the ground.
    public static void Play(string level)
    {
        // LoadLevel is sent to the Managers object, so the menu is loaded first when that object
        // is missing.
        if (GameObject.Find("Managers") == null) Run("load Menu");
        Run("send Managers LoadLevel " + level, "wait 1");
        if (level == "1_01") Run("send HelpPanel HideHelp");
        // 3.2 s covers the countdown, still running at 2 s in J13; the wheel touch puts the car on
        // the ground so jumps start from there.
        Run("send TodoListPanel CloseAndPlay", "wait 3.2", "touch Car/WheelB Ground");
    }

    /// One jump: off the ground, the car turned to each angle in turn, then the landing.
    public static void Jump(params int[] angles)
    {
        Run("untouch Car/WheelB");
        // Each angle is its own move to x 20, y 5, so the flip logic sees every step of the turn
        // in order.
        foreach (int a in angles) Run("move Car 20 5 " + a);
        // Landing closes the jump; 0.1 s lets flips and bonuses be counted.
        Run("touch Car/WheelB Ground", "wait 0.1");
    }

    public static void Finish()
    {
        // The car is moved to x 100 before the finish trigger, and 5 s lets the end dialog run.
        Run("move Car 100 1 0", "trigger Car Finish", "wait 5");
    }

    public static bool Playing(string clip)
    {
        // Searches every object of the host, skipping sources with no clip.
        return Host.Objects.SelectMany(g => g.GetComponents<AudioSource>()).Any(a => a.clip != null && a.clip.name == clip && a.isPlaying);
    }
}

public class RaceTests : GameTest
{
    static string Text(string path) { return Commands.Find(path).GetComponent<UILabel>().text; }

    [Fact]
    public void J13_LevelStart_HelpThenTodoListThenCountdownStartsRace()
    {
        StartServer();
        Run("load Menu", "send MenuCallbacks Play Levels", "wait 1", "send LevelsGalleryManager ShowLevels 1", "send LevelsGalleryManager Play 1", "wait 1");
        Assert.True(Find("HelpPanel").activeSelf);
        Assert.False(Find("TodoListPanel").activeSelf);
        Run("send HelpPanel HideHelp");
        var todo = Get<TodoListView>("TodoListPanel");
        Assert.True(todo.gameObject.activeSelf);
        Assert.Equal("Finish in [D26E22]1:00[-] min", todo.line1.text);
        Assert.Equal("Collect [D26E22]3[-] stars", todo.line2.text);
        Assert.Equal("Do [D26E22]1[-] flips", todo.line3.text);
        // The rotate at 2 s falls inside the countdown, so no torque reaches the car; the one at
        // 3.2 s pushes the body's torque z above zero.
        Run("send TodoListPanel CloseAndPlay", "wait 2", "send ControllButtons OnRotate ControllButtons/Left");
        Assert.False(Managers.Race.LevelStarted);
        Assert.Equal(Vector3.zero, Get<Rigidbody>("Car").appliedTorque);
        Run("wait 1.2", "send ControllButtons OnRotate ControllButtons/Left");
        Assert.True(Managers.Race.LevelStarted && Managers.Race.Timer);
        Assert.True(RaceSteps.Playing("engineStart00"));
        Assert.True(Get<Rigidbody>("Car").appliedTorque.z > 0);
        // The server started at the top must have received level_started.
        Assert.Contains("level_started", Events());
    }

    [Fact]
    public void J14_Hud_MissionLabelsTimerBarsAndPlace()
    {
        RaceSteps.Play("1_02");
        Assert.Equal(new Vector3(55, -20, 0), Find("LabelSwitcher/time").transform.localPosition);
        Assert.Equal(new Vector3(55, -55, 0), Find("LabelSwitcher/firstPlace").transform.localPosition);
        Assert.Equal(new Vector3(55, -88, 0), Find("LabelSwitcher/leadTime").transform.localPosition);
        Assert.False(Find("LabelSwitcher/stars").activeSelf);
        // Level 1_02 lists time, place and lead-time missions in that order, and no stars.
        Assert.Equal("/5.0 sec", Text("leadTime/_targetValLabel"));
        Run("wait 2");
        Assert.Equal("1:27", Text("time/_currentValLabel"));
        Assert.Equal("4th", Text("firstPlace/_currentValLabel"));
        Run("move Car 50 1 0");
        // At x 50 the player goes from 4th to 1st and the track bar reads 0.5 to two decimals.
        Assert.Equal("1st", Text("firstPlace/_currentValLabel"));
        Assert.Equal(0.5f, Get<TrackProgressBar>("TrackProgressBar")._trackSlider.sliderValue, 2);
        var car = Get<CarController>("Car");
        var bars = Get<PowerBars>("PowerBars");
        Assert.Equal(1f, bars.HealthSlider.sliderValue);
        Assert.True(car.ModuleTurbo.Value > 0);
        // The turbo bar is the value over 100, so a turbo of 60 reads 0.6.
        Assert.Equal(car.ModuleTurbo.Value / 100f, bars.TurboSlider.sliderValue, 3);
    }

    [Fact]
    public void J15_CarControl_KeysReachTheCarOnlyAfterStart()
    {
        Run("load Menu", "send Managers LoadLevel 1_03", "wait 1", "send TodoListPanel CloseAndPlay", "hold UpArrow", "hold LeftArrow", "wait 1");
        var wheel = Get<Rigidbody>("Car/WheelB");
        var body = Get<Rigidbody>("Car");
        Assert.Equal(Vector3.zero, wheel.appliedTorque);
        Assert.Equal(Vector3.zero, body.appliedTorque);
        Run("wait 2.5");
        // Up arrow drives the wheel with torque z below zero, left arrow tilts the body with
        // torque z above zero.
        Assert.True(wheel.appliedTorque.z < 0);
        Assert.True(body.appliedTorque.z > 0);
        var turbo = Get<CarTurboController>("Car");
        float before = turbo.Value;
        // Holding Space spends turbo, pushes the body along x and plays the turbo clip, which
        // stops within 0.1 s of release.
        Run("hold Space", "wait 0.2");
        Assert.True(turbo.Value < before);
        Assert.True(body.appliedForce.x > 0);
        Assert.True(RaceSteps.Playing("turbo"));
        Run("release Space", "wait 0.1");
        Assert.False(RaceSteps.Playing("turbo"));
    }

    [Fact]
    public void J16_Tricks_DoubleFrontFlipInOneJump()
    {
        RaceSteps.Play("1_01");
        var turbo = Get<CarTurboController>("Car");
        var bonus = Get<BonusMesseges>("BonusMesseges");
        var gauge = Get<UIFilledSprite>("CheckFlip/Field");
        Run("untouch Car/WheelB", "wait 1");
        Assert.True(bonus.AirTime.activeSelf);
        float before = turbo.Value;
        // 270 to 0 is one full front turn and 270, 180 half of another, so the gauge is half full
        // and not inverted.
        Run("move Car 20 5 270", "move Car 20 5 180", "move Car 20 5 90", "move Car 20 5 0", "move Car 20 5 270", "move Car 20 5 180");
        Assert.Equal(0.5f, gauge.fillAmount, 2);
        Assert.False(gauge.invert);
        Assert.Equal("-1", Text("CheckFlip/Label"));
        // Jump(90, 0) completes the second turn and lands: two front flips in one jump make one
        // double front flip, complete the achievement and show +60%.
        RaceSteps.Jump(90, 0);
        Assert.False(bonus.AirTime.activeSelf);
        Assert.Equal(0f, gauge.fillAmount);
        Assert.True(Find("PowerBars/TurboIcon").transform.localScale.x > 1f);
        Assert.Equal(2, Managers.Race.FlipCount);
        Assert.Equal(2, Managers.Race.FrontFlipCount);
        Assert.Equal(0, Managers.Race.BackFlipCount);
        Assert.Equal(1, Managers.Race.DoubleFrontFlipCount);
        Assert.True(Managers.Achievements.DoubleFlip.isComplete);
        Assert.True(Managers.Race.AirTimeCount >= 1.2f);
        Assert.Equal("2", Text("flip/_currentValLabel"));
        Assert.Equal("FRONT FLIP [ffbb00]x2", bonus.flipLabel.text);
        Assert.Equal("+60%", bonus.plus30Label.text);
        Assert.True(bonus.flipLabel.enabled);
        // The range allows up to 3 above the 60-point bonus.
        Assert.InRange(turbo.Value - before, 60f, 63f);
    }

    [Fact]
    public void J17_Stars_CollectedOnce()
    {
        RaceSteps.Play("1_01");
        // Triggering Star1 twice counts once: two stars, not three.
        Run("trigger Car Star1", "trigger Car Star1", "trigger Car Star2");
        Assert.Equal(2, Managers.Race.StarsCount);
        Assert.False(Find("Star1").activeSelf);
        Assert.Equal("2", Text("stars/_currentValLabel"));
        Assert.Equal("/3", Text("stars/_targetValLabel"));
    }

    [Fact]
    public void J18_Damage_BodyHitsHurtWheelHitsDoNotZeroLoses()
    {
        RaceSteps.Play("1_01");
        var health = Get<CarHealthController>("Car");
        Collider wheel = Get<Collider>("Car/WheelB"), ground = Get<Collider>("Ground");
        // a hit on the wheel's collider reported to the body, as the physics engine does for a compound body
        Find("Car").SendMessage("OnCollisionEnter", new Collision(ground, new Vector3(0, 100, 0), new[] { new ContactPoint(wheel, ground, Vector3.zero, Vector3.up) }));
        // Even at 100 upward relative speed, a contact whose own collider is the wheel leaves
        // health at 100.
        Assert.Equal(100f, health.Value);
        // The body touching ground at angle 90 costs 45 health, 100 to 55, and shows the
        // glass-crash skin.
        Run("touch Car Ground 90");
        Assert.Equal(55f, health.Value);
        Assert.Equal(0.55f, Get<PowerBars>("PowerBars").HealthSlider.sliderValue, 2);
        Assert.Equal(DamageSkinType.GlassCrash, Get<CarSkinController>("Car").damageSkin);
        // At 120 degrees health drops to 0, yet the race runs on until the next ground touch and 3
        // s, then fails with no Next, mission, gold star or coins.
        Run("touch Car Ground 120", "untouch Car");
        Assert.Equal(0f, health.Value);
        Assert.True(Managers.Race.LevelStarted);
        Run("touch Car Ground 30", "wait 3");
        Assert.False(Managers.Race.LevelStarted);
        Assert.Equal("Level failed", Text("EndDialogPanel/_caption"));
        Assert.False(Find("EndDialogPanel/Next").activeSelf);
        Assert.False(Managers.Progress.Level(1).Mission1IsComplete);
        Assert.False(Get<DialogStars>("Stars").star1.isGold);
        Assert.Equal(0, Managers.Progress.Coins);
    }

    [Fact]
    public void J19_Win_MissionsStarsCoinsRecordNextLevelSaved()
    {
        RaceSteps.Play("1_01");
        Run("trigger Car Star1", "trigger Car Star2", "trigger Car Star3");
        RaceSteps.Jump(90, 180, 270, 0);
        Get<EndDialogView>("EndDialogPanel").speed = 30; // under one coin a frame: the counter still runs
        RaceSteps.Finish();
        Assert.NotEqual("0", Text("EndDialogPanel/_localScoreLabel"));
        var stars = Get<DialogStars>("Stars");
        Assert.True(stars.star1.isGold && stars.star2.isGold && stars.star3.isGold);
        Assert.Equal("Incredible!", Text("EndDialogPanel/_caption"));
        // 400 is 100 + 100 + 150 for three missions plus 50 for the time record; three stars only
        // meet the target, unlike the four that earn 50 more in RaceRulesTests.
        Assert.Equal(400, Managers.Progress.Coins);
        float record = Managers.Progress.Level(1).TimeRecord;
        Assert.InRange(record, 0.1f, 5f);
        // The restart reads coins, mission 3, the opened level 2 and the exact record back from
        // disk.
        Start();
        Run("load Menu");
        Assert.Equal(400, Managers.Progress.Coins);
        Assert.True(Managers.Progress.Level(1).Mission3IsComplete);
        Assert.True(Managers.Progress.Level(2).isOpened);
        Assert.Equal(record, Managers.Progress.Level(1).TimeRecord);
    }

    [Fact]
    public void J20_Ghost_BestRunReplayedWithSameCarAndSkin()
    {
        Run("load Menu");
        var car = Managers.Progress.Car();
        // Sticker 2, wheels 3 and color 4 must come back on the ghost as decal_2, wheel_3 and
        // color_4.
        car.Sticker = 2; car.Wheels = 3; car.Color_ = 4;
        RaceSteps.Play("1_01");
        Run("move Car 30 1 0", "move Car 60 1 0");
        RaceSteps.Finish();
        Assert.True(PlayerPrefs.HasKey("1_01_GhostRecord"));
        RaceSteps.Play("1_01");
        // After 0.5 s the ghost has replayed past x 30, where the saved run went early, and its
        // shadow bar reads at least 0.3.
        Run("wait 0.5");
        GameObject ghost = GameObject.FindGameObjectWithTag("CarShadow");
        var skin = ghost.GetComponent<CarSkiner>();
        Assert.Equal("decal_2", skin.decal.spriteName);
        Assert.Equal("wheel_3", skin.wheels[0].spriteName);
        Assert.Equal("color_4", skin.body.spriteName);
        Assert.True(ghost.transform.position.x >= 30);
        var bar = Get<TrackProgressBar>("TrackProgressBar");
        Assert.True(bar._progBarShadow.sliderValue >= 0.3f);
        Assert.Equal("ProgresCARS_PC0001", Find("_progBarShadow/Thumb").GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void J21_AiCars_ConfigDriveKeepNearAndPlace()
    {
        // The AI car is read before the race: 120 health, speed 32, no wheel torque yet.
        Run("load Menu", "send Managers LoadLevel 1_02", "wait 1");
        var ai = Get<AIController>("AI_2_car_2");
        Assert.Equal(120f, ai.ModuleHealth.MaxValue);
        Assert.Equal(32, ai.NormSpeed);
        Assert.Equal(32f, ai.ModuleEngine.MaxSpeed);
        Assert.Equal(Vector3.zero, Get<Rigidbody>("AI_2_car_2/WheelB").appliedTorque);
        Run("send TodoListPanel CloseAndPlay", "wait 3.2");
        Assert.True(Get<Rigidbody>("AI_2_car_2/WheelB").appliedTorque.z < 0);
        Run("move Car 7 1 0");
        Assert.Equal("2nd", Text("firstPlace/_currentValLabel"));
        // Once the player leads at x 50, the AI's max speed goes from 32 to 42, and one second
        // ahead counts about one second of lead time, completing mission 2 of level 2.
        Run("move Car 50 1 0", "wait 1");
        Assert.Equal(42f, ai.ModuleEngine.MaxSpeed);
        Assert.Equal("1st", Text("firstPlace/_currentValLabel"));
        Assert.InRange(Managers.Race.LeadTimeCount, 0.9f, 1.2f);
        RaceSteps.Finish();
        Assert.True(Managers.Progress.Level(2).Mission2IsComplete);
    }

    [Fact]
    public void J22_PauseRestartNextAndEscapeAfterEnd()
    {
        RaceSteps.Play("1_01");
        Run("key Escape");
        Assert.True(Managers.Game.IsPause && Find("PausePanel").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Run("key Escape");
        Assert.False(Managers.Game.IsPause || Find("PausePanel").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // After one restart the persistent achievement counter reads 1 and the help panel is back.
        Run("send MenuCallbacks Restart", "wait 1");
        Assert.Equal(1, Managers.Achievements.Persistent.current);
        Assert.True(Find("HelpPanel").activeSelf);
        Assert.False(Managers.Race.LevelStarted);
        Run("send HelpPanel HideHelp", "send TodoListPanel CloseAndPlay", "wait 3.2");
        RaceSteps.Finish();
        // Next after 1_01 loads 1_02 and logs the ad line; Escape after a finished race goes to
        // Levels.
        Run("send MenuCallbacks PlayDialog Next", "wait 1");
        Assert.Equal("1_02", Application.loadedLevelName);
        Assert.Contains(Log, l => l.Contains("Admob is activate"));
        Run("send TodoListPanel CloseAndPlay", "wait 3.2");
        RaceSteps.Finish();
        Run("key Escape", "wait 1");
        Assert.Equal("Levels", Application.loadedLevelName);
        RaceSteps.Play("1_12");
        RaceSteps.Finish();
        // Next after 1_12 leads to the Levels scene instead of another level.
        Run("send MenuCallbacks PlayDialog Next", "wait 1");
        Assert.Equal("Levels", Application.loadedLevelName);
    }

    [Fact]
    public void J28_GadgetEffects_MultiplierAndDoubleTurbo()
    {
        Run("load Menu");
        Managers.Progress.Car().Multiplier = true;
        Managers.Progress.Car().DoubleTurbo = true;
        RaceSteps.Play("1_01");
        var bars = Get<PowerBars>("PowerBars");
        Assert.True(bars.Turbo_x2Label.enabled);
        // Each jump holds two full front turns; two such jumps with DoubleTurbo push turbo past
        // 120.
        RaceSteps.Jump(270, 180, 90, 0, 270, 180, 90, 0);
        RaceSteps.Jump(270, 180, 90, 0, 270, 180, 90, 0);
        var turbo = Get<CarTurboController>("Car");
        Assert.True(turbo.Value > 120);
        // The bonus bar shows the part above 100 over 100: a turbo of 150 reads 0.5.
        Assert.Equal((turbo.Value - 100) / 100, bars.TurboBonusSlider.sliderValue, 2);
        RaceSteps.Finish();
        // With Multiplier the coins come to twice 350, 700, and the 2x label shows.
        Assert.Equal(2 * (100 + 150 + 50 + 50), Managers.Progress.Coins);
        Assert.True(Find("BonusLabels/_2xLabel").activeSelf);
    }
}
