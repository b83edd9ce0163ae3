/// <summary>
/// Contract for anything that exposes a readable and writable integer score.
/// </summary>
public interface IPlayer
{
    int Score { get; set; }
}
