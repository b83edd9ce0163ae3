/*
 * Tracks one race run: elapsed time, collected stars, flip counts and the best air and lead times,
 * each raising its own event when it changes. StartGame starts the timer and engine sounds,
 * FixedUpdate advances the timer while Timer is set, and StoppedGame halts the race and runs the
 * end coroutine. That coroutine waits half a second, then scores the level's three missions, adds
 * bonuses, credits coins, unlocks the next level, saves progress and shows the end dialog.
 * ResetRace must run before a new or restarted level so that lazily cached values such as
 * TargetTime, Level and the dialog are looked up again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RaceManager : Singleton<RaceManager>
{
    // values
    [SerializeField] private float _targetTime = 0f;
    [SerializeField] private float _timeElapsed = 0f;
    [SerializeField] private int _timeCount = 0;
    [SerializeField] private int _starScore = 0;
    [SerializeField] private int _flipCount = 0;
    [SerializeField] private int _frontFlipCount = 0;
    [SerializeField] private int _backFlipCount = 0;
    [SerializeField] private int _doubleFlipCount = 0;
    [SerializeField] private int _doubleFrontFlipCount = 0;
    [SerializeField] private int _doubleBackFlipCount = 0;
    [SerializeField] private float _airTimeCount = 0f;
    [SerializeField] private float _leadTimeCount = 0f;
    [SerializeField] private float _firstPlaceCount = 0f; 
    [HideInInspector] public bool isSoundSucks;
    

    // event delegate
    public delegate void MyDelegate();
    public event MyDelegate EventGameStarted;
    public event MyDelegate EventGameStopped;
    public event MyDelegate EventAddScore;
    public event MyDelegate EventAddFlip;
    public event MyDelegate EventAddFrontFlip;
    public event MyDelegate EventAddBackFlip;
    public event MyDelegate EventAddDoubleFlip;
    public event MyDelegate EventAddDoubleFrontFlip;
    public event MyDelegate EventAddDoubleBackFlip;
    public event MyDelegate EventAddAirTime;
    public event MyDelegate EventAddLeaderTime;
    /// <summary>
    /// The caches behind Level, EndDialogPanel and LvlEndDialog; each is found in the scene on
    /// first read while null.
    /// </summary>
    private LevelData _lvlData;
    private GameObject _endDialogPanel;
    private EndDialogView _lvlEndDialog;
    private bool _isTimer = false;
    [SerializeField] private int _localLevelScore;
    public bool _localMultiplier = false;
    private bool _levelStarted = false;
    private bool _levelFinished = false;
    /// <summary>
    /// Seconds that ShowEndDialog waits after scoring before opening the dialog.
    /// </summary>
    private float windowDelay = 1.5f;
    private bool bonusTimeRecord = false;
    /// <summary>
    /// Indexed 1 to 3 by mission number; slots 0 and 4 are not used. "Was" holds completion before
    /// this run, and "Now" holds missions first completed in this run.
    /// </summary>
    private bool[] isCompleteWas = new bool[5];
    private bool[] isCompleteNow = new bool[5];
    private bool noOneStar = true;  
    private int[] missionRewards = new int[5];
    private List<LevelData.MissionType> missionBonusList = new List<LevelData.MissionType>();
    private int bonusStarCollect = 0;
    private int bonusLabelPrice = 0;
    #region

    /// <summary>
    /// Lazily finds the scene's LevelData. ResetRace sets it to null so the next level's data is
    /// found again.
    /// </summary>
    public LevelData Level
    {
        get
        {
            if (_lvlData == null)
            {
                _lvlData = FindObjectOfType(typeof(LevelData)) as LevelData;
            }
            return _lvlData;
        }
        set
        {
            _lvlData = value;
        }
    }

    public GameObject EndDialogPanel
    {
        get
        {
            if (_endDialogPanel == null)
            {
                _endDialogPanel = ((InterfaceContainer)FindObjectOfType(typeof(InterfaceContainer))).EndDialogPanel;
            }
            return _endDialogPanel;
        }
        set
        {
            _endDialogPanel = value;
        }
    }

    public EndDialogView LvlEndDialog
    {
        get
        {
            if (_lvlEndDialog == null)
            {
                _lvlEndDialog = EndDialogPanel.GetComponent<EndDialogView>();
            }
            return _lvlEndDialog;
        }
        set
        {
            _lvlEndDialog = value;
        }
    }

    public bool Timer
    {
        get
        {
            return _isTimer;
        }
        set
        {
            _isTimer = value;
        }
    }

    public int LocalLevelScore
    {
        get
        {
            return _localLevelScore;
        }
        set
        {
            _localLevelScore = value;
        }
    }

    public bool LocalMultiplier
    {
        get
        {
            return _localMultiplier;
        }
        set
        {
            _localMultiplier = value;
        }
    }

    public bool LevelStarted
    {
        get
        {
            return _levelStarted;
        }
        set
        {
            _levelStarted = value;
        }
    }

    public bool LevelFinished
    {
        get
        {
            return _levelFinished;
        }
        set
        {
            _levelFinished = value;
        }
    }

    /// <summary>
    /// A value of 0 means not yet known. It uses the level's saved TimeRecord if nonzero, otherwise
    /// the time mission's target. If neither exists it stays 0 and is re-evaluated on every read.
    /// </summary>
    public float TargetTime
    {
        get
        {
            if (_targetTime == 0)
            {
                if (Managers.Progress.Level(Level.Number).TimeRecord == 0)
                {
                    if (Level.GetMissionOfType(LevelData.MissionType.time) != null)
                        _targetTime = Level.GetMissionOfType(LevelData.MissionType.time).target;
                }
                else
                {
                    _targetTime = Managers.Progress.Level(Level.Number).TimeRecord;
                }
            }
            return _targetTime;
        }
        set
        {
            _targetTime = value;
        }
    }

    /// <summary>
    /// Rounded to two decimals on both write and read. Each timer step therefore stores a rounded
    /// sum, for example 0.00 + 0.02 gives 0.02.
    /// </summary>
    public float TimeElapsed
    {
        get
        {
            return (float)Math.Round(_timeElapsed, 2);
        }
        set
        {
            _timeElapsed = (float)Math.Round(value, 2);
        }
    }

    /// <summary>
    /// Derived on every read, and the setter ignores writes. The result is truncated: TargetTime 60
    /// and elapsed 45.5 give (int)(120 - 45.5) = 74. With TargetTime equal to a time mission's
    /// target T, the check count &gt;= T passes when elapsed is at most about T.
    /// </summary>
    public int TimeCount
    {
        get
        {
            _timeCount = (int)(TargetTime * 2 - TimeElapsed);
            return _timeCount;
        }
        set
        {
        }
    }
    public int StarsCount
    {
        get
        {
            return _starScore;
        }
        set
        {
            _starScore = value;
        }
    }

    public int FlipCount
    {
        get
        {
            return _flipCount;
        }
        set
        {
            _flipCount = value;
        }
    }
    public int FrontFlipCount
    {
        get { return _frontFlipCount; }
        set { _frontFlipCount = value; }
    }
    public int BackFlipCount
    {
        get { return _backFlipCount; }
        set { _backFlipCount = value; }
    }
    public int DoubleFlipCount
    {
        get { return _doubleFlipCount; }
        set { _doubleFlipCount = value; }
    }
    public int DoubleFrontFlipCount
    {
        get { return _doubleFrontFlipCount; }
        set { _doubleFrontFlipCount = value; }
    }
    public int DoubleBackFlipCount
    {
        get { return _doubleBackFlipCount; }
        set { _doubleBackFlipCount = value; }
    }
    public float AirTimeCount
    {
        get
        {
            return _airTimeCount;
        }
        set
        {
            _airTimeCount = value;
        }
    }
    public float LeadTimeCount
    {
        get
        {
            return _leadTimeCount;
        }
        set
        {
            _leadTimeCount = value;
        }
    }

    public float FirstPlaceCount
    {
        get
        {
            return _firstPlaceCount;
        }
        set
        {
            _firstPlaceCount = value;
        }
    }
    #endregion

    /// <summary>
    /// Every counter setter below is a plain store; only these Add methods raise the matching
    /// event.
    /// </summary>
    public void AddScore(int score)
    {
        StarsCount += score;

        if (EventAddScore != null)
            EventAddScore();
    }

    public void AddFlip()
    {
        FlipCount++;

        if (EventAddFlip != null)
            EventAddFlip();

        // Plain flips are also reported to achievements; the other flip kinds only update their
        // own counter.
        Managers.Achievements.AddFlip();
    }

    public void AddFrontFlip()
    {
        FrontFlipCount++;

        if (EventAddFrontFlip != null)
            EventAddFrontFlip();
    }

    public void AddBackFlip()
    {
        BackFlipCount++;

        if (EventAddBackFlip != null)
            EventAddBackFlip();
    }

    public void AddDoubleFlip()
    {
        DoubleFlipCount++;

        if (EventAddDoubleFlip != null)
            EventAddDoubleFlip();
    }

    public void AddDoubleFrontFlip()
    {
        DoubleFrontFlipCount++;

        if (EventAddDoubleFrontFlip != null)
            EventAddDoubleFrontFlip();
    }

    public void AddDoubleBackFlip()
    {
        DoubleBackFlipCount++;

        if (EventAddDoubleBackFlip != null)
            EventAddDoubleBackFlip();
    }

    public void AddFlipInAir(int count)
    {
        Managers.Achievements.AddFlip(count);
    }

    /// <summary>
    /// Keeps only the best value, rounded to one decimal, and fires the event only on improvement.
    /// For example, 2.34 stores 2.3, then 2.1 is ignored, and 2.32 is larger than 2.3 so it stores
    /// 2.3 again and fires the event.
    /// </summary>
    public void AddAirTime(float time)
    {
        if (time > AirTimeCount)
        {
            AirTimeCount = (float)Math.Round(time, 1);

            if (EventAddAirTime != null)
                EventAddAirTime();
        }
    }

    /// <summary>
    /// Same best-value rule and rounding as AddAirTime, applied to time spent in the lead.
    /// </summary>
    public void AddLeaderTime(float time)
    {
        if (time > LeadTimeCount)
        {
            LeadTimeCount = (float)Math.Round(time, 1);

            if (EventAddLeaderTime != null)
                EventAddLeaderTime();
        }
    }

    /// <summary>
    /// Maps mission i's type to the matching live counter so it can be compared with
    /// GetMissionTarget(i). A time mission uses the doubled-target TimeCount, and an unlisted type
    /// yields 0.
    /// </summary>
    private float GetMissionCount(int i)
    {
        if (Level.mission(i).type == LevelData.MissionType.time)
            return TimeCount;
        else
            if (Level.mission(i).type == LevelData.MissionType.stars)
                return StarsCount;
            else
                if (Level.mission(i).type == LevelData.MissionType.flip)
                    return FlipCount;
                else
                    if (Level.mission(i).type == LevelData.MissionType.frontFlip)
                        return FrontFlipCount;
                    else
                        if (Level.mission(i).type == LevelData.MissionType.backFlip)
                            return BackFlipCount;
                        else
                            if (Level.mission(i).type == LevelData.MissionType.doubleFlip)
                                return DoubleFlipCount;
                            else
                                if (Level.mission(i).type == LevelData.MissionType.doubleFrontFlip)
                                    return DoubleFrontFlipCount;
                                else
                                    if (Level.mission(i).type == LevelData.MissionType.doubleBackFlip)
                                        return DoubleBackFlipCount;
                                    else
                                        if (Level.mission(i).type == LevelData.MissionType.airTime)
                                            return AirTimeCount;
                                        else
                                            if (Level.mission(i).type == LevelData.MissionType.leaderTime)
                                                return LeadTimeCount;
                                            else
                                                if (Level.mission(i).type == LevelData.MissionType.firstPlace)
                                                    return FirstPlaceCount;
                                                else
                                                    return 0;
    }

    /// <summary>
    /// Only missions 1 to 3 have targets; any other index yields 0.
    /// </summary>
    private float GetMissionTarget(int i)
    {
        switch (i)
        {
            case 1: return Level.mission1.target;
            case 2: return Level.mission2.target;
            case 3: return Level.mission3.target;
            default: return 0;
        }
    }

    public void StartGame()
    {
        LevelStarted = true;
        Timer = true;
        
        Managers.Audio.Play("engineStart00");        
        // Started by name, so it can be stopped by the same name; the coroutine checks state again
        // before playing the looped sound.
        StartCoroutine("hold");        

        if (EventGameStarted != null)
            EventGameStarted();

        Managers.GameOps.LevelStarted();
    }

    IEnumerator hold()
    {
        // After the start sound has played, the looped hold sound is started only if the game is
        // still in RaceState and the level has not stopped.
        yield return new WaitForSeconds(3.787f);
        if (Managers.Game.State.GetType() == typeof(RaceState) && LevelStarted)
            Managers.Audio.Play("engineHold00", true);
    }

    public void StoppedGame(bool isWin)
    {
        LevelStarted = false;
        if (EventGameStopped != null)
            EventGameStopped();        
        
        Managers.Audio.Stop("engineHold00");
        Managers.Audio.Play("engineStop00");

        EndLevel(isWin);

        if (isWin)
        {
            // WaitForSeconds counts scaled time, so a 0.25 s delay at a time scale of 0.25 lasts
            // about one real second before the normal speed returns.
            StartCoroutine(SlowMotion(0.25f, 0.25f));
            Managers.Audio.Play("levelEnd");
        }
    }

    IEnumerator SlowMotion(float scale, float delay)
    {
        Time.timeScale = scale;
        yield return new WaitForSeconds(delay);
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// Resets LocalLevelScore and must run before CalculateBonus, which adds to that score and
    /// reads isCompleteWas. A mission pays its reward only the first time it is completed, doubled
    /// when the local multiplier is on. missionRewards lists every mission's reward for the dialog
    /// whether it was earned or not.
    /// </summary>
    private void CalculateStars(bool isWon)
    {
        int countComplete = 0;
        LocalLevelScore = 0;
        if (isWon)
        {
            bool noMissionCompletedBefore = true;

            for (int i = 1; i <= 3; i++)
            {
                isCompleteWas[i] = Managers.Progress.Level(Level.Number).MissionIsComplete(i) ? true : false;

                if (isCompleteWas[i])
                    noMissionCompletedBefore = false;
            }

            for (int i = 1; i <= 3; i++)
            {
                if (!isCompleteWas[i])
                {
                    if (GetMissionCount(i) >= GetMissionTarget(i))
                    {
                        isCompleteNow[i] = true;
                        Managers.Progress.Level(Level.Number).SetMissionAsComplete(i);
                        LocalLevelScore += Level.mission(i).reward * (_localMultiplier ? 2 : 1);
                    }
                    else
                        isCompleteNow[i] = false;
                }
                else
                    isCompleteNow[i] = false;
            }

            bool allMissionsNotComplete = true;

            for (int i = 1; i <= 3; i++)
            {                
                if (isCompleteWas[i] || isCompleteNow[i])
                {
                    countComplete++;
                    allMissionsNotComplete = false;
                }

                missionRewards[i] = Level.mission(i).reward * (_localMultiplier ? 2 : 1);
            }

            // noOneStar is true when no mission has ever been completed. It hides the next button
            // and stops end from unlocking the next level.
            noOneStar = allMissionsNotComplete;

            if (allMissionsNotComplete)
                LvlEndDialog.HideNextButton();

            // The race achievement counts only the first time any mission is completed on a level
            // whose type is not normal.
            if (!allMissionsNotComplete && noMissionCompletedBefore && !Level.TypeIsNormal) 
                Managers.Achievements.AddRace();
        }
        else
            for (int i = 1; i <= 3; i++)
                isCompleteWas[i] = isCompleteNow[i] = false;

        LvlEndDialog.InitAd(countComplete);
    }

    private void CalculateBonus(bool isWon)
    {
        // The bonus unit comes from GameOps for the active pack when GameOps is on, otherwise 50,
        // and it is doubled when the multiplier is on. For example, 50 becomes 100.
        int price = Managers.GameOps.isGameOps ? Managers.GameOps.GetBonusPriceOfPack(Managers.Progress.ActivePack) : 50;

        bonusLabelPrice = price * (_localMultiplier ? 2 : 1);
        bonusTimeRecord = false;
        bonusStarCollect = 0;
        missionBonusList.Clear();

        if (isWon)
        {
            for (int i = 1; i <= 3; i++)
            {
                if (Level.mission(i).type != LevelData.MissionType.time)
                {
                    // A bonus needs the count to be strictly above the target and the mission not
                    // completed before this run. Time missions are never eligible for this bonus.
                    if (GetMissionCount(i) > GetMissionTarget(i))
                    {
                        if (!isCompleteWas[i])
                        {
                            missionBonusList.Add(Level.mission(i).type);
                            LocalLevelScore += bonusLabelPrice;
                        }
                    }
                }
            }

            // Beating or matching TargetTime earns a bonus and stores the new time as both the
            // saved record and TargetTime. For example, with a record of 50 and a finish in 48.2,
            // the record becomes 48.2.
            if (TimeElapsed <= TargetTime)
            {
                bonusTimeRecord = true;
                Managers.Progress.Level(Level.Number).TimeRecord = TargetTime = TimeElapsed;
                LocalLevelScore += bonusLabelPrice;
            }
        }

        // Applied on a loss too. It gives a tenth of the stars, truncated, then doubled by the
        // multiplier: 37 stars give 3, and 6 with the multiplier.
        bonusStarCollect = (int)(StarsCount * 0.1f) * (_localMultiplier ? 2 : 1);
        LocalLevelScore += bonusStarCollect;
    }

    public void EndLevel(bool isWin)
    {
        StartCoroutine(end(isWin));
    }

    IEnumerator end(bool isWin)
    {
        // StopRace and SaveShadow run at once. Scoring waits half a second and is skipped if the
        // game has left RaceState by then.
        StopRace();
        SaveShadow(isWin);

        yield return new WaitForSeconds(0.5f);

        if (Managers.Game.State.GetType() != typeof(RaceState))
            yield break;

        CalculateStars(isWin);
        CalculateBonus(isWin);
        
        ProgressManager inf = Managers.Progress;

        // Coins are credited before the achievement update so it sees the new total.
        inf.Coins += LocalLevelScore;
        Managers.Achievements.AddCoin(inf.Coins);

        LvlEndDialog.IsShopAvailable = Managers.Progress.ShopUpgradeAvailable;

        if (!noOneStar && isWin)
            OpenNextLevel();

        // Saving comes after OpenNextLevel so the unlocked next level is stored with the rest of
        // the progress.
        SaveGameProgress();

        Managers.GameOps.LevelEnded(isWin, LocalLevelScore);

        StartCoroutine("ShowEndDialog", isWin);       
    }

    public void CheckRateUs()
    {
        if(Level.Number == 6) 
            Managers.Native.RateUs();
    }

    IEnumerator ShowEndDialog(bool isWin)
    {
        yield return new WaitForSeconds(windowDelay);

        // Skips the dialog if the game left RaceState during the delay.
        if (Managers.Game.State.GetType() != typeof(RaceState))
            yield break;

        LvlEndDialog.ShowWindow(isWin);
        LvlEndDialog.PlayDialogAnimation(isCompleteWas, isCompleteNow, missionRewards, missionBonusList, bonusTimeRecord, bonusStarCollect, noOneStar, bonusLabelPrice, isWin);   
    }

    /// <summary>
    /// Only normal-type levels keep a ghost. A record of 0 means no ghost yet, and a win at or
    /// under the record replaces it.
    /// </summary>
    private void SaveShadow(bool isWin)
    {
        if (Managers.Race.Level.TypeIsNormal)
        {
            float ghostRecord = Managers.Progress.Level(Level.Number).GhostTimeRecord;

            if (ghostRecord == 0 || TimeElapsed <= ghostRecord)
            {
                if (isWin)
                {
                    StartCoroutine(SaveShadowRecord(1.5f));
                    Managers.Progress.Level(Level.Number).GhostTimeRecord = TimeElapsed;
                }
            }
        }
    }

    IEnumerator SaveShadowRecord(float delay)
    {
        // The saver is found before the delay and its SaveRecord is called 1.5 s later.
        CarShadowSaver ShadowSaver = (CarShadowSaver)FindObjectOfType(typeof(CarShadowSaver));
        yield return new WaitForSeconds(delay);
        ShadowSaver.SaveRecord();
    }

    private void StopRace()
    {
        LevelStarted = false;
        LevelFinished = true;

        Managers.Audio.Stop("turbo");
        Managers.Audio.Stop("countDown");

        StopBgMusic();

        Timer = false;

        // Camera and car lookups are null-checked, so stopping works even if either is missing
        // from the scene.
        if (Camera.main != null)
            Camera.main.GetComponent<CameraBehaviour>().IsFollow = false;

        CarController car = (CarController)FindObjectOfType(typeof(CarController));

        if (car != null)
            car.enabled = false; 
    }

    private void OpenNextLevel()
    {
        // Level 12 is treated as the last level, so nothing is unlocked after it.
        if (Managers.Race.Level.Number < 12)
            Managers.Progress.Level(Managers.Race.Level.Number + 1).isOpened = true;
    }

    private void SaveGameProgress()
    {
        Managers.Progress.SaveLevelsProgress();
        Managers.Progress.SaveShopProgress();
        Managers.Achievements.SaveAchiProgress();
        Managers.Achievements.AddStars(Managers.Progress.GetAllPackStars);
    }

    public void StartNewGame()
    {
        ResetRace();
    }

    public void ResumeGame()
    {
        Timer = true;
    }

    /// <summary>
    /// Clears the race state first, then reloads the current scene so the scene objects start
    /// again.
    /// </summary>
    public void RestartLevel()
    {        
        StartNewGame();
        Managers.Game.LoadLevel(Application.loadedLevelName);
    }

    private void ResetRace()
    {
        // Zeroing TargetTime makes its getter derive it again, and clearing Level and LvlEndDialog
        // forces new scene lookups.
        TargetTime = 0;
        TimeElapsed = 0;
        StarsCount = 0;

        FlipCount = 0;
        FrontFlipCount = 0;
        BackFlipCount = 0;
        DoubleFlipCount = 0;
        DoubleFrontFlipCount = 0;
        DoubleBackFlipCount = 0;
        AirTimeCount = 0;
        LeadTimeCount = 0;
        FirstPlaceCount = 0;

        Timer = false;
        overTen = true;
        LevelStarted = false;
        LevelFinished = false;
        Level = null;
        LvlEndDialog = null;
    }

    public float TimeCountDown
    {
        get
        {
            return TargetTime - TimeElapsed;
        }
    }

    /// <summary>
    /// timerTemp starts at 1 so the first countdown beep plays at once; overTen allows beeps until
    /// the final second.
    /// </summary>
    private float timerTemp = 1;
    private bool overTen = true; 
    private void OnTimer()
    {
        // Beeps about once a second while 1 to 11.1 s remain. At 1 s or less it turns beeps off
        // and skips that step's time update.
        if (overTen && TimeCountDown <= 11.1f)
        {
            if (TimeCountDown <= 1.0f)
            {
                overTen = false;
                return;
            }

            timerTemp += Time.deltaTime;

            if (timerTemp >= 1f)
            {
                Managers.Audio.Play("countDown");
                timerTemp = 0f;
            }

        }

        TimeElapsed += Time.deltaTime;

        // Running past TargetTime only stops the timer and rearms the beeps; it does not end the
        // race.
        if (TimeElapsed > TargetTime)
        {
            Timer = false;
            overTen = true;
        }
    }

    void FixedUpdate()
    {
        // Running in FixedUpdate makes Time.deltaTime the fixed step, so elapsed time grows at a
        // steady rate.
        if (Timer)
            OnTimer();        
    }

    void Update()
    {
        UpdateKeys();
    }

    private void UpdateKeys()
    {
        // Escape pauses during a race and returns to the "Levels" scene after the finish.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (LevelStarted)
            {
                Managers.Game.PauseToggle();
            }

            if (LevelFinished)
            {
                Managers.Game.LoadLevel("Levels");
            }
        }
        // While the CHEAT flag is set, W forces a win and L forces a loss during a race.
        if (Managers.CHEAT)
        {
            if (Input.GetKeyDown(KeyCode.W) && LevelStarted)
                StoppedGame(true);

            if (Input.GetKeyDown(KeyCode.L) && LevelStarted)
                StoppedGame(false);
        }
    }

    private void PlayBgMusic()
    {        
        if (Managers.Audio.IsMusic)
        {            
        }

        Managers.Audio.PlayMusicTrack("back_gameplay", 1, true);
    }

    private void StopBgMusic()
    {
        // Stops the "back_gameplay" track that PlayBgMusic starts.
        Managers.Audio.Stop("back_gameplay");
    }
}
