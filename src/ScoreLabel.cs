/// <summary>
/// Star-count label: the target is the stars mission target, and the current count updates only
/// through the race's add-score event.
/// </summary>
public class ScoreLabel : GameLabelBehaviour
{
    void Start()
    {
        CurrentValue = TargetValue = "0";
        TargetValue = Level.GetMissionOfType(LevelData.MissionType.stars).target.ToString();
        Managers.Race.EventAddScore += new RaceManager.MyDelegate(RefreshLabel);
    }

    void RefreshLabel()
    {
        CurrentValue = Managers.Race.StarsCount.ToString();
    }

    public override void UpdateLabel() { }
}
