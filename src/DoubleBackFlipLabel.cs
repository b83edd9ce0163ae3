/// <summary>
/// Sets the target from the double-back-flip mission and copies the race's double-back-flip count
/// into the current value on each matching race event.
/// </summary>
public class DoubleBackFlipLabel:GameLabelBehaviour
{
	void Start()
	{
		CurrentValue = TargetValue= "0";
		TargetValue = Level.GetMissionOfType(LevelData.MissionType.doubleBackFlip).target.ToString();
		Managers.Race.EventAddDoubleBackFlip+=RefreshLabel;
	}
	
	void RefreshLabel()
	{
		CurrentValue = Managers.Race.DoubleBackFlipCount.ToString();
	}

    public override void UpdateLabel()
    {
    }
}
