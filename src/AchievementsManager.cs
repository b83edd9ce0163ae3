/*
 * Tracks fifteen fixed achievements, each an AAchievement holding a completion flag, a progress
 * count, a target and a pending-reward flag. Gameplay code reports events through the Add methods.
 * These update progress and, when a target is reached, call Complete, which marks the reward as
 * pending, saves through Managers.Achievements and can show a popup. All state is kept as one
 * delimited string in PlayerPrefs under Managers.Progress.FileAchiPath, and SaveAchiProgress,
 * LoadAchiProgress and ResetAchiProgress must agree on the record order. Start sets the targets
 * before loading because targets are never saved, and SetIsCollect claims a reward by name,
 * credits coins from Managers.GameOps.AchiRewards and refreshes the AchievementsView.
 */
using System;
using UnityEngine;

/// <summary>
/// Holds the fifteen achievement instances as public fields. GetCollectedByName, SetIsCollect,
/// GetAchiReward and ShowMassage each map the same fifteen name strings onto these fields. Adding
/// an achievement therefore needs a field, a target in Init, a save and load record at the same
/// position, and a case in each switch.
/// </summary>
public class AchievementsManager : Singleton<AchievementsManager>
{
    /// <summary>
    /// Per-achievement state. isComplete stops further counting in the Add methods, needToCollected
    /// marks a reward not yet claimed, and current is compared against target to decide completion.
    /// </summary>
    public class AAchievement
    {
        private bool _isComplete;

        public bool isComplete
        {
            get { return _isComplete; }
            set { _isComplete = value; }
        }

        /// <summary>
        /// True from completion until SetIsCollect credits the reward. It is the only value that
        /// adds an optional third field to the saved record.
        /// </summary>
        private bool _needToCollected;

        public bool needToCollected
        {
            get { return _needToCollected; }
            set { _needToCollected = value; }
        }

        /// <summary>
        /// Not saved or loaded; Init sets it on every Start, so the default of 1 is replaced before
        /// any Add method compares against it.
        /// </summary>
        private int _target = 1;

        public int target
        {
            get { return _target; }
            set { _target = value; }
        }

        /// <summary>
        /// Depending on the achievement, this is either a running count raised by AddCar,
        /// AddFlip(), AddPersistant or AddRace, or the last absolute value passed to AddCoin,
        /// AddStars or AddFlip(int).
        /// </summary>
        private int _current;

        public int current
        {
            get { return _current; }
            set { _current = value; }
        }

        /// <summary>
        /// Sets both flags together so a finished achievement at once has a pending reward, then
        /// rewrites the whole save string. The Add methods check isComplete first, so Complete runs
        /// once per achievement.
        /// </summary>
        public void Complete()
        {
            isComplete = true;
            needToCollected = true;
            Managers.Achievements.SaveAchiProgress();
        }
    }

    /// <summary>
    /// When true, each completion is also written to the Unity console.
    /// </summary>
    bool isDebug = false;
    /// <summary>
    /// When true, each completion calls ShowMassage; if the scene has no popup object, that call
    /// returns without effect.
    /// </summary>
    private bool isPopup = true;
    // Achivments

    public AAchievement CarCollector = new AAchievement();
    public AAchievement RookieStuntman = new AAchievement();
    public AAchievement SemiProStuntman = new AAchievement();
    public AAchievement StuntMaster = new AAchievement();
    public AAchievement RichMan = new AAchievement();
    public AAchievement FatCat = new AAchievement();
    public AAchievement Tycoon = new AAchievement();
    public AAchievement Persistent = new AAchievement();
    public AAchievement Racer = new AAchievement();
    public AAchievement Lightning = new AAchievement();
    public AAchievement Champion = new AAchievement();
    public AAchievement StarCollector = new AAchievement();
    public AAchievement DoubleFlip = new AAchievement();
    public AAchievement TripleFlip = new AAchievement();
    public AAchievement QuadrupleFlip = new AAchievement();

    /// <summary>
    /// Separates the fields inside one achievement record, as in True 3 True.
    /// </summary>
    private char SEP = ' ';
    /// <summary>
    /// Separates records. Changing either separator makes strings already saved split into the
    /// wrong pieces on load.
    /// </summary>
    private char SEPS = '|';

    //Unwatched flag
    private bool _isUnwatchedAchi;
    /// <summary>
    /// Saved as the first record and restored by LoadAchiProgress; ResetAchiProgress sets it back
    /// to False.
    /// </summary>
    public bool IsUnwatchedAchi
    {
        get { return _isUnwatchedAchi; }
        set { _isUnwatchedAchi = value; }
    }

