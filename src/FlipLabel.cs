/*
 * Sets the target from the flip mission and copies the race's flip count into the current value
 * each time the race adds a flip.
 */
using UnityEngine;

public class FlipLabel:GameLabelBehaviour
{
	void Start()
	{
		CurrentValue = TargetValue= "0";
		
		TargetValue = Level.GetMissionOfType(LevelData.MissionType.flip).target.ToString();
		Managers.Race.EventAddFlip+=RefreshLabel;
	}
	
	void RefreshLabel()
	{
		CurrentValue = Managers.Race.FlipCount.ToString();
	}
	

    public override void UpdateLabel()
    {
    }
}
