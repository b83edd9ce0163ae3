/// <summary>
/// Sets the target from the double-flip mission and copies the race's double-flip count into the
/// current value each time the race adds one.
/// </summary>
public class DoubleFlipLabel:GameLabelBehaviour
{
	void Start()
	{
		CurrentValue = TargetValue= "0";
		TargetValue = Level.GetMissionOfType(LevelData.MissionType.doubleFlip).target.ToString();
		Managers.Race.EventAddDoubleFlip+=RefreshLabel;
	}
	
	void RefreshLabel()
	{
		CurrentValue = Managers.Race.DoubleFlipCount.ToString();
	}

    public override void UpdateLabel()
    {
    }
}
