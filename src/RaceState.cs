public class RaceState : GameState
{
}
