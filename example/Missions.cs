// The missions of the race levels (what each level's LevelData held in its scene): type target reward, three a level.
// Even levels are races against AI cars (ProgressManager.isRace); every MissionType is used somewhere.
static class Missions
{
    static readonly string[] Table =
    {
        /* 1 */ "time 60 100, stars 3 100, flip 1 150",
        /* 2 */ "time 90 100, firstPlace 1 150, leaderTime 5 150",
        /* 3 */ "time 60 100, frontFlip 1 150, airTime 2 150",
        /* 4 */ "firstPlace 1 150, stars 4 100, time 90 100",
        /* 5 */ "time 60 100, backFlip 1 150, doubleFlip 1 200",
        /* 6 */ "leaderTime 10 150, flip 2 150, firstPlace 1 200",
        /* 7 */ "time 70 100, doubleFrontFlip 1 200, stars 5 150",
        /* 8 */ "time 90 100, doubleBackFlip 1 200, firstPlace 1 200",
        /* 9 */ "time 70 100, airTime 3 150, flip 3 200",
        /* 10 */ "firstPlace 1 200, frontFlip 2 150, leaderTime 15 200",
        /* 11 */ "time 80 150, backFlip 2 150, doubleFlip 1 200",
        /* 12 */ "time 100 150, firstPlace 1 250, stars 5 200",
    };

    public static void Apply(LevelData level, int pack, int number)
    {
        level.Number = number;
        string[] missions = Table[number - 1].Split(", ");
        for (int i = 1; i <= 3; i++)
        {
            string[] m = missions[i - 1].Split(' ');
            LevelData.Mission mission = level.mission(i);
            mission.type = System.Enum.Parse<LevelData.MissionType>(m[0]);
            mission.target = float.Parse(m[1], System.Globalization.CultureInfo.InvariantCulture);
            mission.reward = int.Parse(m[2]) * (pack == 2 ? 2 : 1);
        }
    }
}