    private AchievementsView _achievementsView;

    /// <summary>
    /// Finds the scene's AchievementsView on first access and caches it. If none exists, the lookup
    /// yields null and runs again on the next access. SetIsCollect uses it to refresh the list and
    /// the coin label.
    /// </summary>
    public AchievementsView view
    {
        get
        {
            if (_achievementsView == null)
            {
                _achievementsView = FindObjectOfType(typeof(AchievementsView)) as AchievementsView;
            }
            return _achievementsView;
        }
        set { _achievementsView = value; }
    }

    /// <summary>
    /// Targets are fixed here and never stored. For example, FatCat needs a score of 25000 passed
    /// to AddCoin, while DoubleFlip needs a count of exactly 2 passed to AddFlip(int).
    /// </summary>
    void Init()
    {
        CarCollector.target = 3;
        RookieStuntman.target = 20;
        SemiProStuntman.target = 50;
        StuntMaster.target = 100;
        RichMan.target = 1000;
        FatCat.target = 25000;
        Tycoon.target = 50000;
        Persistent.target = 10;
        Racer.target = 3;
        Lightning.target = 6;
        Champion.target = 12;
        StarCollector.target = 30;
        DoubleFlip.target = 2;
        TripleFlip.target = 3;
        QuadrupleFlip.target = 4;
    }

    /// <summary>
    /// Init must run before LoadAchiProgress. Loading restores only flags and counts, and the Add
    /// methods compare those counts against the targets Init sets.
    /// </summary>
    void Start()
    {
        Init();
        LoadAchiProgress();
    }

    /// <summary>
    /// Builds one string: the unwatched flag, then one record per achievement in a fixed order,
    /// each followed by a pipe. A record is isComplete, a space and current, plus a space and True
    /// only while a reward is pending. Example: with the flag false and CarCollector complete at 3
    /// with its reward unclaimed, the string starts False|True 3 True|, and an untouched
    /// RookieStuntman adds False 0|.
    /// </summary>
    public void SaveAchiProgress()
    {
        string sInformationToSave = null;
        sInformationToSave = string.Format("{0}", IsUnwatchedAchi);
        sInformationToSave += SEPS;
        // A bool formats as True or False, the text that bool.Parse reads back in
        // LoadAchiProgress.
        sInformationToSave += string.Format("{0}{1}{2}{3}", CarCollector.isComplete, SEP, CarCollector.current, CarCollector.needToCollected ? SEP + "True" : string.Empty);
        sInformationToSave += SEPS;    	
        sInformationToSave += string.Format("{0}{1}{2}{3}", RookieStuntman.isComplete, SEP, RookieStuntman.current, RookieStuntman.needToCollected ? SEP + "True" : string.Empty);
        sInformationToSave += SEPS;   		
        sInformationToSave += string.Format("{0}{1}{2}{3}", SemiProStuntman.isComplete, SEP, SemiProStuntman.current, SemiProStuntman.needToCollected ? SEP + "True" : string.Empty);
        sInformationToSave += SEPS;   		
        sInformationToSave += string.Format("{0}{1}{2}{3}", StuntMaster.isComplete, SEP, StuntMaster.current, StuntMaster.needToCollected ? SEP + "True" : string.Empty);
        sInformationToSave += SEPS;   		
        sInformationToSave += string.Format("{0}{1}{2}{3}", RichMan.isComplete, SEP, RichMan.current, RichMan.needToCollected ? SEP + "True" : string.Empty);
        sInformationToSave += SEPS;   		
        sInformationToSave += string.Format("{0}{1}{2}{3}", FatCat.isComplete, SEP, FatCat.current, FatCat.needToCollected ? SEP + "True" : string.Empty);
        sInformationToSave += SEPS;   		
        sInformationToSave += string.Format("{0}{1}{2}{3}", Tycoon.isComplete, SEP, Tycoon.current, Tycoon.needToCollected ? SEP + "True" : string.Empty);
        sInformationToSave += SEPS;    		
        sInformationToSave += string.Format("{0}{1}{2}{3}", Persistent.isComplete, SEP, Persistent.current, Persistent.needToCollected ? SEP + "True" : string.Empty);
        sInformationToSave += SEPS;   		
        sInformationToSave += string.Format("{0}{1}{2}{3}", Racer.isComplete, SEP, Racer.current, Racer.needToCollected ? SEP + "True" : string.Empty);
        sInformationToSave += SEPS;    		
        sInformationToSave += string.Format("{0}{1}{2}{3}", Lightning.isComplete, SEP, Lightning.current, Lightning.needToCollected ? SEP + "True" : string.Empty);
        sInformationToSave += SEPS;   		
        sInformationToSave += string.Format("{0}{1}{2}{3}", Champion.isComplete, SEP, Champion.current, Champion.needToCollected ? SEP + "True" : string.Empty);
        sInformationToSave += SEPS;    		
        sInformationToSave += string.Format("{0}{1}{2}{3}", StarCollector.isComplete, SEP, StarCollector.current, StarCollector.needToCollected ? SEP + "True" : string.Empty);
        sInformationToSave += SEPS;    		
        sInformationToSave += string.Format("{0}{1}{2}{3}", DoubleFlip.isComplete, SEP, DoubleFlip.current, DoubleFlip.needToCollected ? SEP + "True" : string.Empty);
        sInformationToSave += SEPS;    		
        sInformationToSave += string.Format("{0}{1}{2}{3}", TripleFlip.isComplete, SEP, TripleFlip.current, TripleFlip.needToCollected ? SEP + "True" : string.Empty);
        sInformationToSave += SEPS;   		
        sInformationToSave += string.Format("{0}{1}{2}{3}", QuadrupleFlip.isComplete, SEP, QuadrupleFlip.current, QuadrupleFlip.needToCollected ? SEP + "True" : string.Empty);
        // This final pipe leaves an empty trailing piece when the string is split on load.
        sInformationToSave += SEPS;

        // Replaces the previous save under the same key in one call.
        PlayerPrefs.SetString(Managers.Progress.FileAchiPath, sInformationToSave);
    }

