// The game's scenes as Unity's scene files held them: a builder each, registered with the host. Art and audio are
// blank placeholders (sprites by name, clips with a name and a length). W.Fill gives every serialized reference left
// empty an object of its name; what is wired here by hand is what must point at another object.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each scene name is registered with a builder that runs through Build, so Register must be called
/// before the first load command.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// ManagersPrefab gives names starting with back_ a length of 60 seconds and every other clip 1
    /// second.
    /// </summary>
    static readonly string[] Clips =
    {
        "1-2-3", "back_gameplay", "back_interface", "back_menu", "buttonMove", "candy", "clickTuk", "click_levelpack",
        "countDown", "crash00", "crash01", "engineHold00", "engineStart00", "engineStop00", "fireworks", "levelEnd",
        "lvl failed", "photo_shot", "scoring", "scotch", "shopBuy", "shop_flag", "starFills", "start_level", "turbo", "unboxing"
    };

    public static void Register()
    {
        Host.RegisterScene("Menu", () => Build(Menu));
        Host.RegisterScene("Comics", () => Build(Comics));
        Host.RegisterScene("Levels", () => Build(Levels));
        Host.RegisterScene("Preloader", () => Build(Preloader));
        Host.RegisterScene("Shop", () => Build(Shop));
        Host.RegisterScene("Achievements", () => Build(Achievements));
        Host.RegisterScene("Gallery", () => Build(Gallery));
        // Race scenes are named pack_level with a two-digit level, so pack 2 level 7 is "2_07"; 24
        // scenes in all.
        for (int pack = 1; pack <= 2; pack++)
            for (int level = 1; level <= 12; level++)
            {
                // The copies give each lambda its own pack and level. Captured loop variables are
                // shared across iterations, so they would read 3 and 13 when the scene is built,
                // and Table[12] would be out of range.
                int p = pack, l = level;
                Host.RegisterScene(p + "_" + l.ToString("00"), () => Build(ui => Race(ui, p, l)));
            }
    }

    // every scene: the Managers prefab unless one is kept, a camera, the UI root with the achievements popup
    static void Build(System.Action<GameObject> scene)
    {
        // The check keeps a second set of manager components from being created on later loads.
        if (GameObject.Find("Managers") == null) ManagersPrefab();
        W.Go("Main Camera", tag: "MainCamera").AddComponent<Camera>();
        GameObject ui = W.Go("UI Root");
        ui.AddComponent<UIRootAdjustment>();
        W.Go("MenuCallbacks", ui).AddComponent<MenuCallbacks>();
        var popup = W.Add<AchievementsPopup>(ui, "AchievementsPopup", y: 100);
        // The popup's panel starts disabled.
        popup.gameObject.AddComponent<UIPanel>().enabled = false;
        popup.startP = 100; popup.endP = 60;
        // The scene builder runs after the shared objects exist, so it can parent to ui and find
        // the camera by tag, as Race does.
        scene(ui);
        // The roots are collected after the scene builder has run, so every root it created is
        // included.
        foreach (GameObject root in Host.Objects.Where(g => g.transform.parent == null).ToList()) W.Fill(root);
    }

    static void ManagersPrefab()
    {
        GameObject m = W.Go("Managers");
        m.AddComponent<AdManager>();
        m.AddComponent<Managers>();
        m.AddComponent<GameOpsManager>();
        m.AddComponent<ProgressManager>();
        var audio = m.AddComponent<AudioManager>();
        m.AddComponent<GameManager>();
        m.AddComponent<RaceManager>();
        m.AddComponent<AchievementsManager>();
        m.AddComponent<NativeManager>();
        m.AddComponent<MenuState>();
        m.AddComponent<RaceState>();
        m.AddComponent<PauseState>();
        var container = W.Add<AudioContainer>(m, "AudioContainer");
        // Each name in Clips becomes one placeholder clip.
        foreach (string c in Clips) container.Clips.Add(new AudioClip { name = c, length = c.StartsWith("back_") ? 60f : 1f });
        // The container is handed to the AudioManager through its _container member.
        W.Set(audio, "_container", container);
    }

    // ---------------- Menu ----------------
    static void Menu(GameObject ui)
    {
        var settings = W.Add<SettingsManager>(ui, "SettingsManager");
        // The settings window and all its panels start inactive under the SettingsManager.
        GameObject window = W.Go("Settings", settings.gameObject, false);
        W.Kids(window, "settingsLabel");
        GameObject panel = W.Go("SettingsPanel", window);
        W.Kids(panel, "audioLabel", "creditsLabel", "resetGameLabel", "languageLabel", "languageSprite", "syncLabel");
        CheckboxButton(panel, "ButtonSound", settings.gameObject, "Sound", true);
        CheckboxButton(panel, "ButtonMusic", settings.gameObject, "Music", false);
        GameObject credits = W.Go("CreditsUICamera", window, false);
        credits.AddComponent<TweenPositionOverride>().enabled = false;
        W.Kids(credits, "creditsTeamLabel");
        W.Go("AdAnchor", settings.gameObject, false);
        // The reset confirmation reuses the shared lock window built below.
        settings.resetWindow = WindowLock(ui);
        W.Go("Levels", ui); // the Play button: MenuCallbacks.Play(Levels)

        var actor = W.Add<MenuActor>(ui, "MenuActor");
        // Two drag panels, each with a logo whose centring component starts disabled.
        foreach (string n in new[] { "DragPanel_desktop", "DragPanel_racing" })
        {
            GameObject logo = W.Go("logo", W.Go(n, actor.gameObject));
            logo.AddComponent<UISlicedSprite>();
            logo.AddComponent<UICenterOnChild>().enabled = false;
        }
        actor.CarHeadLights = new[] { "HeadLightLeft", "HeadLightRight" }.Select(n => W.Add<UISprite>(actor.gameObject, n)).ToArray();
        // The headlights start fully transparent.
        foreach (UISprite light in actor.CarHeadLights) { light.spriteName = "headlight"; light.alpha = 0f; }

        settings.DailyBonus = DailyBonus(ui);
        W.Go("FileManager", ui).AddComponent<FileManager>();
    }

    static void CheckboxButton(GameObject parent, string name, GameObject target, string function, bool isSound)
    {
        var b = W.Add<ButtonCheckbox>(parent, name);
        b.Target = target;
        // A function name of "Sound" gives the messages SoundOn and SoundOff, which are sent to
        // target.
        b.FunctionNameOn = function + "On";
        b.FunctionNameOff = function + "Off";
        b.isSound = isSound;
        b.btnActive = "settings_btn_on";
        b.btnNoactive = "settings_btn_off";
    }

    static GameObject DailyBonus(GameObject ui)
    {
        var view = W.Add<DailyBonusView>(ui, "DailyBonus");
        view.gameObject.AddComponent<DailyBonusManager>();
        GameObject window = W.Go("windowContainer", view.gameObject, false);
        W.Kids(window, "captionText");
        // A null placeholder sits at index 0, so DayN lands at index N: Day1 at 1 through Day5 at
        // 5, for a count of 6.
        view.DailyDay = new List<DailyDayCheck> { null };
        for (int d = 1; d <= 5; d++) view.DailyDay.Add(W.Add<DailyDayCheck>(window, "Day" + d, x: d * 100));
        // The Collect object carries the collider, the background sprite and, as a child, the
        // label.
        var collect = W.Add<BoxCollider>(window, "Collect");
        view.ColliderCollect = collect;
        view.CollectBgSprite = collect.gameObject.AddComponent<UISprite>();
        view.CollectLabel = W.Add<UILabel>(collect.gameObject, "CollectLabel");
        GameObject candy = W.Go("Candy", view.gameObject);
        view.candyRatation = candy.AddComponent<TweenRotationOverride>();
        view.candyShine = W.Go("candyShine", candy, false);
        return view.gameObject;
    }

    static WindowLock WindowLock(GameObject ui)
    {
        var wl = W.Add<WindowLock>(ui, "WindowLock");
        // The window and its five children start inactive.
        W.Kids(W.Go("window", wl.gameObject, false), "title", "text", "confirmButton", "collectButton", "links");
        return wl;
    }

    // ---------------- Comics ----------------
    static void Comics(GameObject ui)
    {
        W.Add<UILabel>(ui, "Next").gameObject.AddComponent<SetComicsNext>();
    }

    // ---------------- Levels ----------------
    static void Levels(GameObject ui)
    {
        var levels = W.Add<LevelsGalleryManager>(ui, "LevelsGalleryManager");
        GameObject g = levels.gameObject;
        GameObject levelsCam = W.Go("levelsCam", g);
        // A grid four wide with 150 units between icons: i = 6 gives x = (5 % 4) * 150 = 150 and y
        // = -(5 / 4) * 150 = -150 by integer division, so second column, second row.
        for (int i = 1; i <= 12; i++) W.Add<LevelIconCheck>(levelsCam, i.ToString(), x: (i - 1) % 4 * 150, y: -(i - 1) / 4 * 150);
        GameObject packsCam = W.Go("packsCam", g);
        GameObject drag = W.Go("dragPanel", packsCam, x: 340);
        for (int p = 1; p <= 5; p++)
        {
            // Packs sit 600 apart: x = -340, 260, 860, 1460 and 2060 for packs 1 to 5, each with a
            // lock object that starts inactive.
            var pack = W.Add<PackIconCheck>(drag, p.ToString(), x: 600 * p - 940);
            pack.gameObject.AddComponent<BoxCollider>();
            W.Go("LockGO", pack.gameObject, false);
        }
        // A trigger collider on the packs camera, beside the pack colliders.
        W.Add<PackTriggerCheck>(packsCam, "PackTrigger").gameObject.AddComponent<BoxCollider>().isTrigger = true;
        levels.arrow_left = W.Go("Left", packsCam);
        levels.arrow_right = W.Go("Right", packsCam);
        W.Go("shopNewAvailable", g, false);
        W.Go("achiNewAvailable", g, false);
        W.Go("Shop", g);
        W.Go("Achievements", g);
        levels.windowLock = WindowLock(ui);
        GetCoins(ui);
    }

    static void GetCoins(GameObject ui)
    {
        var view = W.Add<GetCoinView>(ui, "GetCoins");
        GameObject panel = W.Go("viewPanel", view.gameObject, false);
        W.Kids(panel, "captionText", "moneytier1price", "moneytier2price", "moneytier3price", "moneytier4price", "Restore");
        W.Go("lockScreen", view.gameObject, false);
    }

    static void Coins(GameObject ui)
    {
        W.Add<CoinsButton>(ui, "Coins").gameObject.AddComponent<BoxCollider>();
    }

    // ---------------- Preloader ----------------
    static void Preloader(GameObject ui)
    {
        var preload = W.Go("PreloadManager").AddComponent<PreloadManager>(); // a root: it keeps itself while the level loads
        // Six children, all inactive.
        foreach (string n in new[] { "Pack1", "Pack2", "Pack3", "Pack4", "Racing", "Default" }) W.Go(n, preload.gameObject, false);
        W.Kids(W.Go("ProgressBar", preload.gameObject), "car");
    }

    // ---------------- Shop ----------------
    static void Shop(GameObject ui)
    {
        var shop = W.Add<ShopManager>(ui, "ShopManager");
        GameObject carousel = W.Go("Carousel", shop.gameObject);
        // Four car icons at x 0, 5, 10 and 15, each with a collider and a hidden flag.
        shop.carIcons = Enumerable.Range(1, 4).Select(i => W.Add<CarIconCheck>(carousel, "Car" + i, x: (i - 1) * 5)).ToArray();
        foreach (CarIconCheck icon in shop.carIcons)
        {
            icon.gameObject.AddComponent<BoxCollider>();
            W.Go("flagGO", icon.gameObject, false);
        }
        // Each bar gets a slider, a background sprite, a Blink child with its alpha tween disabled
        // and a filled sprite, and a controller whose scale factor is 100.
        shop.progressBars = new[] { "Health", "Turbo", "Speed" }.Select(n =>
        {
            GameObject bar = W.Go(n + "Bar", shop.gameObject);
            bar.AddComponent<UISlider>();
            W.Add<UISprite>(bar, "Background");
            GameObject blink = W.Go("Blink", bar);
            blink.AddComponent<TweenAlpha>().enabled = false;
            blink.AddComponent<UIFilledSprite>();
            var c = bar.AddComponent<ProgressBarController>();
            c._scaleFactorToHundredPersent = 100f;
            return c;
        }).ToArray();
        W.Go("carInfoWindow", shop.gameObject, false);
        GameObject gadgets = W.Go("Gadgets", shop.gameObject);
        // Three gadget slots, named 1 to 3, each clickable through a collider.
        for (int i = 1; i <= 3; i++) W.Go(i.ToString(), gadgets).AddComponent<BoxCollider>();

        var info = W.Add<GadgetInfoView>(ui, "GadgetInfo");
        GameObject panel = W.Go("viewPanel", info.gameObject, false);
        W.Kids(panel, "caption", "image", "discrip", "gadgetPrice", "restorePurchaseButton");
        // The Buy collider lives inside the hidden view panel.
        info.buttonBox = W.Add<BoxCollider>(panel, "Buy");
        W.Go("lockScreen", info.gameObject, false);
        W.Go("Levels", ui); // the way back: MenuCallbacks.Play(Levels)
        Coins(ui);
        GetCoins(ui);
        WindowLock(ui);
    }

    // ---------------- Achievements ----------------
    static readonly string[] Achis =
    {
        "CarCollector", "RookieStuntman", "SemiProStuntman", "StuntMaster", "RichMan", "FatCat", "Tycoon", "Persistent",
        "Racer", "Lightning", "Champion", "StarCollector", "DoubleFlip", "TripleFlip", "QuadrupleFlip"
    };

    static void Achievements(GameObject ui)
    {
        var view = W.Add<AchievementsView>(ui, "AchievementsView");
        foreach (string a in Achis)
        {
            // One container per name in Achis, each with a collider and a notification child that
            // starts hidden.
            var c = W.Add<AchiConteiner>(view.gameObject, a);
            c.gameObject.AddComponent<BoxCollider>();
            W.Go("achi_notif", c.gameObject, false);
        }
        // The lock window is wired through W.Set rather than a field assignment.
        W.Set(view, "windowLock", WindowLock(ui));
        Coins(ui);
        GetCoins(ui);
    }

    // ---------------- Gallery ----------------
    static void Gallery(GameObject ui)
    {
        GameObject g = W.Go("LevelGallery", ui);
        var tabs = new List<GalleryTab>();
        for (int i = 1; i <= 3; i++)
        {
            // Tabs are numbered 1 to 3, each with a sprite and a content object that starts
            // inactive.
            var tab = W.Add<GalleryTab>(g, "Tab" + i);
            tab.Index = i;
            W.Set(tab, "_tabSprite", W.Add<UISprite>(tab.gameObject, "Sprite"));
            tab._tabContent = W.Go("Content" + i, tab.gameObject, false);
            tabs.Add(tab);
        }
        // The LevelGallery component is added by a type looked up by name from W.Game, and it is
        // then given the tab list.
        var gallery = g.AddComponent(W.Game.GetType("LevelGallery"));
        W.Set(gallery, "_tabsList", tabs);
    }

    // ---------------- Race levels ----------------
    static void Race(GameObject ui, int pack, int number)
    {
        // Missions.Apply indexes its table by number - 1, so number must be 1 to 12; pack 2
        // doubles the rewards.
        Missions.Apply(W.Go("LevelData").AddComponent<LevelData>(), pack, number);
        bool race = Managers.Progress.isRace(number); // the scenes of race levels hold AI cars
        // Finds the camera Build created before calling this builder.
        GameObject.FindGameObjectWithTag("MainCamera").AddComponent<CameraBehaviour>();

        // the track
        GameObject track = W.Go("Track");
        W.Go("Start", track);
        // The finish is a trigger collider 100 units along the track.
        W.Go("Finish", track, x: 100).AddComponent<BoxCollider>().isTrigger = true;
        W.Go("Ground", track).AddComponent<BoxCollider>();
        // Five stars tagged Star at x = 15, 30, 45, 60 and 75 and y = 3, each a trigger collider.
        for (int i = 1; i <= 5; i++) W.Go("Star" + i, track, tag: "Star", x: i * 15, y: 3).AddComponent<BoxCollider>().isTrigger = true;

        // the interface
        var ic = W.Add<InterfaceContainer>(ui, "InterfaceContainer");
        GameObject hud = ic.InterfacePanel = W.Go("InterfacePanel", ic.gameObject);
        var bars = W.Add<PowerBars>(hud, "PowerBars");
        var x2 = W.Go("Turbo_x2Label", bars.gameObject).AddComponent<UILabel>();
        x2.text = "x2";
        x2.enabled = false;
        bars.HealthSlider = W.Add<UISlider>(bars.gameObject, "HealthSlider");
        bars.TurboSlider = W.Add<UISlider>(bars.gameObject, "TurboSlider");
        bars.TurboBonusSlider = W.Add<UISlider>(bars.gameObject, "TurboBonusSlider");
        bars.TurboBonusSlider.sliderValue = 0; // the scene starts the bonus bar empty
        var progress = W.Add<TrackProgressBar>(hud, "TrackProgressBar");
        foreach (string n in new[] { "_trackSlider", "_progBarShadow", "_progBarEnemy1_1", "_progBarEnemy1_2", "_progBarEnemy1_3" })
        {
            GameObject slider = W.Go(n, progress.gameObject);
            slider.AddComponent<UISlider>();
            // Only the thumb of the track slider is tagged GUIThumbCar; the shadow and enemy
            // thumbs have no tag.
            W.Add<UISprite>(slider, "Thumb", tag: n == "_trackSlider" ? "GUIThumbCar" : null);
        }
        GameObject labels = W.Add<LabelSwitcher>(hud, "LabelSwitcher").gameObject;
        // One inactive label object for each kind of mission, each with its own label component.
        W.Go("time", labels, false).AddComponent<TimeLabel>();
        W.Go("stars", labels, false).AddComponent<ScoreLabel>();
        W.Go("flip", labels, false).AddComponent<FlipLabel>();
        W.Go("frontFlip", labels, false).AddComponent<FrontFlipLabel>();
        W.Go("backFlip", labels, false).AddComponent<BackFlipLabel>();
        W.Go("doubleFlip", labels, false).AddComponent<DoubleFlipLabel>();
        W.Go("doubleFrontFlip", labels, false).AddComponent<DoubleFrontFlipLabel>();
        W.Go("doubleBackFlip", labels, false).AddComponent<DoubleBackFlipLabel>();
        W.Go("airTime", labels, false).AddComponent<AirTimeLabel>();
        W.Go("leadTime", labels, false).AddComponent<LeaderTimeLabel>();
        W.Go("firstPlace", labels, false).AddComponent<FirstPlaseLabel>();
        var bonus = W.Add<BonusMesseges>(hud, "BonusMesseges");
        // The bonus messages start with their labels and sprites disabled and their other parts
        // inactive.
        foreach (string n in new[] { "flipLabel", "plus30Label" }) W.Go(n, bonus.gameObject).AddComponent<UILabel>().enabled = false;
        foreach (string n in new[] { "turboSpriteFill", "turboSpriteOutline" }) W.Go(n, bonus.gameObject).AddComponent<UISprite>().enabled = false;
        foreach (string n in new[] { "Slowing", "AirTime", "LeaderTime" }) W.Go(n, bonus.gameObject, false);
        GameObject checkFlip = W.Go("CheckFlip", hud);
        checkFlip.AddComponent<CheckFlipLabel>();
        W.Add<UIFilledSprite>(checkFlip, "Field");
        W.Add<UILabel>(checkFlip, "Label");
        W.Go("Pause", hud);
        GameObject controls = ic.ControllButtons = W.Go("ControllButtons", ic.gameObject);
        controls.AddComponent<CarControllsMessenger>();
        W.Kids(controls, "Left", "Right", "Turbo", "Accelerate", "Brake");
        ic.DebugPanel = W.Go("DebugPanel", ic.gameObject);
        W.Kids(ic.DebugPanel, "Ad1", "Ad2", "Ad3");

        ic.HelpPanel = W.Go("HelpPanel", ic.gameObject, false);
        ic.HelpPanel.AddComponent<HelpView>();
        ic.TodoListPanel = W.Go("TodoListPanel", ic.gameObject, false);
        var todo = ic.TodoListPanel.AddComponent<TodoListView>();
        W.Go("MainLine", todo.gameObject).AddComponent<TweenPositionOverride>().enabled = false;
        // Each cross-out starts with a fill of 0 and its fill tween disabled.
        foreach (string n in new[] { "CrossOut1", "CrossOut2", "CrossOut3" })
        {
            GameObject cross = W.Go(n, todo.gameObject);
            cross.AddComponent<TweenFillAmount>().enabled = false;
            cross.AddComponent<UIFilledSprite>().fillAmount = 0f;
        }
        foreach (string n in new[] { "tweenRot1", "tweenRot2", "tweenRot3" }) W.Go(n, todo.gameObject).AddComponent<TweenRotation>().enabled = false;
        ic.PausePanel = W.Go("PausePanel", ic.gameObject, false);
        W.Kids(ic.PausePanel, "Resume", "Restart", "Levels");
        // Each toggle gets a checkbox and a component whose type has the same name as the object.
        foreach (string n in new[] { "SoundToggle", "MusicToggle" })
        {
            GameObject toggle = W.Go(n, ic.PausePanel);
            toggle.AddComponent<UICheckbox>();
            toggle.AddComponent(W.Game.GetType(n));
        }
        ic.EndDialogPanel = EndDialog(ic.gameObject);

        W.Add<CountingBeforStart>(ui, "CountingBeforStart");
        Coins(ui);
        GetCoins(ui);
        var fire = W.Add<FireworkView>(ui, "Fire Camera");
        fire.gameObject.AddComponent<Camera>().enabled = false;
        // The Firework prefab is built once and kept in a static field for later race loads; its
        // Sparks child starts inactive.
        if (!Firework) W.Go("Sparks", Firework = W.Prefab("Firework"), false);
        fire.ParticleExamples = new[] { Firework };

        // the cars
        Car(W.Go("Car", tag: "Car", x: 0, y: 1), bars);
        if (race)
            for (int i = 1; i <= 3; i++)
            {
                // The cast holds because Car adds an AIController whenever bars is null.
                var ai = Car(W.Go("AI_" + i + "_car_" + i, tag: "CarEnemy1_" + i, x: i * 3, y: 1), null) as AIController;
                ai.MaxDistanse = 20; ai.MinDistanse = 5;
            }
        var ghosts = W.Go("InstShadow").AddComponent<InstShadow>();
        // Five ghosts, for indexes 0 to 4.
        ghosts.shadowPrefs = Enumerable.Range(0, 5).Select(Ghost).ToArray();
    }

    static CarController Car(GameObject car, PowerBars bars)
    {
        // A non-null bars marks the player car. The components above the early return go on every
        // car; the rest go only on the player's.
        bool player = bars != null;
        car.AddComponent<Rigidbody>();
        car.AddComponent<BoxCollider>();
        var controller = player ? car.AddComponent<CarController>() : car.AddComponent<AIController>();
        var engine = car.AddComponent<CarEngineController>();
        var turbo = car.AddComponent<CarTurboController>();
        var health = car.AddComponent<CarHealthController>();
        var skiner = car.AddComponent<CarSkiner>();
        var wheels = new List<Rigidbody>();
        foreach (string n in new[] { "WheelF", "WheelB" })
        {
            // The front wheel sits at x 1 and the back wheel at x -1, both at y -0.5 and tagged
            // CarWheels.
            GameObject wheel = W.Go(n, car, tag: "CarWheels", x: n == "WheelF" ? 1 : -1, y: -0.5f);
            wheels.Add(wheel.AddComponent<Rigidbody>());
            wheel.AddComponent<WheelCollider>();
            wheel.AddComponent<CarBackWheelTrigger>();
            wheel.AddComponent<UISprite>();
        }
        W.Set(engine, "_wheelsBodies", wheels);
        W.Set(engine, "_maxAcceleration", 10f);
        W.Set(engine, "_maxSpeed", 30f);
        skiner.wheels = wheels.Select(w => w.GetComponent<UISprite>()).ToArray();
        // The Explosion prefab is built on first use and shared by every car afterwards.
        controller.prefabExplore = Explosion ? Explosion : Explosion = W.Prefab("Explosion");
        if (!player) return controller;

        health.HealthBar = bars.HealthSlider;
        turbo.turboSlider = bars.TurboSlider;
        health.IsSkinChange = true;
        var skin = car.AddComponent<CarSkinController>();
        skin.crashSkinTextures = new[] { new Texture { name = "crash_0" }, new Texture { name = "crash_1" }, new Texture { name = "crash_2" } };
        skin.dirtySkinTextures = new[] { new Texture { name = "dirty_0" } };
        var sound = car.AddComponent<CarAudioController>();
        W.Set(sound, "_crashPlayList", new List<string> { "crash00", "crash01" });
        W.Set(sound, "_enginePlayList", new List<string> { "engineStart00", "engineHold00", "engineStop00" });
        // wheels[1] is WheelB, the back wheel.
        car.AddComponent<CarShadowSaver>().OneWheel = wheels[1].transform;
        var upgrade = new CarSettings.CarUpgrade { Name = "Health" };
        // A single Health upgrade with one level of 100.
        upgrade.UpgradesData.Add(new CarSettings.CarUpgradeData(100f));
        car.AddComponent<CarSettings>().Upgrades.Add(upgrade);
        return controller;
    }

    /// <summary>
    /// Static, so these prefabs survive from one scene build to the next.
    /// </summary>
    static GameObject Explosion, Firework;
    static readonly GameObject[] Ghosts = new GameObject[5];

    // the ghost of car i: a prefab InstShadow copies
    static GameObject Ghost(int i)
    {
        // Each ghost is built once and reused on later calls for the same index.
        if (Ghosts[i]) return Ghosts[i];
        GameObject g = Ghosts[i] = W.Prefab("Ghost" + i, "CarShadow");
        g.AddComponent<CarSkiner>();
        var shadow = g.AddComponent<CarShadowController>();
        shadow.Wheels = new[] { "WheelF", "WheelB" }.Select(n => W.Add<UISprite>(g, n).transform).ToArray();
        // Must follow the Wheels assignment: the skinner gets the sprites on the shadow's wheel
        // objects.
        g.GetComponent<CarSkiner>().wheels = shadow.Wheels.Select(w => w.GetComponent<UISprite>()).ToArray();
        // Runs only on the first build, because later calls return the cached ghost.
        W.Fill(g);
        return g;
    }

    static GameObject EndDialog(GameObject parent)
    {
        // The end dialog and its children start inactive.
        GameObject d = W.Go("EndDialogPanel", parent, false);
        var view = d.AddComponent<EndDialogView>();
        view.speed = 500;
        var stars = W.Add<DialogStars>(d, "Stars");
        // Each of the three star entries of DialogStars gets its own DialogStar object with a star
        // sprite, a disabled animation and a content sprite.
        foreach (DialogStars.StarClass s in new[] { stars.star1, stars.star2, stars.star3 })
        {
            GameObject star = W.Go("DialogStar", stars.gameObject);
            s.starSprite = star.AddComponent<UISprite>();
            star.AddComponent<UISpriteAnimation>().enabled = false;
            s.contentSprite = W.Add<UISprite>(star, "Content");
            s.contentSprite.gameObject.AddComponent<HideGOForSeconds>();
        }
        W.Set(view, "_stars", stars);
        W.Go("_shopAvailable", d, false);
        W.Set(view, "_restartButton", W.Go("Restart", d, x: -100));
        W.Set(view, "_nextButton", W.Go("Next", d, x: 100));
        W.Go("Levels", d);
        W.Go("Shop", d);
        // The ad window starts inactive at x = -300, with a to_pos_x of 0.
        var ad = W.Add<AdvertisingWindow>(d, "AdvertisingWindow", false, x: -300);
        ad.gameObject.AddComponent<BoxCollider>();
        ad.to_pos_x = 0;
        W.Go("downloadObjs", ad.gameObject, false);
        W.Set(view, "_advertising", ad);
        // The bonus labels and the dialog hold references to each other.
        var bonus = view._dialogBonus = W.Add<DialogBonusLabels>(d, "BonusLabels");
        bonus._lvlEndDialog = view;
        W.Add<UILabel>(W.Go("labelText", bonus.gameObject, false), "Label");
        // One inactive sprite per bonus kind, plus the no_extras and 2x labels below.
        foreach (string n in new[] { "time", "starsCollect", "stars", "flip", "backFlip", "frontFlip", "doubleFlip",
                     "doubleFrontFlip", "doubleBackFlip", "airTime", "leadTime" })
            W.Add<UISprite>(bonus.gameObject, n, false);
        W.Add<UILabel>(bonus.gameObject, "no_extras", false);
        W.Add<UILabel>(bonus.gameObject, "_2xLabel", false).text = "2x";
        return d;
    }
}
