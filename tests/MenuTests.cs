/*
 * Checks the main menu: labels, blinking lights and music, sound and music switches, the language
 * cycle, credits, the reset and cheat windows, quitting on Back, links, the daily bonus and the
 * score in PlayerPrefs. Tests that need analytics start the test server and read the events it
 * got; others read the log, or restart over the same data folder to show what was kept.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    bool Playing(string clip)
    {
        // True when any audio source on the audio manager's emitter holds the named clip and is
        // playing right now.
        return Managers.Audio.Emitter.GetComponents<AudioSource>().Any(s => s.clip.name == clip && s.isPlaying);
    }

    string Text(string path) { return Get<UILabel>(path).text; }

    /// <summary>
    /// The background sprite of the named day slot, the only part of a slot these tests check.
    /// </summary>
    string Daily(int day) { return Get<DailyDayCheck>("Day" + day).bg_sprite.spriteName; }

    [Fact]
    public void J01_MainMenuShowsLocalizedLabelsBlinksAndPlaysMusic()
    {
        Run("load Menu");
        UISprite light = Get<UISprite>("HeadLightLeft");
        float brightest = 0f;
        // Over 120 frames the brightest alpha is kept; the headlight must pass 0.5 at some frame
        // and be nearly dark at the last, which a light stuck on or off fails.
        for (int i = 0; i < 120; i++) { Host.Frame(); brightest = Math.Max(brightest, light.alpha); }

        Assert.Equal("Play", Text("playLabel"));
        Assert.Equal("Settings", Text("settingsLabel"));
        Assert.True(brightest > 0.5f);
        Assert.True(light.alpha < 0.01f);
        Assert.True(Playing("back_menu"));
        Assert.IsType<MenuState>(Managers.Game.State);
    }

    [Fact]
    public void J02_SoundAndMusicSwitchesFollowTheCheckboxes()
    {
        StartServer();
        // Clicking ButtonSound turns sound off, so enabling the desktop drag afterwards must play
        // no buttonMove clip.
        Run("load Menu", "wait 2.1", "send SettingsManager SettingsUnhide", "click ButtonSound");
        Assert.False(Managers.Audio.IsSound);
        Assert.Equal("Sound: Off", Text("ButtonSound/Text"));
        Run("send MenuActor EnabledDragDesktop");
        Assert.False(Playing("buttonMove"));

        Assert.True(Playing("back_menu"));
        Run("click ButtonMusic");
        Assert.False(Managers.Audio.IsMusic);
        Assert.Equal("Music: Off", Text("ButtonMusic/Text"));
        Assert.False(Playing("back_menu"));

        // These two calls switch sound and music back on.
        Run("send MenuCallbacks SoundToggle", "send MenuCallbacks MusicToggle");
        Assert.True(Managers.Audio.IsSound && Managers.Audio.IsMusic);
        // a toggle whose checkbox is set in its field, not on its own object, shows the switch there
        foreach (Type type in new[] { typeof(SoundToggle), typeof(MusicToggle) })
        {
            // Each toggle gets a new checkbox set into its private _checkbox field by reflection;
            // within 0.1 s the toggle must update that box, and with both switches on here the
            // test expects it unchecked.
            var box = new GameObject("Box").AddComponent<UICheckbox>();
            Component toggle = new GameObject("Toggle").AddComponent(type);
            type.GetField("_checkbox", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(toggle, box);
            Run("wait 0.1");
            Assert.False(box.isChecked);
        }

        Run("send SettingsManager CloseButton");
        // Single also requires that closing settings sent exactly one settings event.
        Assert.Equal("off", (string)Server.Events.Single(e => (string)e["event_type"] == "settings")["music_state"]);
    }

    [Fact]
    public void J03_LanguageCyclesRelabelsAndIsKept()
    {
        // The system language picks German on first start, in the comic and in the menu alike.
        Host.SystemLanguage = "German";
        Run("load Comics", "wait 0.1");
        Assert.Equal("Weiter", Text("Next"));
        Run("key Escape", "wait 0.2");
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal("Spielen", Text("playLabel"));

        // Each ChangeLanguage moves one step, de to fr, pt, es, en, ru, back to de and on to fr;
        // only ru switches both logos to their ru sprites, all others use en.
        var expected = new[] { ("fr", "Jouer"), ("pt", "Jogar"), ("es", "Jugar"), ("en", "Play"), ("ru", "Играть"), ("de", "Spielen"), ("fr", "Jouer") };
        foreach (var (code, play) in expected)
        {
            Run("send SettingsManager ChangeLanguage");
            Assert.Equal(code, Managers.Language.language);
            Assert.Equal(play, Text("playLabel"));
            Assert.Equal("languages_" + code, Get<UISprite>("languageSprite").spriteName);
            string logo = code == "ru" ? "ru" : "en";
            Assert.Equal("logo_desktop_" + logo, Get<UISlicedSprite>("DragPanel_desktop/logo").spriteName);
            Assert.Equal("logo_racing_" + logo, Get<UISlicedSprite>("DragPanel_racing/logo").spriteName);
        }

        // Restarting with the system language still German brings up French, so the chosen
        // language wins over the system one.
        Start();
        Host.SystemLanguage = "German";
        Run("load Comics");
        Assert.Equal("Suivant", Text("Next"));
        Run("load Menu");
        Assert.Equal("Jouer", Text("playLabel"));
    }

    [Fact]
    public void J04_CreditsShowTheTeamAndCloseBackToSettings()
    {
        // Opening credits hides the settings panel and retitles it; the first close returns to
        // settings, the second closes settings.
        Run("load Menu", "send SettingsManager SettingsUnhide", "send SettingsManager CreditsPanelOn");
        Assert.False(Find("SettingsPanel").activeSelf);
        Assert.Contains("Simon Halvorsen", Text("creditsTeamLabel"));
        Assert.Contains("(c) Desktop Racing team", Text("creditsTeamLabel"));
        Assert.Equal("Credits", Text("settingsLabel"));

        Run("send SettingsManager CloseButton");
        Assert.True(Find("SettingsPanel").activeSelf);
        Assert.False(Find("CreditsUICamera").activeSelf);
        Assert.Equal("Settings", Text("settingsLabel"));
        Run("send SettingsManager CloseButton");
        Assert.False(Find("Settings").activeSelf);
    }

    [Fact]
    public void J05_ResetGameOnlyOnConfirm()
    {
        StartServer();
        Run("load Menu");
        // Coins, a bought car, a gadget, an opened level, a mission and an achievement counter are
        // saved so that a reset has something to clear.
        ProgressManager p = Managers.Progress;
        p.Coins = 700;
        p.Car(2).Buyed = p.Car(1).Magnetics = true;
        p.Level(1, 2).isOpened = true;
        p.Level(1, 1).SetMissionAsComplete(1);
        p.SaveLevelsProgress();
        p.SaveShopProgress();
        Managers.Achievements.Persistent.current = 3;
        Managers.Achievements.SaveAchiProgress();

        Run("send SettingsManager ShowDelWindow");
        Assert.True(Find("WindowLock/window").activeSelf);
        // Hiding the window cancels: coins and the opened level stay.
        Run("send WindowLock Hide");
        Assert.Equal(700, p.Coins);
        Assert.True(p.Level(1, 2).isOpened);

        // Confirm clears progress, and the settings event sent on close reports the reset as
        // "true".
        Run("send SettingsManager ShowDelWindow", "send WindowLock Confirm", "send SettingsManager CloseButton");
        Assert.False(Find("WindowLock/window").activeSelf);
        Assert.Equal("true", (string)Server.Events.Single(e => (string)e["event_type"] == "settings")["reset_pressed"]);
        Start();
        Run("load Menu");
        p = Managers.Progress;
        // After the restart only the starting state remains: no coins, level 1 open and car 1
        // bought.
        Assert.Equal(0, p.Coins);
        Assert.True(p.Level(1, 1).isOpened && p.Car(1).Buyed);
        Assert.False(p.Level(1, 2).isOpened || p.Level(1, 1).Mission1IsComplete || p.Car(2).Buyed || p.Car(1).Magnetics);
        Assert.Equal(0, Managers.Achievements.Persistent.current);
    }

    [Fact]
    public void J06_CheatNeedsTenAndTenTaps()
    {
        Run("load Menu");
        // Nine taps of the first button and ten of the second open nothing; after the tenth first
        // tap, ten more second taps are needed, so second taps made before it do not count.
        for (int i = 0; i < 9; i++) Run("send SettingsManager SheatButton");
        for (int i = 0; i < 10; i++) Run("send SettingsManager Sheat2Button");
        Run("send SettingsManager SheatButton");
        for (int i = 0; i < 9; i++) Run("send SettingsManager Sheat2Button");
        Assert.False(Find("WindowLock/window").activeSelf);
        Run("send SettingsManager Sheat2Button");
        Assert.True(Find("WindowLock/window").activeSelf);
        Assert.False(Managers.CHEAT);

        // CHEAT turns on only after confirming, then shows the ad anchor, the levels cheat button,
        // opens levels up to level 12 of pack 2 and shows the race debug panel.
        Run("send WindowLock Confirm", "wait 0.1");
        Assert.True(Managers.CHEAT);
        Assert.True(Find("AdAnchor").activeSelf);
        Run("load Levels");
        Assert.True(Find("cheatButton").activeSelf);
        Run("send LevelsGalleryManager OpenLevels", "wait 0.2");
        Assert.True(Managers.Progress.Level(2, 12).isOpened);
        Run("load 1_01");
        Assert.True(Find("DebugPanel").activeSelf);
    }

    [Fact]
    public void J07_SecondEscapeWithinTheDelayQuits()
    {
        Run("load Menu", "key Escape");
        Assert.Contains("AndroidToast: Press Back again to quit", Log);
        // An Escape 1.3 s after the first shows the toast again without quitting, while one 0.5 s
        // later quits, so the quit window is over 0.5 s and at most 1.3 s.
        Run("wait 1.3", "key Escape");
        Assert.False(Host.QuitRequested);
        Assert.Equal(2, Log.Count(l => l.StartsWith("AndroidToast")));
        Run("wait 0.5", "key Escape");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void J08_LinksOpenTheirUrls()
    {
        Run("load Menu", "send SettingsManager Facebook", "send SettingsManager Twitter", "send SettingsManager LinkiOS",
            "load Levels", "send LevelsGalleryManager LinkAndroid");
        // Comparing with the filtered log checks that exactly these four links opened, in call
        // order.
        Assert.Equal(new[]
        {
            "OpenURL: https://www.facebook.com/Telnotix", "OpenURL: https://twitter.com/telnotixgames",
            "OpenURL: https://itunes.apple.com/UA/app/idYOUR_ITUNES_APP_ID",
            "OpenURL: https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_NAME"
        }, Log.Where(l => l.StartsWith("OpenURL")));
    }

    [Fact]
    public void J09_DailyBonusCollectsTheDueDayAndWraps()
    {
        // The saved string is day, flag and due time in ticks; here day 5 fell due a minute ago.
        PlayerPrefs.SetString("DailyProgress", "5 False " + DateTime.Now.AddMinutes(-1).Ticks);
        Run("load Menu", "send DailyBonus Show");
        Assert.True(Find("windowContainer").activeSelf);
        Assert.Equal("dailyBonus_slot_body_0003", Daily(5));
        Assert.Equal("Collect", Text("CollectLabel"));
        Assert.True(Get<BoxCollider>("Collect").enabled);

        Run("send DailyBonus Collect", "send DailyBonus Hide");
        // Collecting day 5 adds 500 coins, starts a countdown near 24 hours and wraps the due day
        // to 1, which the restart reads back as "1 False ".
        Assert.Equal(500, Managers.Progress.Coins);
        Assert.False(Get<BoxCollider>("Collect").enabled);
        Assert.Matches(@"^23:59:\d\d$", Text("CollectLabel"));
        Assert.Equal("dailyBonus_slot_body_0002", Daily(1));
        Assert.False(Find("windowContainer").activeSelf);

        Start();
        Run("load Menu");
        Assert.Equal(500, Managers.Progress.Coins);
        Assert.StartsWith("1 False ", PlayerPrefs.GetString("DailyProgress"));
        Assert.False(Get<BoxCollider>("Collect").enabled);
    }

    [Fact]
    public void DailyBonus_NotCollectableBeforeDue()
    {
        // Day 3 falls due in 60 minutes: the label shows 00:59 and some seconds, day 3's slot
        // differs from past day 2, and no coins are given.
        PlayerPrefs.SetString("DailyProgress", "3 False " + DateTime.Now.AddMinutes(60).Ticks);
        Run("load Menu", "wait 0.1");
        Assert.False(Get<BoxCollider>("Collect").enabled);
        Assert.Matches(@"^00:59:\d\d$", Text("CollectLabel"));
        Assert.Equal("dailyBonus_slot_body_0004", Daily(2));
        Assert.Equal("dailyBonus_slot_body_0002", Daily(3));
        Assert.Equal(0, Managers.Progress.Coins);
    }

    [Fact]
    public void J34_ScoreIsKeptInPlayerPrefs()
    {
        Run("load Menu");
        // AddScore sums, 5 + 3 = 8; setting the player's Score writes 2 to the "Score" key, and
        // quitting sets it back to 0.
        Managers.Game.AddScore(5);
        Managers.Game.AddScore(3);
        Assert.Equal(8, Managers.Game.GetScore());
        Managers.Game.GetPlayer.Score = 2;
        Assert.Equal(2, PlayerPrefs.GetInt("Score"));
        Assert.Equal(2, Managers.Game.GetScore());
        Run("quit");
        Assert.Equal(0, PlayerPrefs.GetInt("Score"));
    }
}