    /// <summary>
    /// Restores flags and counts into the existing AAchievement objects and leaves targets
    /// untouched. Records are read by position: piece 1 is CarCollector and piece 15 is
    /// QuadrupleFlip, matching the order in SaveAchiProgress. If the key is missing, all in-memory
    /// values stay as they were.
    /// </summary>
    public void LoadAchiProgress()
    {
        // Проверка на существование сохранения
        // Если оно отсутствует, выходим из функции
        if (!PlayerPrefs.HasKey(Managers.Progress.FileAchiPath))
            return;

        // Если сохранение существует, то считываем строку из него
        string sInformationToReaded = null;
        sInformationToReaded = PlayerPrefs.GetString(Managers.Progress.FileAchiPath);

        if (sInformationToReaded == null)
            return;

        // Делим данную строку по каждому знаку |
        // У нас должно получиться 16 строк, так как мы записали UnwatchedFlag + 15 ачивок
        string[] informationAchi = sInformationToReaded.Split(new char[] { SEPS });

        // Дальше надо разделить данные по каждому пробелу
        // В каждой строке 1-е слово - Флаг завершения, 2-е - прогресс, 3-е (необязательное) - флаг награды
        string tempAchi = null;
        string[] keysAchi = new string[4];

        // Разделяем первую строку по Флагу 
        keysAchi = informationAchi[0].Split(new char[] { SEP});
        if (keysAchi.Length == 0)
            return;

        // И затем Устанавливаем данные Флага 
        IsUnwatchedAchi = bool.Parse(keysAchi[0]);

        // Устанавливаем данные каждой ачивки
        tempAchi = informationAchi[1];
        if (tempAchi == null)
            return;

        keysAchi = tempAchi.Split(new char[] { SEP});

        CarCollector.isComplete = bool.Parse(keysAchi[0]);
        CarCollector.current = int.Parse(keysAchi[1]);
        // A record with two fields means no reward is pending, so the flag is cleared rather than
        // left at its previous value. Example: False 0 splits into two pieces and gives false.
        CarCollector.needToCollected = keysAchi.Length >= 3 ? bool.Parse(keysAchi[2]) : false;

        tempAchi = informationAchi[2];
        if (tempAchi == null)
            return;

        keysAchi = tempAchi.Split(new char[] { SEP});

        RookieStuntman.isComplete = bool.Parse(keysAchi[0]);
        RookieStuntman.current = int.Parse(keysAchi[1]);
        RookieStuntman.needToCollected = keysAchi.Length >= 3 ? bool.Parse(keysAchi[2]) : false;

        tempAchi = informationAchi[3];
        if (tempAchi == null)
            return;

        keysAchi = tempAchi.Split(new char[] { SEP });

        SemiProStuntman.isComplete = bool.Parse(keysAchi[0]);
        SemiProStuntman.current = int.Parse(keysAchi[1]);
        SemiProStuntman.needToCollected = keysAchi.Length >= 3 ? bool.Parse(keysAchi[2]) : false;

        tempAchi = informationAchi[4];
        if (tempAchi == null)
            return;

        keysAchi = tempAchi.Split(new char[] { SEP });

        StuntMaster.isComplete = bool.Parse(keysAchi[0]);
        StuntMaster.current = int.Parse(keysAchi[1]);
        StuntMaster.needToCollected = keysAchi.Length >= 3 ? bool.Parse(keysAchi[2]) : false;

        tempAchi = informationAchi[5];
        if (tempAchi == null)
            return;

        keysAchi = tempAchi.Split(new char[] { SEP});

        RichMan.isComplete = bool.Parse(keysAchi[0]);
        RichMan.current = int.Parse(keysAchi[1]);
        RichMan.needToCollected = keysAchi.Length >= 3 ? bool.Parse(keysAchi[2]) : false;

        tempAchi = informationAchi[6];
        if (tempAchi == null)
            return;

        keysAchi = tempAchi.Split(new char[] { SEP });

        FatCat.isComplete = bool.Parse(keysAchi[0]);
        FatCat.current = int.Parse(keysAchi[1]);
        FatCat.needToCollected = keysAchi.Length >= 3 ? bool.Parse(keysAchi[2]) : false;

        tempAchi = informationAchi[7];
        if (tempAchi == null)
            return;

        keysAchi = tempAchi.Split(new char[] { SEP });

        Tycoon.isComplete = bool.Parse(keysAchi[0]);
        Tycoon.current = int.Parse(keysAchi[1]);
        Tycoon.needToCollected = keysAchi.Length >= 3 ? bool.Parse(keysAchi[2]) : false;

        tempAchi = informationAchi[8];
        if (tempAchi == null)
            return;

        keysAchi = tempAchi.Split(new char[] { SEP });

        Persistent.isComplete = bool.Parse(keysAchi[0]);
        Persistent.current = int.Parse(keysAchi[1]);
        Persistent.needToCollected = keysAchi.Length >= 3 ? bool.Parse(keysAchi[2]) : false;

        tempAchi = informationAchi[9];
        if (tempAchi == null)
            return;

        keysAchi = tempAchi.Split(new char[] { SEP });

        Racer.isComplete = bool.Parse(keysAchi[0]);
        Racer.current = int.Parse(keysAchi[1]);
        Racer.needToCollected = keysAchi.Length >= 3 ? bool.Parse(keysAchi[2]) : false;

        tempAchi = informationAchi[10];
        if (tempAchi == null)
            return;

        keysAchi = tempAchi.Split(new char[] { SEP });

        Lightning.isComplete = bool.Parse(keysAchi[0]);
        Lightning.current = int.Parse(keysAchi[1]);
        Lightning.needToCollected = keysAchi.Length >= 3 ? bool.Parse(keysAchi[2]) : false;

        tempAchi = informationAchi[11];
        if (tempAchi == null)
            return;

        keysAchi = tempAchi.Split(new char[] { SEP });

        Champion.isComplete = bool.Parse(keysAchi[0]);
        Champion.current = int.Parse(keysAchi[1]);
        Champion.needToCollected = keysAchi.Length >= 3 ? bool.Parse(keysAchi[2]) : false;

        tempAchi = informationAchi[12];
        if (tempAchi == null)
            return;

        keysAchi = tempAchi.Split(new char[] { SEP });

        StarCollector.isComplete = bool.Parse(keysAchi[0]);
        StarCollector.current = int.Parse(keysAchi[1]);
        StarCollector.needToCollected = keysAchi.Length >= 3 ? bool.Parse(keysAchi[2]) : false;

        tempAchi = informationAchi[13];
        if (tempAchi == null)
            return;

        keysAchi = tempAchi.Split(new char[] { SEP });

        DoubleFlip.isComplete = bool.Parse(keysAchi[0]);
        DoubleFlip.current = int.Parse(keysAchi[1]);
        DoubleFlip.needToCollected = keysAchi.Length >= 3 ? bool.Parse(keysAchi[2]) : false;

        tempAchi = informationAchi[14];
        if (tempAchi == null)
            return;

        keysAchi = tempAchi.Split(new char[] { SEP });

        TripleFlip.isComplete = bool.Parse(keysAchi[0]);
        TripleFlip.current = int.Parse(keysAchi[1]);
        TripleFlip.needToCollected = keysAchi.Length >= 3 ? bool.Parse(keysAchi[2]) : false;

        // Index 15 is the last piece read; the empty piece after the trailing pipe is never
        // touched.
        tempAchi = informationAchi[15];
        if (tempAchi == null)
            return;

        keysAchi = tempAchi.Split(new char[] { SEP });

        QuadrupleFlip.isComplete = bool.Parse(keysAchi[0]);
        QuadrupleFlip.current = int.Parse(keysAchi[1]);
        QuadrupleFlip.needToCollected = keysAchi.Length >= 3 ? bool.Parse(keysAchi[2]) : false;
    }

