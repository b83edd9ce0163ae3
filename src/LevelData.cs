/*
 * Describes one level: its number and three missions, each with a type, target and reward.
 * Missions are looked up by slot 1 to 3 or by type, and the level counts as a race when
 * ProgressManager marks its number so.
 */
using UnityEngine;

public class LevelData : MonoBehaviour
{
    public enum MissionType
    {
        time,
        stars,
        flip,
        frontFlip,
        backFlip,
        doubleFlip,
        doubleFrontFlip,
        doubleBackFlip,
        airTime,
        leaderTime,
        firstPlace,
        _emptySlot_
    }

    [System.Serializable]
    public class Mission
    {
        public MissionType type;
        public float target;
        public int reward;
    }

    public int Number;

    public Mission mission1 = new Mission();
    public Mission mission2 = new Mission();
    public Mission mission3 = new Mission();

    public bool TypeIsNormal
    {
        get { return !Managers.Progress.isRace(Number); }
    }

    /// <summary>
    /// Slots are 1-based; any other index gives null.
    /// </summary>
    public Mission mission(int i)
    {
        switch (i)
        {
            case 1: return mission1;
            case 2: return mission2;
            case 3: return mission3;
            default: return null;
        }
    }

    /// <summary>
    /// Returns the first of the three slots having that type, or null when none has it.
    /// </summary>
    public Mission GetMissionOfType(MissionType type)
    {
        for (int i = 1; i <= 3; i++)
        {
            if (mission(i).type == type)
                return mission(i);
        }
        return null;
    }
}
