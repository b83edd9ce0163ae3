/// <summary>
/// Sets the target from the double-front-flip mission and copies the race's double-front-flip count
/// into the current value on each matching race event.
/// </summary>
public class DoubleFrontFlipLabel:GameLabelBehaviour
{
	void Start()
	{
		CurrentValue = TargetValue= "0";
		TargetValue = Level.GetMissionOfType(LevelData.MissionType.doubleFrontFlip).target.ToString();
		Managers.Race.EventAddDoubleFrontFlip+=RefreshLabel;
	}
	
	void RefreshLabel()
	{
		CurrentValue = Managers.Race.DoubleFrontFlipCount.ToString();
	}

    public override void UpdateLabel()
    {
    }
}