    /// <summary>
    /// Writes a save with the unwatched flag False and every achievement as False 0, with no reward
    /// field, then reads it back. The load clears isComplete, current and needToCollected for all
    /// fifteen achievements, so memory and PlayerPrefs match. Targets are not affected.
    /// </summary>
    public void ResetAchiProgress()
    {
        string sInformationToSave = null;
        // This is the same text bool.ToString produces, so the reset record parses like a normal
        // save.
        sInformationToSave = string.Format("{0}", "False");
        sInformationToSave += SEPS;

        // Runs fifteen times, once per record, and the count must equal the number of records
        // LoadAchiProgress reads.
        for (int i = 1; i <= 15; i++)
        {
            sInformationToSave += "False" + SEP + "0";
            sInformationToSave += SEPS;
        }

        PlayerPrefs.SetString(Managers.Progress.FileAchiPath, sInformationToSave);

        LoadAchiProgress();
    }

    /// <summary>
    /// Reports whether a reward is waiting to be claimed for the named achievement; a name matching
    /// no case returns false.
    /// </summary>
    public bool GetCollectedByName(string name)
    {
        bool answer = false;
        switch (name)
        {
            case "CarCollector":
                answer = CarCollector.needToCollected;
                break;
            case "RookieStuntman":
                answer = RookieStuntman.needToCollected;
                break;
            case "SemiProStuntman":
                answer = SemiProStuntman.needToCollected;
                break;
            case "StuntMaster":
                answer = StuntMaster.needToCollected;
                break;
            case "RichMan":
                answer = RichMan.needToCollected;
                break;
            case "FatCat":
                answer = FatCat.needToCollected;
                break;
            case "Tycoon":
                answer = Tycoon.needToCollected;
                break;
            case "Persistent":
                answer = Persistent.needToCollected;
                break;
            case "Racer":
                answer = Racer.needToCollected;
                break;
            case "Lightning":
                answer = Lightning.needToCollected;
                break;
            case "Champion":
                answer = Champion.needToCollected;
                break;
            case "StarCollector":
                answer = StarCollector.needToCollected;
                break;
            case "DoubleFlip":
                answer = DoubleFlip.needToCollected;
                break;
            case "TripleFlip":
                answer = TripleFlip.needToCollected;
                break;
            case "QuadrupleFlip":
                answer = QuadrupleFlip.needToCollected;
                break;
        }
        return answer;
    }

