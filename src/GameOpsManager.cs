/*
 * Holds the GameOps configuration and reports game events to the GameOps service. Awake parses a
 * config bundled in Resources and fills the achievement rewards from it, so values exist before
 * the service answers. Start subscribes to config loads and initialises the service with that
 * config and the player's coins. A config that arrives later replaces the bundled one and refills
 * the rewards, and the getters always read whichever config is current.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class GameOpsManager : Singleton<GameOpsManager>
{
    /// <summary>
    /// InitAchi fills each public field from the achievements entry of the same name, so field
    /// names must match the config keys.
    /// </summary>
    public class Rewards
    {
        public int CarCollector, RookieStuntman, SemiProStuntman, StuntMaster, RichMan, FatCat, Tycoon, Persistent,
                   Racer, Lightning, Champion, StarCollector, DoubleFlip, TripleFlip, QuadrupleFlip;
    }

    public JSONObject Config { get; private set; }
    public bool isGameOps { get { return Config != null; } }
    public Rewards AchiRewards = new Rewards();

    void Awake()
    {
        Config = JSONObject.Parse(Resources.Load<TextAsset>("gameops_config").text);
        InitAchi();
    }

    void Start()
    {
        GameOps.onConfigLoad += OnConfigLoad;
        JSONObject gameState = new JSONObject();
        gameState.Add("coins", (double)Managers.Progress.Coins);
        GameOps.Init("com.lorvizo.desktop", "1.0", Config, gameState);
    }

    void OnConfigLoad(JSONObject config)
    {
        Config = config;
        InitAchi();
    }

    public void InitAchi()
    {
        JSONObject achi = Config.GetObject("achievements");
        // Reflection walks every public instance field of Rewards; each number is truncated to
        // int, so 2.9 becomes 2.
        foreach (var field in typeof(Rewards).GetFields())
            field.SetValue(AchiRewards, (int)achi.GetNumber(field.Name));
    }

    public int GetCarParam(string car, string key)
    {
        // Reads ai_cars, then the car's entry, then the key's number, truncated to int.
        return (int)Config.GetObject("ai_cars").GetObject(car).GetNumber(key);
    }

    public int GetCarParam(string car, string key, string sub)
    {
        // Same path with one more nested object: ai_cars, then the car, then key, then sub.
        return (int)Config.GetObject("ai_cars").GetObject(car).GetObject(key).GetNumber(sub);
    }

    public int GetDailyReward(int day)
    {
        // Days are keyed by their number as text, so day 3 reads the entry "3".
        return (int)Config.GetObject("daily_rewards").GetNumber(day.ToString());
    }

    public double GetDailyTime()
    {
        return Config.GetNumber("daily_time_minutes");
    }

    public int GetBonusPriceOfPack(int pack)
    {
        return (int)Config.GetObject("bonus_price").GetNumber(pack.ToString());
    }

    public int GetPackStars(int pack)
    {
        return (int)Config.GetObject("pack_stars").GetNumber(pack.ToString());
    }

    int LevelNumber
    {
        // Numbers levels across packs at 12 per pack: pack 2, level 3 gives 15.
        get { return (Managers.Progress.ActivePack - 1) * 12 + Managers.Race.Level.Number; }
    }

    public void LevelStarted()
    {
        GameOps.LevelStarted(LevelNumber);
    }

    public void LevelEnded(bool isWin, int score)
    {
        GameOps.LevelEnded(LevelNumber, isWin, "score", score);
    }

    public void Settings(bool soundChanged, string soundState, bool musicChanged, string musicState, bool creditsViewed,
                         bool resetViewed, bool resetPressed, bool languageChanged, string languageState)
    {
        // After the event name, arguments go as alternating key and value pairs.
        GameOps.ReportEvent("settings", "sound_changed", Flag(soundChanged), "sound_state", soundState,
                            "music_changed", Flag(musicChanged), "music_state", musicState,
                            "credits_viewed", Flag(creditsViewed), "reset_viewed", Flag(resetViewed),
                            "reset_pressed", Flag(resetPressed),
                            "language_changed", Flag(languageChanged), "language_state", languageState);
    }

    // GameOps sends strings, ints, doubles and objects only: flags go as "true"/"false", as its own "won" does
    string Flag(bool value)
    {
        return value.ToString().ToLower();
    }

    public void Facebook()
    {
        GameOps.ReportEvent("facebook");
    }

    public void Twitter()
    {
        GameOps.ReportEvent("twitter");
    }

    public void Achievements(int time)
    {
        GameOps.ReportEvent("achievements", "time", time);
    }
}
