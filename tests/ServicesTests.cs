/*
 * Tests the game's service layer: the GameOps server's config, events, tokens and email; events
 * queued while the server is unreachable; XML save files and dictionaries; the audio manager; HUD
 * effects; and upgrade lookup by name. Each test drives scenes through Run script commands, then
 * asserts on managers, scene objects, PlayerPrefs or the events recorded by the test Server.
 * Calling Start() again mid-test stands for a relaunch, so the checks after it see only what was
 * kept in PlayerPrefs or on disk. Server tests call StartServer before the launch they observe,
 * since a launch without a server sends nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

public class ServicesTests : GameTest
{
    /// <summary>
    /// Reads the user id from the JSON that GameOps keeps under the "GameOps" PlayerPrefs key, so
    /// the id can be compared before and after a relaunch.
    /// </summary>
    static string UserId()
    {
        return JSONObject.Parse(PlayerPrefs.GetString("GameOps")).GetString("userId");
    }

    [Fact]
    public void J29_GameOpsServerGivesConfigGetsEventsTokensAndEmail()
    {
        // Serving a changed reward and reading 4321 back shows the value comes from the served
        // config; without a server the next test sees the default 1000.
        StartServer(DefaultConfig.Replace("\"CarCollector\": 1000", "\"CarCollector\": 4321"));
        Run("load 1_01", "wait 0.2");
        Assert.Equal(4321, Managers.GameOps.AchiRewards.CarCollector);
        // A first launch must report exactly first_run and then session_start before any play.
        Assert.Equal(new[] { "first_run", "session_start" }, Events());
        string user = UserId();

        Managers.CHEAT = true;
        // With CHEAT on, the script plays level 1_01, presses L, returns to the menu and opens and
        // closes settings, producing the three events checked below in that order.
        Run("send HelpPanel HideHelp", "send TodoListPanel CloseAndPlay", "wait 3.5", "key L", "wait 1",
            "load Menu", "send SettingsManager SettingsUnhide", "send SettingsManager CloseButton");
        // Skip(2) drops the first_run and session_start already checked, and the filter ignores
        // any other event types sent in between.
        Assert.Equal(new[] { "level_started", "level_ended", "settings" }, Events().Skip(2).Where(t => t.StartsWith("level") || t == "settings"));
        // The level number arrives as a JSON number, so it is read as a double; level 1_01 is
        // reported as 1.
        Assert.Equal(1, Server.Events.Single(e => (string)e["event_type"] == "level_started")["level"].GetValue<double>());

        string token = null, state = null;
        // The state given to GetToken must come back unchanged from UseToken; each short wait lets
        // the callback run, so token is set before UseToken uses it.
        GameOps.SetUserEmail("ann@example.com");
        GameOps.GetToken("{\"coins\":5}", t => token = t);
        Run("wait 0.1");
        GameOps.UseToken(token, s => state = s);
        Run("wait 0.1");
        Assert.Equal("{\"coins\":5}", state);
        // The email is recorded by the server under the current user id and also kept locally in
        // the GameOps JSON.
        Assert.Equal("ann@example.com", Server.Emails[user]);
        Assert.Equal("ann@example.com", JSONObject.Parse(PlayerPrefs.GetString("GameOps")).GetString("userEmail"));

        // Clearing the recorded events means the check below sees only the relaunch, which sends
        // session_start without first_run and keeps the same user id.
        Server.Events.Clear();
        Start();
        Run("load Menu", "wait 0.2");
        Assert.Equal(user, UserId());
        Assert.Equal(new[] { "session_start" }, Events());
    }

    [Fact]
    public void GameOpsWithoutServerAtStartSendsNothing_EventsFailingLaterAreResentWithSessionEnd()
    {
        // A whole session, suspend included, run with no server ever reachable stores neither
        // queued events nor a pending session_end.
        Run("load Menu", "send SettingsManager SettingsUnhide", "send SettingsManager CloseButton", "wait 3.5", "suspend");
        Assert.IsType<MenuState>(Managers.Game.State);
        Assert.Equal(1000, Managers.GameOps.AchiRewards.CarCollector);
        Assert.False(PlayerPrefs.HasKey("GameOps-Events") || PlayerPrefs.HasKey("GameOps-SessionEndEvent"));

        StartServer();
        Start();
        Run("load Menu", "wait 0.2");
        // Stopping the server after a successful start makes the settings event fail; it is then
        // kept as a one-element JSON array, and the session_end from suspend is saved under its
        // own key.
        Server.Stop();
        Run("send SettingsManager SettingsUnhide", "send SettingsManager CloseButton", "wait 3.5", "suspend");
        JSONArray stored = JSONArray.Parse(PlayerPrefs.GetString("GameOps-Events"));
        Assert.Equal("settings", stored.Single().Obj.GetString("event_type"));
        Assert.Contains("session_end", PlayerPrefs.GetString("GameOps-SessionEndEvent"));

        StartServer();
        Start();
        Run("load Menu", "wait 0.2");
        // On the next launch with a server, the saved session_end goes first, then the queued
        // settings event, then the new session_start, and both keys are removed.
        Assert.Equal(new[] { "session_end", "settings", "session_start" }, Events());
        Assert.False(PlayerPrefs.HasKey("GameOps-Events") || PlayerPrefs.HasKey("GameOps-SessionEndEvent"));

        // a backend answering the config call with an error and no session: a failed load, the game goes on
        string url = "http://127.0.0.1:" + FreePort() + "/";
        // The listener answers a single request, since BeginGetContext is called once, with an
        // error body and no session; pointing GAMEOPS_URL at it makes the next launch load its
        // config from there.
        var backend = new HttpListener();
        backend.Prefixes.Add(url);
        backend.Start();
        backend.BeginGetContext(r =>
        {
            HttpListenerContext c = backend.EndGetContext(r);
            byte[] body = Encoding.UTF8.GetBytes("{\"error_msg\":\"unknown domain\"}");
            c.Response.OutputStream.Write(body, 0, body.Length);
            c.Response.Close();
        }, null);
        Environment.SetEnvironmentVariable("GAMEOPS_URL", url);
        Log.Clear();
        Start();
        Run("load Menu", "wait 0.2");
        backend.Close();
        // The failed config load must be logged as an error without any exception reaching the
        // log.
        Assert.Contains(Log, l => l.Contains("Error loading config"));
        Assert.DoesNotContain(Log, l => l.Contains("Exception"));
    }

    [Fact]
    public void J30_XmlFilesRoundTrip()
    {
        // PlayerData saves and loads itself, so a fresh instance's Load returns the saved name and
        // coins.
        new PlayerData { Name = "Ann", Coins = 42 }.Save();
        PlayerData player = new PlayerData().Load();
        Assert.Equal("Ann", player.Name);
        Assert.Equal(42, player.Coins);

        var car = new CarData { Name = "Beetle" };
        car.CarUpgrades.Add(new CarUpgrade { Name = "Health", UpgradesData = { new CarUpgradeData(0, 350), new CarUpgradeData(100, 400) } });
        // SerializeObject names the file after the type, giving CarData.xml in the data folder;
        // DeserializeObject finds it by type alone.
        FileManager.SerializeObject(car);
        Assert.True(File.Exists(Path.Combine(Data, "CarData.xml")));
        CarData back = FileManager.DeserializeObject<CarData>();
        Assert.Equal("Beetle", back.Name);
        // CarUpgradeData(100, 400) must come back as Price 100 and Value 400, checking both the
        // nested lists and the argument order.
        Assert.Equal(100f, back.CarUpgrades[0].UpgradesData[1].Price);
        Assert.Equal(400f, back.CarUpgrades[0].UpgradesData[1].Value);

        var paths = new Dictionary<string, string> { { "car1", "Cars/beetle" }, { "car2", "Cars/viper" } };
        XmlTool.DictionaryToXML(paths, "cars", Data);
        string file = Path.Combine(Data, "cars.xml");
        Assert.Equal(paths, XmlTool.XMLToDictionary(file));
        // Setting the text property by reflection gives a TextAsset holding the file's XML, so
        // both XMLToDictionary overloads are checked against the same content.
        var asset = new TextAsset();
        typeof(TextAsset).GetProperty("text").SetValue(asset, File.ReadAllText(file));
        Assert.Equal(paths, XmlTool.XMLToDictionary(asset));
    }

    [Fact]
    public void XmlToolRewritesAFileReadsAMissingOneEmptyAndXmlDictionaryRoundTrips()
    {
        XmlTool.DictionaryToXML(new Dictionary<string, string> { { "a", "1" }, { "b", "2" } }, "paths", Data);
        // Writing a second dictionary under the same name replaces the file rather than merging:
        // only c remains and the count attribute reads 1.
        XmlTool.DictionaryToXML(new Dictionary<string, string> { { "c", "3" } }, "paths", Data);
        string file = Path.Combine(Data, "paths.xml");
        Assert.Equal(new Dictionary<string, string> { { "c", "3" } }, XmlTool.XMLToDictionary(file));
        Assert.Contains("count=\"1\"", File.ReadAllText(file));

        // A missing file yields an empty dictionary and a logged error instead of an exception.
        Assert.Empty(XmlTool.XMLToDictionary(Path.Combine(Data, "missing.xml")));
        Assert.Contains("Error: No file to read", Log);

        var serializer = new XmlSerializer(typeof(XmlDictionary<string, int>));
        // Both a filled and an empty XmlDictionary must survive an XmlSerializer round trip.
        foreach (var dict in new[] { new XmlDictionary<string, int> { { "coins", 5 }, { "stars", 3 } }, new XmlDictionary<string, int>() })
        {
            var text = new StringWriter();
            serializer.Serialize(text, dict);
            var read = (XmlDictionary<string, int>)serializer.Deserialize(new StringReader(text.ToString()));
            Assert.Equal(dict, read);
        }
    }

    [Fact]
    public void J31_AudioPlaysByNameWithIdsSwitchesAndCrashSound()
    {
        Run("load Menu");
        AudioManager audio = Managers.Audio;
        GameObject emitter = Find("SoundEmitter");
        // Counts the AudioSource components on the sound emitter whose clip has the given name.
        Func<string, int> sources = name => emitter.GetComponents<AudioSource>().Count(s => s.clip.name == name);
        AudioSource scoring = audio.Play("scoring");
        Assert.True(scoring.isPlaying);
        Run("wait 0.5");
        // Playing a name that is already playing restarts the same source instead of adding
        // another, so one scoring source remains.
        scoring = audio.Play("scoring");
        Run("wait 0.7"); // past the end of the first play: the restarted one plays on
        Assert.Equal(1, sources("scoring"));
        Assert.True(scoring.isPlaying);
        // PlayAsync adds a second, separate source for the same clip, which Play then does not
        // return.
        Assert.NotSame(scoring, audio.PlayAsync("scoring"));
        Assert.Equal(2, sources("scoring"));
        audio.Pause("scoring");
        Assert.False(scoring.isPlaying);
        audio.Stop("scoring");
        Run("wait 0.1");
        Assert.Equal(1, sources("scoring"));

        // PlayOnce with an id behaves like Play for that id: a second call while it plays adds no
        // turbo source.
        Assert.True(audio.PlayOnce("car", "turbo").isPlaying);
        Run("wait 0.5");
        audio.PlayOnce("car", "turbo");
        Run("wait 0.7");
        Assert.Equal(1, sources("turbo"));
        // StopId also blocks the id: the turbo source is gone, and PlayOnce and PlayLoop return
        // null until AllowId lifts the block; calling StopId twice does no harm.
        audio.StopId("car");
        audio.StopId("car");
        Run("wait 0.1");
        Assert.Equal(0, sources("turbo"));
        Assert.Null(audio.PlayOnce("car", "turbo"));
        Assert.Null(audio.PlayLoop("car", "turbo"));
        audio.AllowId("car");
        Assert.True(audio.PlayLoop("car", "turbo").loop);

        // With sound and music switched off in settings, every play call returns null instead of a
        // source.
        Run("send SettingsManager SoundOff", "send SettingsManager MusicOff");
        Assert.Null(audio.Play("scoring"));
        Assert.Null(audio.PlayAsync("scoring"));
        Assert.Null(audio.ButtonSound());
        Assert.Null(audio.PlayMusicTrack("back_menu", 1f, true));

        // No crash clip plays while sound is off; with sound on a wheel touching the ground still
        // plays none, and only the car body hitting the ground plays one of the two crash clips.
        Run("load 1_01", "touch Car Ground 5");
        Assert.Equal(0, sources("crash00") + sources("crash01"));
        audio.IsSound = true;
        Run("untouch Car", "touch Car/WheelB Ground", "wait 0.1");
        Assert.Equal(0, sources("crash00") + sources("crash01"));
        Run("touch Car Ground 5");
        Assert.Equal(1, sources("crash00") + sources("crash01"));
    }

    [Fact]
    public void J32_HudPiecesTweensPopupAndFireworks()
    {
        Run("load 1_01", "send HelpPanel HideHelp");
        var bonus = Get<BonusMesseges>("BonusMesseges");
        var cross = Get<UIFilledSprite>("CrossOut1");
        var popup = Get<AchievementsPopup>("AchievementsPopup");
        var fire = Get<FireworkView>("Fire Camera");
        // Everything here starts together, so after 0.5 s each effect is checked mid-animation
        // and, 1.6 s later, at rest.
        popup.Show("Unlocked", 7, "Double Flip");
        fire.PlayFirework();
        Run("send BonusMesseges ShowFlip -2", "send CrossOut1 StartTween", "send MainLine PlayTween", "wait 0.5");
        // ShowFlip -2 is shown as BACK FLIP with an x2 multiplier and a +40% bonus.
        Assert.Equal("BACK FLIP [ffbb00]x2", bonus.flipLabel.text);
        Assert.Equal("+40%", bonus.plus30Label.text);
        Assert.True(bonus.flipLabel.enabled);
        // Halfway through its tween the cross-out fill lies strictly between empty and full; after
        // the tween it reads 1.
        Assert.InRange(cross.fillAmount, 0.2f, 0.8f);
        Assert.True(Get<TweenPositionOverride>("MainLine").enabled);
        // The popup sits at y 60 while shown and returns to 100, with its panel disabled, once
        // hidden.
        Assert.Equal(60f, popup.transform.localPosition.y);
        Assert.True(popup.GetComponent<UIPanel>().enabled);
        Assert.True(fire.GetComponent<Camera>().enabled);
        Assert.Contains(fire.transform.Cast<Transform>(), t => t.gameObject.activeSelf && t.GetChild(0).gameObject.activeSelf);
        Assert.Equal(1, Find("SoundEmitter").GetComponents<AudioSource>().Count(s => s.clip.name == "fireworks"));

        Run("send MainLine StopTween");
        Assert.False(Get<TweenPositionOverride>("MainLine").enabled);
        // DelTween removes the tween component itself, whereas StopTween above only disables it.
        Run("send MainLine DelTween", "wait 1.6");
        Assert.Null(Get<TweenPositionOverride>("MainLine"));
        Assert.Equal(1f, cross.fillAmount);
        Assert.False(bonus.flipLabel.enabled);
        Assert.Equal(100f, popup.transform.localPosition.y);
        Assert.False(popup.GetComponent<UIPanel>().enabled);
        // Flip messages for 0 and 1 leave the label hidden once 2.1 s have passed.
        Run("send BonusMesseges ShowFlip 0", "send BonusMesseges ShowFlip 1", "wait 2.1");
        Assert.False(bonus.flipLabel.enabled);

        // in a race: the leader message while 1st, the health icon pulses on a hit, the photo finish in slow motion
        RaceSteps.Play("1_02");
        bonus = Get<BonusMesseges>("BonusMesseges");
        // Moving the car far ahead makes it first and shows the leader message; moving it back
        // hides it.
        Run("move Car 50 1 0");
        Assert.True(bonus.LeaderTime.activeSelf);
        Run("move Car 1 1 0");
        Assert.False(bonus.LeaderTime.activeSelf);
        // A hard hit makes the health icon scale above 1 within 0.05 s.
        Run("touch Car Ground 60", "wait 0.05");
        Assert.True(Find("PowerBars/HealthIcon").transform.localScale.x > 1f);
        // Crossing the finish slows time below 1 and plays the photo_shot step; the slow motion
        // has ended by 1.1 s later.
        Run("move Car 100 1 0", "trigger Car Finish");
        Assert.True(bonus.Slowing.activeSelf && Time.timeScale < 1f);
        Assert.True(RaceSteps.Playing("photo_shot"));
        Run("wait 1.1");
        Assert.False(bonus.Slowing.activeSelf);
    }

    [Fact]
    public void J35_CarUpgradesFoundByName()
    {
        Run("load 1_01");
        var settings = Get<CarSettings>("Car");
        // In level 1_01 the car has a Health upgrade whose first value is 100 and no Speed
        // upgrade, so lookup by an unknown name yields null.
        Assert.Equal(100f, settings.GetUpgrade("Health").UpgradesData[0].Value);
        Assert.Null(settings.GetUpgrade("Speed"));

        var car = new CarData();
        // GetUpgrade returns null on an empty list and otherwise the matching instance itself, not
        // the first entry.
        Assert.Null(car.GetUpgrade("Health"));
        car.CarUpgrades.Add(new CarUpgrade { Name = "Wheels" });
        car.CarUpgrades.Add(new CarUpgrade { Name = "Health" });
        Assert.Same(car.CarUpgrades[1], car.GetUpgrade("Health"));
        Assert.Null(car.GetUpgrade("Turbo"));
    }
}
