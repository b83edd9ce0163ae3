/*
 * Runs a repeating daily reward with a countdown. Start seeds a default record if none is saved,
 * then loads the saved day, the collected flag and the target time. Each LateUpdate, Timer counts
 * down to the target and sends the remaining time to the view. When the time runs out, it marks
 * the reward as collectable. Collect pays out, moves to the next day, sets a new target time and
 * saves. The view and this manager find each other lazily through FindObjectOfType.
 */
using UnityEngine;
using System;

public class DailyBonusManager : MonoBehaviour
{
    int ActiveDay = 1;
    private DateTime timeTarget = new DateTime();
    bool isCollect = false;
    long targetTicks;
   public bool CanCollect { get { return isCollect; } }

    char SEP = ' ';
    public DailyBonusView view
    {
        get
        {
            if (_dailyBonusView == null)
            {
                _dailyBonusView = FindObjectOfType(typeof(DailyBonusView)) as DailyBonusView;
            }

            return _dailyBonusView;
        }
    }

    private DailyBonusView _dailyBonusView;


    void Start()
    {
        // This default target is overwritten by LoadDailyProgress whenever a saved record exists,
        // which Start guarantees by seeding one first.
        targetTicks = DateTime.Now.AddMinutes(Managers.GameOps.GetDailyTime()).Ticks;
        if (!PlayerPrefs.HasKey(Managers.Progress.FileDailyPath)) { ResetDailyProgress(); }
        LoadDailyProgress();
    }

    void LateUpdate()
    {
        Timer();
    }


    void Timer()
    {

        // Once the reward is collectable, the countdown stops, so SetTimer no longer overwrites
        // the collect button text.
        if (isCollect || targetTicks <= 0) { return; }

        DateTime timeNow = DateTime.Now;
        long remainingTicks = targetTicks - timeNow.Ticks;
        
        // Fires once when the target passes; setting isCollect makes every later frame return
        // early until Collect clears it.
        if (remainingTicks < 0)
        {
            AvailableCollect();
            isCollect = true;
            return;
        }
        TimeSpan remainingSpan = new TimeSpan(remainingTicks);
        // Only the hours, minutes and seconds parts of the span are shown.
        string remainder = string.Format("{0:00}:{1:00}:{2:00}", remainingSpan.Hours, remainingSpan.Minutes, remainingSpan.Seconds);

        view.SetTimer(remainder);
    }

    void AvailableCollect()
    {
        view.SetDays(ActiveDay, true);
    }

    public void Collect()
    {
        Managers.Progress.Coins += Managers.GameOps.GetDailyReward(ActiveDay);
        Managers.Progress.SaveShopProgress();

        // Days cycle 1 to 5: from day 5 it becomes 0 and then 1, and from day 2 it becomes 3.
        if (ActiveDay == 5) { ActiveDay = 0; }
        ActiveDay++;
        view.SetDays(ActiveDay, false);

        timeTarget = DateTime.Now.AddMinutes(Managers.GameOps.GetDailyTime());
        targetTicks = timeTarget.Ticks;
        // The flag is cleared so Timer starts counting down to the new target on the next frame.
        isCollect = false;
        Managers.Audio.Play("shopBuy");

        SaveDailyProgress(ActiveDay, isCollect, timeTarget.Ticks);
    }

    public void SaveDailyProgress(int activeDay, bool isCollect, long timeTargetTicks)
    {
        var saveProgress = new System.Text.StringBuilder();

        // Fields are joined by SEP, for example day 2, not collected, and the target ticks become
        // "2 False <ticks>", in the order LoadDailyProgress parses them back.
        saveProgress = new System.Text.StringBuilder(string.Format("{0}" + SEP + "{1}" + SEP + "{2}", activeDay, isCollect, timeTargetTicks));

        PlayerPrefs.SetString(Managers.Progress.FileDailyPath, saveProgress.ToString());
    }

    public void LoadDailyProgress()
    {
        if (!PlayerPrefs.HasKey(Managers.Progress.FileDailyPath)) { return; }
        string text = null;
        text = PlayerPrefs.GetString(Managers.Progress.FileDailyPath);

        if (text == null) { return; }
        var saveProgress = new string[3];
        saveProgress = text.Split(SEP);

        if (saveProgress.Length < 2) { return; }

        // The three fields are read in the order SaveDailyProgress writes them: day, collected
        // flag, target ticks.
        ActiveDay = int.Parse(saveProgress[0]);
        isCollect = bool.Parse(saveProgress[1]);
        targetTicks = long.Parse(saveProgress[2]);

        timeTarget = new DateTime(targetTicks);

        view.SetDays(ActiveDay, isCollect);
    }

    public void ResetDailyProgress()
    {
        SaveDailyProgress(1, false, DateTime.Now.AddMinutes(Managers.GameOps.GetDailyTime()).Ticks);
    }


}
