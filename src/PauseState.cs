/*
 * Pausing sets the game's pause flag, stops time and shows the pause panel; resuming undoes all
 * three, setting the time scale back to 1.
 */
using UnityEngine;

public class PauseState : GameState
{
    public override void OnActivate()
    {
        Managers.Game.IsPause = true;
        Time.timeScale = 0;
        InterfaceContainer.Instance.PausePanel.SetActive(true);
    }

    public override void OnDeactivate()
    {
        Managers.Game.IsPause = false;
        Time.timeScale = 1;
        InterfaceContainer.Instance.PausePanel.SetActive(false);
    }
}
