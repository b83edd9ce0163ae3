/*
 * Button handlers that turn menu clicks into calls on the shared Managers: loading levels,
 * restarting, pausing, audio toggles and progress reset. Several take the clicked GameObject and
 * use its name as a level name or action key.
 */
using UnityEngine;

public class MenuCallbacks : MonoBehaviour
{
	#region Game
	
	/// <summary>
	/// Unpauses first when paused, then loads the level whose name matches the clicked object.
	/// </summary>
	public void Play (GameObject go)
	{		
		if (Managers.Game.IsPause) {
			Managers.Game.PauseToggle ();
		}
		Managers.Game.LoadLevel (go.name);
	}
	
	public void PlayDialog (GameObject go)
	{
		// The ad call runs for every click; names other than the four cases below do nothing more.
		Managers.Ad.Show(Managers.Race.Level.Number);
		
		switch (go.name)
		{
			case "Restart":
				Restart();
				break;
			
			case "Next":
				NextLevel();
				break;
			
			case "Levels":				
			case "Shop":
				Play(go);
				break;
		}
	}
	
	public void LoadMenu ()
	{
		Application.LoadLevel ("Menu");
	}
	
	public void Restart ()
	{
		if (!Managers.Game.IsPause) {
			Managers.Game.PauseToggle ();
		}	
		
		Managers.Race.RestartLevel ();	
		Managers.Achievements.AddPersistant ();
	}
	
	public void NextLevel ()
	{
		var nextLevel = Managers.Race.Level.Number + 1;
		var pack = Managers.Progress.ActivePack;
		
		// Pads to two digits, so after level 8 it loads pack_09, after 9 it loads pack_10, and
		// after 12 it loads the Levels screen.
		if (nextLevel <= 12) {			
			if (nextLevel < 10) {	
				Managers.Game.LoadLevel (pack + "_0" + nextLevel);
			} else {
				Managers.Game.LoadLevel (pack + "_" + nextLevel);
			}
		} else {
			Managers.Game.LoadLevel ("Levels");
		}
	}
	
	public void Pause ()
	{		
		Managers.Game.PauseToggle ();
	}
	#endregion

	#region Sound
	public void MusicToggle ()
	{
		Managers.Audio.IsMusic = !Managers.Audio.IsMusic;
	}
	
	public void SoundToggle ()
	{
		Managers.Audio.IsSound = !Managers.Audio.IsSound;
	}
	#endregion
	
	#region Managers
	public void ResetProgress()
	{
		Managers.Progress.Reset();
	}
	#endregion
}
