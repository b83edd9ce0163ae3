/// <summary>
/// Shows the air-time mission target to one decimal with " sec", and refreshes the current count
/// whenever the race raises its add-air-time event.
/// </summary>
public class AirTimeLabel:GameLabelBehaviour
{
	void Start()
	{
		CurrentValue = TargetValue= "0.0";
		TargetValue = string.Format("{0:F1}",(Level.GetMissionOfType(LevelData.MissionType.airTime).target)) +" sec";
		Managers.Race.EventAddAirTime+=RefreshLabel;
	}
	
	void RefreshLabel()
	{
		CurrentValue = Managers.Race.AirTimeCount.ToString();
	}

    public override void UpdateLabel()
    {
    }
}
