/*
 * Checks the packs and levels screens, the preloader, the gallery tabs and level records, driving
 * scenes through typed commands and the progress manager. Progress is saved with
 * SaveLevelsProgress, then Start begins a fresh run over the same data folder, so every value
 * asserted after a restart must have been read back from disk.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class LevelsTests : GameTest
{
    // missions done in order: three a level, from level 1 of the pack on
    static void Stars(int pack, int count)
    {
        // Mission i goes to level i / 3 + 1, mission i % 3 + 1: count 20 fills levels 1 to 6 plus
        // missions 1 and 2 of level 7, and count 4 fills level 1 plus mission 1 of level 2.
        for (int i = 0; i < count; i++) Managers.Progress.Level(pack, i / 3 + 1).SetMissionAsComplete(i % 3 + 1);
        Managers.Progress.SaveLevelsProgress();
    }

    string Text(string path) { return Get<UILabel>(path).text; }

    string Sprite(string level, string part) { return Get<UISlicedSprite>("levelsCam/" + level + "/" + part).spriteName; }

    [Fact]
    public void J10_PackGalleryLocksPack2UntilEnoughStars()
    {
        Run("load Levels", "send LevelsGalleryManager ShowLevels 2");
        Assert.True(Find("dragPanel/2/LockGO").activeSelf);
        // With nothing collected pack 2 asks for 24 stars, the sum that Stars(1, 20) and Stars(2,
        // 4) reach below.
        Assert.Equal("Collect 24 stars", Text("WindowLock/window/text"));
        Assert.False(Find("levelsCam").activeSelf);
        Assert.False(Find("Left").activeSelf);
        Run("trigger PackTrigger 2");
        Assert.True(Find("Left").activeSelf);

        Stars(1, 20);
        Stars(2, 4);
        Start();
        Run("load Levels");
        // Pack 1 shows its 20 of 36 stars; the top label counts 24 of 72 over both packs until a
        // pack is chosen, then only that pack's 4 of 36.
        Assert.Equal("[323289]20[-]/36", Text("dragPanel/1/StarsLabel"));
        Assert.Equal("[ffffff]24[-]/72", Text("starsLabel"));
        Assert.False(Find("dragPanel/2/LockGO").activeSelf);
        Run("send LevelsGalleryManager ShowLevels 2");
        Assert.True(Find("levelsCam").activeSelf);
        Assert.Equal(2, Managers.Progress.ActivePack);
        Assert.Equal("[ffffff]4[-]/36", Text("starsLabel"));

        // On the standalone player pack 3 opens no lock window; after the web player restart it
        // opens with download links.
        Run("key Escape", "send LevelsGalleryManager ShowLevels 3");
        Assert.False(Find("WindowLock/window").activeSelf);
        Start(RuntimePlatform.WindowsWebPlayer);
        Run("load Levels", "send LevelsGalleryManager ShowLevels 3");
        Assert.True(Find("WindowLock/window/links").activeSelf);
        Assert.Equal("DOWNLOAD", Text("WindowLock/window/title"));
    }

    [Fact]
    public void J11_LevelGridShowsLocksAndStarsAndPlaysOpenedLevels()
    {
        Run("load Menu");
        // Level 2 is opened by hand with missions 1 and 3 only, so its stars read gold, white,
        // gold; level 1 stays open with none and level 3 stays locked.
        Managers.Progress.Level(1, 2).isOpened = true;
        Managers.Progress.Level(1, 2).SetMissionAsComplete(1);
        Managers.Progress.Level(1, 2).SetMissionAsComplete(3);
        Managers.Progress.SaveLevelsProgress();
        Run("load Levels", "send LevelsGalleryManager ShowLevels 1");
        Assert.Equal("levlItm_01", Sprite("1", "BgIco"));
        Assert.Equal("levels_star_white", Sprite("1", "StarIco_1"));
        Assert.Equal("levlItm_01_r", Sprite("2", "BgIco"));
        Assert.Equal("levels_star_gold", Sprite("2", "StarIco_1"));
        Assert.Equal("levels_star_white", Sprite("2", "StarIco_2"));
        Assert.Equal("levels_star_gold", Sprite("2", "StarIco_3"));
        Assert.Equal("levlItm_00", Sprite("3", "BgIco"));
        Assert.Equal("levels_star_default", Sprite("3", "StarIco_1"));

        // Playing locked level 3 keeps the Levels scene; the first Escape steps back from the
        // level grid to the packs, the second reaches the menu.
        Run("send LevelsGalleryManager Play 3", "wait 0.2");
        Assert.Equal("Levels", Application.loadedLevelName);
        Run("key Escape");
        Assert.True(Find("packsCam").activeSelf && !Find("levelsCam").activeSelf);
        Run("key Escape", "wait 0.2");
        Assert.Equal("Menu", Application.loadedLevelName);

        Run("load Levels", "send LevelsGalleryManager ShowLevels 1", "send LevelsGalleryManager Play 2", "wait 0.2");
        Assert.Equal("1_02", Application.loadedLevelName);
        Assert.IsType<RaceState>(Managers.Game.State);
    }

    [Fact]
    public void J12_PreloaderShowsTheLevelAndMovesItsCar()
    {
        Run("load Levels", "send LevelsGalleryManager ShowLevels 1", "send LevelsGalleryManager Play 1");
        Assert.Equal("Preloader", Application.loadedLevelName);
        // One frame fills the preloader labels; one more must move the progress car to the right.
        Host.Frame();
        Assert.Equal("Level 1", Text("labelLevel"));
        Assert.Equal("Office", Text("labelPack"));
        Assert.True(Find("Pack1").activeSelf);
        Transform car = Find("ProgressBar/car").transform;
        float before = car.localPosition.x;
        Host.Frame();
        Assert.True(car.localPosition.x > before);
        Run("wait 0.1");
        Assert.Equal("1_01", Application.loadedLevelName);
        Assert.Null(Find("PreloadManager"));
        // Leaving a race for the levels screen shows the preloader's default view, not the racing
        // one.
        Run("send MenuCallbacks Play Levels", "wait 0.02");
        Assert.True(Find("PreloadManager/Default").activeSelf);
        Assert.False(Find("PreloadManager/Racing").activeSelf);
    }

    [Fact]
    public void J33_GalleryTabsSwitch()
    {
        Run("load Gallery");
        Assert.True(Find("Content1").activeSelf);
        Run("send Tab2 Activate Tab2");
        Assert.True(Find("Content2").activeSelf);
        Assert.False(Find("Content1").activeSelf);
        Assert.Equal(Color.white, Get<UISprite>("Tab2/Sprite").color);
        Assert.True(Get<UISprite>("Tab2/Sprite").depth > Get<UISprite>("Tab1/Sprite").depth);
        Assert.NotEqual(Color.white, Get<UISprite>("Tab1/Sprite").color);

        Run("hover Tab3 on");
        Assert.Equal(Color.white, Get<UISprite>("Tab3/Sprite").color);
        Run("hover Tab3 off");
        Assert.NotEqual(Color.white, Get<UISprite>("Tab3/Sprite").color);
        Run("key Escape", "wait 0.2");
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void Progress_RecordsSavedUnderAGermanCultureAreReadBack()
    {
        // de-DE writes decimals with a comma; the old culture is restored in finally so later
        // tests keep it. 12.5 and 11.25 are exact in float, so an exact Equal can hold.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Run("load Menu");
            ProgressManager.LevelInfo level = Managers.Progress.Level(2, 12);
            level.TimeRecord = 12.5f;
            level.GhostTimeRecord = 11.25f;
            Managers.Progress.SaveLevelsProgress();

            Start();
            Run("load Menu");
            level = Managers.Progress.Level(2, 12);
            Assert.Equal((12.5f, 11.25f), (level.TimeRecord, level.GhostTimeRecord));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }
}
