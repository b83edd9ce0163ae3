/*
 * Keeps the player's progress in memory and in PlayerPrefs: the levels of two packs, the four cars
 * with skins and gadgets, coins and the active car. Awake loads both parts, falling back to a
 * fresh start (pack 1 level 1 open, car 1 bought) when a key is missing. Each part is one string
 * of space-separated fields in '|'-terminated records, written by the Save methods and read back
 * field by field in the same order. Cars, packs, levels and missions are 1-based from outside and
 * shifted to 0-based arrays here.
 */
using System.Globalization;
using UnityEngine;

public class ProgressManager : Singleton<ProgressManager>
{
    public class CarInfo
    {
        public bool Buyed;
        public int Sticker;
        public int Wheels;
        public int Color_;
        public bool Magnetics;
        public bool DoubleTurbo;
        public bool Multiplier;
    }

    public class LevelInfo
    {
        public bool isOpened;
        public float TimeRecord;
        public float GhostTimeRecord;

        /// <summary>
        /// Index 0 is unused so that missions can be addressed 1 to 3 directly.
        /// </summary>
        private bool[] _missions = new bool[4];

        public bool MissionIsComplete(int i) { return _missions[i]; }

        public void SetMissionAsComplete(int i) { _missions[i] = true; }

        public bool Mission1IsComplete { get { return _missions[1]; } }
        public bool Mission2IsComplete { get { return _missions[2]; } }
        public bool Mission3IsComplete { get { return _missions[3]; } }
    }

    private const int PacksCount = 2;
    private const int LevelsCount = 12;
    private const int CarsCount = 4;
    private const int GadgetPrice = 5000; // the shop's price of a gadget in coins (web player)

    // PlayerPrefs keys
    public string FileAchiPath { get { return "AchiProgress"; } }
    public string FileDailyPath { get { return "DailyProgress"; } }
    private const string FileLevelsPath = "LevelsProgress";
    private const string FileShopPath = "ShopProgress";

    private char SEP = ' ';
    private char SEPS = '|';

    /// <summary>
    /// Indexed [pack - 1, level - 1]; Level(pack, n) does the shift.
    /// </summary>
    private LevelInfo[,] _levels;
    private CarInfo[] _cars;

    public int Coins { get; set; }
    public int ActiveCar { get; set; }
    public int ActivePack = 1;
    public bool FocusedOnPacks = true;
    public int FocusedOnGadget;

    void Awake()
    {
        LoadLevelsProgress();
        LoadShopProgress();
    }

    public CarInfo Car() { return Car(ActiveCar); }

    /// <summary>
    /// Cars are numbered from 1, so Car(1) is _cars[0].
    /// </summary>
    public CarInfo Car(int i) { return _cars[i - 1]; }

    public LevelInfo Level(int n) { return Level(ActivePack, n); }

    public LevelInfo Level(int pack, int n) { return _levels[pack - 1, n - 1]; }

    // the levels raced against AI cars, the same in every pack (LevelData.TypeIsNormal is the opposite); 0 is no level
    public bool isRace(int level) { return level > 0 && level % 2 == 0; }

    public int GetPackStars(int pack)
    {
        int stars = 0;
        // A pack beyond the two known ones has no stars; otherwise each completed mission is one
        // star, up to 36 per pack.
        if (pack <= PacksCount)
            for (int n = 1; n <= LevelsCount; n++)
                for (int i = 1; i <= 3; i++)
                    if (Level(pack, n).MissionIsComplete(i)) stars++;
        return stars;
    }

    public int GetAllPackStars
    {
        get
        {
            int stars = 0;
            for (int p = 1; p <= PacksCount; p++) stars += GetPackStars(p);
            return stars;
        }
    }

    public bool EnoughStarsToOpenPack(int pack)
    {
        // The threshold comes from the GameOps config and is compared with the stars of every pack
        // together.
        return GetAllPackStars >= Managers.GameOps.GetPackStars(pack);
    }

    // the coins buy a gadget (sold for coins on the web player) that a car doesn't have yet
    public bool ShopUpgradeAvailable
    {
        get
        {
            // Buying gadgets for coins applies only on the web player; it needs at least 5000
            // coins and one car missing any gadget.
            if (!Managers.isWebPlayer || Coins < GadgetPrice) return false;
            foreach (CarInfo c in _cars)
                if (!c.Magnetics || !c.DoubleTurbo || !c.Multiplier) return true;
            return false;
        }
    }

    public void OpenLevels()
    {
        foreach (LevelInfo l in _levels) l.isOpened = true;
        SaveLevelsProgress();
    }

