/*
 * Shows the player's current place from the scene's track progress bar, updating only once the
 * race has started.
 */
using UnityEngine;

public class FirstPlaseLabel : GameLabelBehaviour 
{
    private TrackProgressBar _progressBar;

	void Start()
	{
		_progressBar = (TrackProgressBar)FindObjectOfType(typeof(TrackProgressBar));
	} 

    public override void UpdateLabel()
    {
        if (Managers.Race.LevelStarted)
        {
            CurrentValue = _progressBar.CurrentCarPlace();
        }
    }
}
