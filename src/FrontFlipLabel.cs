/// <summary>
/// Sets the target from the front-flip mission and copies the race's front-flip count into the
/// current value on each matching event.
/// </summary>
public class FrontFlipLabel:GameLabelBehaviour
{
	void Start()
	{
		CurrentValue = TargetValue= "0";
		TargetValue = Level.GetMissionOfType(LevelData.MissionType.frontFlip).target.ToString();
		Managers.Race.EventAddFrontFlip+=RefreshLabel;
	}
	
	void RefreshLabel()
	{
		CurrentValue = Managers.Race.FrontFlipCount.ToString();
	}

    public override void UpdateLabel()
    {
    }
}