    /// <summary>
    /// Claims the named reward. It adds the value from GetAchiReward to Managers.Progress.Coins and
    /// clears the pending flag. It then saves both achievement and shop progress before refreshing
    /// the view, so both saved strings show the claim.
    /// </summary>
    public void SetIsCollect(string name)
    {
        switch (name)
        {
            case "CarCollector":
                Managers.Progress.Coins += GetAchiReward(name);
                CarCollector.needToCollected = false;
                break;
            case "RookieStuntman":
                Managers.Progress.Coins += GetAchiReward(name);
                RookieStuntman.needToCollected = false;
                break;
            case "SemiProStuntman":
                Managers.Progress.Coins += GetAchiReward(name);
                SemiProStuntman.needToCollected = false;

                break;
            case "StuntMaster":
                Managers.Progress.Coins += GetAchiReward(name);
                StuntMaster.needToCollected = false;
                break;
            case "RichMan":
                Managers.Progress.Coins += GetAchiReward(name);
                RichMan.needToCollected = false;
                break;
            case "FatCat":
                Managers.Progress.Coins += GetAchiReward(name);
                FatCat.needToCollected = false;
                break;
            case "Tycoon":
                Managers.Progress.Coins += GetAchiReward(name);
                Tycoon.needToCollected = false;
                break;
            case "Persistent":
                Managers.Progress.Coins += GetAchiReward(name);
                Persistent.needToCollected = false;
                break;
            case "Racer":
                Managers.Progress.Coins += GetAchiReward(name);
                Racer.needToCollected = false;
                break;
            case "Lightning":
                Managers.Progress.Coins += GetAchiReward(name);
                Lightning.needToCollected = false;
                break;
            case "Champion":
                Managers.Progress.Coins += GetAchiReward(name);
                Champion.needToCollected = false;
                break;
            case "StarCollector":
                Managers.Progress.Coins += GetAchiReward(name);
                StarCollector.needToCollected = false;
                break;
            case "DoubleFlip":
                Managers.Progress.Coins += GetAchiReward(name);
                DoubleFlip.needToCollected = false;
                break;
            case "TripleFlip":
                Managers.Progress.Coins += GetAchiReward(name);
                TripleFlip.needToCollected = false;
                break;
            case "QuadrupleFlip":
                Managers.Progress.Coins += GetAchiReward(name);
                QuadrupleFlip.needToCollected = false;
                break;
        }
        // For a name matching no case, nothing is credited, but the saves, the view refresh, the
        // sound and the label update below still run.
        SaveAchiProgress();
        Managers.Progress.SaveShopProgress();
        view.RefreshAchivs();

        Managers.Audio.Play("shopBuy");
        // Set after the coin addition above, so the label shows the new total.
        view.coinsLabel.text = Managers.Progress.Coins.ToString();
    }

