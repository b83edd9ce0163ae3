/*
 * Shows the labels for a level's three missions, placing them in up to three vertical slots.
 * Missions that are already complete are hidden, and the remaining ones move up to fill the gap.
 * The LevelData found in the scene gives the mission types, and saved progress says which missions
 * are done.
 */
using UnityEngine;
using System;


public class LabelSwitcher : MonoBehaviour 
{
	public GameObject time, stars, flip, frontFlip, backFlip, doubleFlip, doubleFrontFlip, doubleBackFlip, airTime, leadTime, firstPlace;
	private float _pos_x = 55;
	private float _pos_y1 = -20, _pos_y2 = -55, _pos_y3 = -88;

	// Use this for initialization
	void Start () 
	{
		useGUILayout = false;
		
		LevelData l = (LevelData)FindObjectOfType(typeof(LevelData));
		
		if (MissionLabel(l.mission1.type) != null)
		{
			if (!Managers.Progress.Level(l.Number).MissionIsComplete(1))
			{
				MissionLabel(l.mission1.type).transform.localPosition = new Vector3(_pos_x, _pos_y1, 0);
				MissionLabel(l.mission1.type).SetActive(true);
			}
			else
			{
				// Mission 1 is done, so both later slots move up one place: mission 2 takes -20
				// and mission 3 takes -55.
				_pos_y3 = _pos_y2;
				_pos_y2 = _pos_y1;
			}
		}

		if (MissionLabel(l.mission2.type) != null)
		{
			if (!Managers.Progress.Level(l.Number).MissionIsComplete(2))
			{
				MissionLabel(l.mission2.type).transform.localPosition = new Vector3(_pos_x, _pos_y2, 0);
				MissionLabel(l.mission2.type).SetActive(true);
			}
			else
			{
				// With missions 1 and 2 both complete, _pos_y2 is already -20 from the shift
				// above, so mission 3 ends up in the top slot.
				_pos_y3 = _pos_y2;
			}
		}
		
		if (MissionLabel(l.mission3.type) != null)
		{
			if (!Managers.Progress.Level(l.Number).MissionIsComplete(3))
			{
				MissionLabel(l.mission3.type).transform.localPosition = new Vector3(_pos_x, _pos_y3, 0);
				MissionLabel(l.mission3.type).SetActive(true);
			}
		}
		
		
	}

    /// <summary>
    /// Maps a mission type to its label object; the empty slot type and unknown types give null,
    /// and Start then skips that mission without shifting the slots.
    /// </summary>
    private GameObject MissionLabel(LevelData.MissionType type)
    {
        switch (type)
        {
            case LevelData.MissionType.time:
                return time;

            case LevelData.MissionType.stars:
                return stars;

            case LevelData.MissionType.flip:
                return flip;

            case LevelData.MissionType.frontFlip:
                return frontFlip;

            case LevelData.MissionType.backFlip:
                return backFlip;

            case LevelData.MissionType.doubleFlip:
                return doubleFlip;

            case LevelData.MissionType.doubleFrontFlip:
                return doubleFrontFlip;

            case LevelData.MissionType.doubleBackFlip:
                return doubleBackFlip;

            case LevelData.MissionType.airTime:
                return airTime;

            case LevelData.MissionType.leaderTime:
                return leadTime;

            case LevelData.MissionType.firstPlace:
                return firstPlace;

            case LevelData.MissionType._emptySlot_:
                return null;
        }

        return null;

    }

}