    // a new game: levels (and their ghosts), coins, cars and gadgets, achievements and the daily bonus start over
    public void Reset()
    {
        PlayerPrefs.DeleteKey(FileLevelsPath);
        PlayerPrefs.DeleteKey(FileShopPath);
        // Ghost records use one key per level, such as "1_03_GhostRecord" for pack 1, level 3.
        for (int p = 1; p <= PacksCount; p++)
            for (int n = 1; n <= LevelsCount; n++)
                PlayerPrefs.DeleteKey(p + "_" + n.ToString("00") + "_GhostRecord");
        // With the keys gone, loading rebuilds the defaults.
        LoadLevelsProgress();
        LoadShopProgress();
        ActivePack = 1;
        FocusedOnPacks = true;
        FocusedOnGadget = 0;

        Managers.Achievements.ResetAchiProgress();

        DailyBonusManager daily = FindObjectOfType(typeof(DailyBonusManager)) as DailyBonusManager;
        // A DailyBonusManager in the scene resets and reloads its own state; without one, only its
        // saved key is deleted.
        if (daily != null)
        {
            daily.ResetDailyProgress();
            daily.LoadDailyProgress();
        }
        else
            PlayerPrefs.DeleteKey(FileDailyPath);
    }

    // level: "isOpened mission1 mission2 mission3 TimeRecord GhostTimeRecord|", pack 1 levels 1-12, then pack 2
    public void SaveLevelsProgress()
    {
        string sInformationToSave = string.Empty;
        // foreach over the 2D array walks pack 1 levels 1 to 12, then pack 2, the order
        // LoadLevelsProgress expects.
        foreach (LevelInfo l in _levels)
        {
            // Invariant culture keeps '.' as the decimal point so the floats parse back in any
            // locale; bools are written as "True" or "False".
            sInformationToSave += string.Format(CultureInfo.InvariantCulture, "{0}{6}{1}{6}{2}{6}{3}{6}{4}{6}{5}{7}",
                l.isOpened, l.Mission1IsComplete, l.Mission2IsComplete, l.Mission3IsComplete, l.TimeRecord, l.GhostTimeRecord, SEP, SEPS);
        }
        PlayerPrefs.SetString(FileLevelsPath, sInformationToSave);
    }

    public void LoadLevelsProgress()
    {
        _levels = new LevelInfo[PacksCount, LevelsCount];
        for (int p = 0; p < PacksCount; p++)
            for (int n = 0; n < LevelsCount; n++)
                _levels[p, n] = new LevelInfo();
        _levels[0, 0].isOpened = true;

        if (!PlayerPrefs.HasKey(FileLevelsPath))
            return;

        // The trailing '|' leaves an empty last element, which the loop never reads since it stops
        // after 24 records.
        string[] informationLevels = PlayerPrefs.GetString(FileLevelsPath).Split(SEPS);
        for (int i = 0; i < PacksCount * LevelsCount; i++)
        {
            string[] keys = informationLevels[i].Split(SEP);
            // Record i maps to pack i / 12 and level i % 12: record 13 is pack 2, level 2.
            LevelInfo l = _levels[i / LevelsCount, i % LevelsCount];
            l.isOpened = bool.Parse(keys[0]);
            // Only true values are applied, since each new LevelInfo starts with all missions
            // incomplete.
            for (int m = 1; m <= 3; m++)
                if (bool.Parse(keys[m])) l.SetMissionAsComplete(m);
            l.TimeRecord = float.Parse(keys[4], CultureInfo.InvariantCulture);
            l.GhostTimeRecord = float.Parse(keys[5], CultureInfo.InvariantCulture);
        }
    }

    // "Coins ActiveCar|" then a car: "Buyed Sticker Wheels Color_ Magnetics DoubleTurbo Multiplier|", cars 1-4
    public void SaveShopProgress()
    {
        // Only ints and bools are written here, so no culture setting is needed to read them back.
        string sInformationToSave = string.Format("{0}{1}{2}{3}", Coins, SEP, ActiveCar, SEPS);
        foreach (CarInfo c in _cars)
        {
            sInformationToSave += string.Format("{0}{7}{1}{7}{2}{7}{3}{7}{4}{7}{5}{7}{6}{8}",
                c.Buyed, c.Sticker, c.Wheels, c.Color_, c.Magnetics, c.DoubleTurbo, c.Multiplier, SEP, SEPS);
        }
        PlayerPrefs.SetString(FileShopPath, sInformationToSave);
    }

    public void LoadShopProgress()
    {
        Coins = 0;
        ActiveCar = 1;
        _cars = new CarInfo[CarsCount];
        for (int i = 0; i < CarsCount; i++)
            _cars[i] = new CarInfo();
        _cars[0].Buyed = true;

        if (!PlayerPrefs.HasKey(FileShopPath))
            return;

        string[] informationShop = PlayerPrefs.GetString(FileShopPath).Split(SEPS);
        // The first record holds coins and the active car; records 1 to 4 are the cars.
        string[] keys = informationShop[0].Split(SEP);
        Coins = int.Parse(keys[0]);
        ActiveCar = int.Parse(keys[1]);
        for (int i = 0; i < CarsCount; i++)
        {
            keys = informationShop[i + 1].Split(SEP);
            CarInfo c = _cars[i];
            c.Buyed = bool.Parse(keys[0]);
            c.Sticker = int.Parse(keys[1]);
            c.Wheels = int.Parse(keys[2]);
            c.Color_ = int.Parse(keys[3]);
            c.Magnetics = bool.Parse(keys[4]);
            c.DoubleTurbo = bool.Parse(keys[5]);
            c.Multiplier = bool.Parse(keys[6]);
        }
    }
}