    /// <summary>
    /// Looks up the coin reward for a name in Managers.GameOps.AchiRewards, using the same fifteen
    /// names as the other switches.
    /// </summary>
    public int GetAchiReward(string name)
    {
        switch (name)
        {
            case "CarCollector":
                return Managers.GameOps.AchiRewards.CarCollector;
            case "RookieStuntman":
                return Managers.GameOps.AchiRewards.RookieStuntman;
            case "SemiProStuntman":
                return Managers.GameOps.AchiRewards.SemiProStuntman;
            case "StuntMaster":
                return Managers.GameOps.AchiRewards.StuntMaster;
            case "RichMan":
                return Managers.GameOps.AchiRewards.RichMan;
            case "FatCat":
                return Managers.GameOps.AchiRewards.FatCat;
            case "Tycoon":
                return Managers.GameOps.AchiRewards.Tycoon;
            case "Persistent":
                return Managers.GameOps.AchiRewards.Persistent;
            case "Racer":
                return Managers.GameOps.AchiRewards.Racer;
            case "Lightning":
                return Managers.GameOps.AchiRewards.Lightning;
            case "Champion":
                return Managers.GameOps.AchiRewards.Champion;
            case "StarCollector":
                return Managers.GameOps.AchiRewards.StarCollector;
            case "DoubleFlip":
                return Managers.GameOps.AchiRewards.DoubleFlip;
            case "TripleFlip":
                return Managers.GameOps.AchiRewards.TripleFlip;
            case "QuadrupleFlip":
                return Managers.GameOps.AchiRewards.QuadrupleFlip;
        }
        // Reached only when the name matches no case above.
        return 123;
    }

    /// <summary>
    /// True when at least one achievement has an unclaimed reward; the chain stops at the first
    /// pending one.
    /// </summary>
    public bool HaveNeedToCollect()
    {
        return  CarCollector.needToCollected    ||  
                RookieStuntman.needToCollected  ||  
                SemiProStuntman.needToCollected ||  
                StuntMaster.needToCollected     ||  
                RichMan.needToCollected         ||  
                FatCat.needToCollected          ||  
                Tycoon.needToCollected          ||  
                Persistent.needToCollected      ||  
                Racer.needToCollected           ||  
                Lightning.needToCollected       ||  
                Champion.needToCollected        ||  
                StarCollector.needToCollected   ||  
                DoubleFlip.needToCollected      ||  
                TripleFlip.needToCollected      ||  
                QuadrupleFlip.needToCollected;      
    }

    /// <summary>
    /// Counts one car toward CarCollector, and with a target of 3 the third call completes it.
    /// After completion, further calls return at once.
    /// </summary>
    public void AddCar()
    {
        if (CarCollector.isComplete)
            return;

        // This increment is not saved by itself; it reaches PlayerPrefs through Complete or a
        // later SaveAchiProgress call.
        CarCollector.current += 1;

        if (CarCollector.current >= CarCollector.target)
        {
            // Complete saves the whole progress string, including the count just raised.
            CarCollector.Complete();

            if (isDebug)
                Debug.Log("CarCollector");

            if (isPopup)
                ShowMassage("CarCollector");
        }
    }

