/// <summary>
/// Sets the target from the back-flip mission and copies the race's back-flip count into the
/// current value on each add-back-flip event.
/// </summary>
public class BackFlipLabel:GameLabelBehaviour
{
	void Start()
	{
		CurrentValue = TargetValue= "0";
		TargetValue = Level.GetMissionOfType(LevelData.MissionType.backFlip).target.ToString();
		Managers.Race.EventAddBackFlip+=RefreshLabel;
	}
	
	void RefreshLabel()
	{
		CurrentValue = Managers.Race.BackFlipCount.ToString();
	}

    public override void UpdateLabel()
    {
    }
}
