/// <summary>
/// Leader-time label: the target shows one decimal plus " sec", and the current value updates only
/// through the race's leader-time event.
/// </summary>
public class LeaderTimeLabel : GameLabelBehaviour
{
    void Start()
    {
        CurrentValue = TargetValue = "0.0";
        TargetValue = string.Format("{0:F1}", Level.GetMissionOfType(LevelData.MissionType.leaderTime).target) + " sec";
        Managers.Race.EventAddLeaderTime += new RaceManager.MyDelegate(RefreshLabel);
    }

    void RefreshLabel()
    {
        CurrentValue = Managers.Race.LeadTimeCount.ToString();
    }

    public override void UpdateLabel() { }
}