    /// <summary>
    /// One flip advances all three stunt achievements together, each until it completes. The three
    /// blocks are independent, so a completed one does not stop the others. Starting from zero, the
    /// 20th call completes RookieStuntman, the 50th SemiProStuntman and the 100th StuntMaster.
    /// </summary>
    public void AddFlip()
    {
        if (!RookieStuntman.isComplete)
        {
            RookieStuntman.current += 1;

            if (RookieStuntman.current >= RookieStuntman.target)
            {
                RookieStuntman.Complete();

                if (isDebug)
                    Debug.Log("RookieStuntman");

                if (isPopup)
                    ShowMassage("RookieStuntman");

            }
        }
        if (!SemiProStuntman.isComplete)
        {
            SemiProStuntman.current += 1;

            if (SemiProStuntman.current >= SemiProStuntman.target)
            {
                SemiProStuntman.Complete();

                if (isDebug)
                    Debug.Log("SemiProStuntman");

                if (isPopup)
                    ShowMassage("SemiProStuntman");
            }
        }
        if (!StuntMaster.isComplete)
        {
            StuntMaster.current += 1;

            if (StuntMaster.current >= StuntMaster.target)
            {
                StuntMaster.Complete();

                if (isDebug)
                    Debug.Log("StuntMaster");

                if (isPopup)
                    ShowMassage("StuntMaster");
            }
        }
    }

    /// <summary>
    /// Unlike the counting methods, score replaces current rather than adding to it, so the caller
    /// passes a total. A later, smaller score lowers current again. Example: AddCoin(30000)
    /// completes RichMan (1000) and FatCat (25000) and leaves Tycoon at 30000 of 50000.
    /// </summary>
    public void AddCoin(int score)
    {
        if (!RichMan.isComplete)
        {
            RichMan.current = score;

            if (RichMan.current >= RichMan.target)
            {
                RichMan.Complete();

                if (isDebug)
                    Debug.Log("RichMan");

                if (isPopup)
                    ShowMassage("RichMan");

            }
        }
        if (!FatCat.isComplete)
        {
            FatCat.current = score;

            if (FatCat.current >= FatCat.target)
            {
                FatCat.Complete();

                if (isDebug)
                    Debug.Log("FatCat");

                if (isPopup)
                    ShowMassage("FatCat");
            }
        }
        if (!Tycoon.isComplete)
        {
            Tycoon.current = score;

            if (Tycoon.current >= Tycoon.target)
            {
                Tycoon.Complete();

                if (isDebug)
                    Debug.Log("Tycoon");

                if (isPopup)
                    ShowMassage("Tycoon");
            }
        }
    }

    /// <summary>
    /// Same pattern as AddCar with a target of 10, so the tenth call completes Persistent.
    /// </summary>
    public void AddPersistant()
    {
        if (Persistent.isComplete)
            return;

        Persistent.current += 1;

        if (Persistent.current >= Persistent.target)
        {
            Persistent.Complete();

            if (isDebug)
                Debug.Log("Persistent");

            if (isPopup)
                ShowMassage("Persistent");
        }
    }

    /// <summary>
    /// Each race advances Racer, Lightning and Champion together, completing them at the 3rd, 6th
    /// and 12th call from zero.
    /// </summary>
    public void AddRace()
    {
        if (!Racer.isComplete)
        {
            Racer.current += 1;

            if (Racer.current >= Racer.target)
            {
                Racer.Complete();

                if (isDebug)
                    Debug.Log("Racer");

                if (isPopup)
                    ShowMassage("Racer");
            }
        }
        if (!Lightning.isComplete)
        {
            Lightning.current += 1;

            if (Lightning.current >= Lightning.target)
            {
                Lightning.Complete();

                if (isDebug)
                    Debug.Log("Lightning");

                if (isPopup)
                    ShowMassage("Lightning");
            }
        }
        if (!Champion.isComplete)
        {
            Champion.current += 1;

            if (Champion.current >= Champion.target)
            {
                Champion.Complete();

                if (isDebug)
                    Debug.Log("Champion");

                if (isPopup)
                    ShowMassage("Champion");
            }
        }
    }

    /// <summary>
    /// star is an absolute total that replaces current, as in AddCoin; StarCollector completes once
    /// the total reaches 30 or more.
    /// </summary>
    public void AddStars(int star)
    {
        if (StarCollector.isComplete)
            return;

        StarCollector.current = star;

        if (StarCollector.current >= StarCollector.target)
        {
            StarCollector.Complete();

            if (isDebug)
                Debug.Log("StarCollector");

            if (isPopup)
                ShowMassage("StarCollector");
        }
    }

