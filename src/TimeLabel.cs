/*
 * Shows the race countdown as formatted time: first the target time, then the remaining time each
 * frame while the race timer runs.
 */
using UnityEngine;

public class TimeLabel : GameLabelBehaviour
{
    void Start()
    {
        CurrentValue = Utility.FormatedTimeString((int)Managers.Race.TargetTime);
    }

    public override void UpdateLabel()
    {
        if (Managers.Race.Timer)
        {
            int timeToShow = (int)Managers.Race.TimeCountDown;

            // Negative remaining time is not shown; the last value stays on screen.
            if (timeToShow < 0)
                return;

            CurrentValue = Utility.FormatedTimeString(timeToShow);
        }
    }
}
