/// <summary>
/// A game state with no behaviour beyond the inherited empty hooks.
/// </summary>
public class MenuState : GameState
{
}