    /// <summary>
    /// Takes the number of flips in one jump and overwrites current with it on each call. Each flip
    /// achievement compares with == rather than &gt;=, so only the exact count completes it.
    /// Example: countInAir 3 completes TripleFlip but leaves DoubleFlip incomplete with current 3,
    /// while countInAir 2 completes DoubleFlip alone.
    /// </summary>
    public void AddFlip(int countInAir)
    {
        if (!DoubleFlip.isComplete)
        {
            DoubleFlip.current = countInAir;

            if (DoubleFlip.current == DoubleFlip.target)
            {
                DoubleFlip.Complete();

                if (isDebug)
                    Debug.Log("DoubleFlip");

                if (isPopup)
                    ShowMassage("DoubleFlip");
            }
        }
        if (!TripleFlip.isComplete)
        {
            TripleFlip.current = countInAir;

            if (TripleFlip.current == TripleFlip.target)
            {
                TripleFlip.Complete();

                if (isDebug)
                    Debug.Log("TripleFlip");

                if (isPopup)
                    ShowMassage("TripleFlip");
            }
        }
        if (!QuadrupleFlip.isComplete)
        {
            QuadrupleFlip.current = countInAir;

            // With a target of 4, only a jump reported as exactly 4 flips completes QuadrupleFlip.
            if (QuadrupleFlip.current == QuadrupleFlip.target)
            {
                QuadrupleFlip.Complete();

                if (isDebug)
                    Debug.Log("QuadrupleFlip");

                if (isPopup)
                    ShowMassage("QuadrupleFlip");
            }
        }
    }

    /// <summary>
    /// Shows the unlock popup for one achievement. It looks up the object named AchievementsPopup
    /// on every call and returns without effect if that object or its component is missing. The
    /// switch chooses the integer key passed to the popup and the localized text under
    /// Achievements. followed by the name. A name matching no case leaves key 0 and empty text, but
    /// the popup is still shown.
    /// </summary>
    void ShowMassage(string achievments)
    {
        GameObject go1 = GameObject.Find("AchievementsPopup");
        if (go1 == null)
            return;

        AchievementsPopup pop = go1.GetComponent<AchievementsPopup>();
        if (pop == null)
            return;

        string text = string.Empty;
        int key = 0;

        switch (achievments)
        {
            case "CarCollector":
                key = 10;
                text = Managers.Language.GetTextValue("Achievements.CarCollector");
                break;
            case "RookieStuntman":
                key = 13;
                text = Managers.Language.GetTextValue("Achievements.RookieStuntman");
                break;
            case "SemiProStuntman":
                key = 14;
                text = Managers.Language.GetTextValue("Achievements.SemiProStuntman");
                break;
            case "StuntMaster":
                key = 15;
                text = Managers.Language.GetTextValue("Achievements.StuntMaster");
                break;
            case "RichMan":
                key = 4;
                text = Managers.Language.GetTextValue("Achievements.RichMan");
                break;
            case "FatCat":
                key = 5;
                text = Managers.Language.GetTextValue("Achievements.FatCat");
                break;
            case "Tycoon":
                key = 6;
                text = Managers.Language.GetTextValue("Achievements.Tycoon");
                break;
            case "Persistent":
                key = 12;
                text = Managers.Language.GetTextValue("Achievements.Persistent");
                break;
            case "Racer":
                key = 1;
                text = Managers.Language.GetTextValue("Achievements.Racer");
                break;
            case "Lightning":
                key = 2;
                text = Managers.Language.GetTextValue("Achievements.Lightning");
                break;
            case "Champion":
                key = 3;
                text = Managers.Language.GetTextValue("Achievements.Champion");
                break;
            case "StarCollector":
                key = 11;
                text = Managers.Language.GetTextValue("Achievements.StarCollector");
                break;
            case "DoubleFlip":
                key = 7;
                text = Managers.Language.GetTextValue("Achievements.DoubleFlip");
                break;
            case "TripleFlip":
                key = 8;
                text = Managers.Language.GetTextValue("Achievements.TripleFlip");
                break;
            case "QuadrupleFlip":
                key = 9;
                text = Managers.Language.GetTextValue("Achievements.QuadrupleFlip");
                break;
        }

        // The header text is the same for every achievement.
        string header = Managers.Language.GetTextValue("Achievements.Unlocked");
        pop.Show(header, key, text);
    }
}
