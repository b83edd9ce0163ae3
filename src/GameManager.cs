/*
 * Singleton that tracks the active and previous GameState, forwards Update to the active one and
 * routes scene loads. SetState deactivates the old state, records it as previous, then looks the
 * new one up among this object's children and activates it. LoadLevel picks a menu or race state
 * by scene name and switches music before loading the "Preloader" scene. The score lives in
 * PlayerPrefs under "Score".
 */
using UnityEngine;

public class GameManager : Singleton<GameManager>
{    
    public int ID;    
    private Player _player;

    [SerializeField]
    private GameState _prevState;
    
    [SerializeField]    
    private GameState _currentState;

	public GameManager(){}
	/// <summary>
	/// Creates the Player on first access and returns the same one afterwards.
	/// </summary>
	public Player GetPlayer
    {
			get {
				return _player ?? (_player = new Player ());
			}
    }
    
    public GameState PrevState { 
            get  { return _prevState; } 
    }

    public GameState State { 
		get  { return _currentState; } 
    }
   

    public bool IsPause
    {
        get;
        set;
    }

    /// <summary>
    /// The old state is deactivated before the new one is looked up; if no child component of that
    /// type is found, the current state becomes null and Update does nothing.
    /// </summary>
    public void SetState (System.Type newState)
    {   
        if (_currentState != null){
            _currentState.OnDeactivate();
            _prevState = _currentState;
        }

        _currentState = (GameState)GetComponentInChildren(newState); 

        if (_currentState != null) {
            _currentState.OnActivate();
        }
    }
    
    public void LoadLevel(string levelName)
    {
				Managers.Audio.Stop ("engineHold00");
		// These four names get MenuState; any other name is treated as a race level.
		if (levelName == "Menu" || levelName == "Levels" || levelName == "Shop" || levelName == "Achievements") {
			SetState(typeof(MenuState));
			Managers.Audio.Stop("back_gameplay");
			// "Menu" stops the interface music; the other menu scenes stop the menu music and loop
			// the interface track if music is on.
			if (levelName == "Menu") {
				Managers.Audio.Stop ("back_interface");
			}
			else{
				Managers.Audio.Stop("back_menu");
			if (Managers.Audio.IsMusic)
				Managers.Audio.Play("back_interface",1f,true);}
		}
		else{
			SetState(typeof(RaceState));
			Managers.Audio.Stop("back_interface");
			// LevelStarted is cleared before StartNewGame runs.
			Managers.Race.LevelStarted = false;
			Managers.Race.StartNewGame();
		}

		// State and music are switched first; the target name is stored in
		// PreloadManager.NextLevelName and the "Preloader" scene is loaded instead of the target.
		PreloadManager.NextLevelName = levelName;
		Application.LoadLevel("Preloader");

    }

    public void PauseToggle()
    {
        // Leaving pause returns to the type of PrevState, which SetState set to the state active
        // when pause began.
        if (State.GetType() != typeof(PauseState)) { SetState(typeof(PauseState)); }
        else { SetState(PrevState.GetType()); }

	}

	/// <summary>
	/// Reads, adds and writes back; with 40 stored, AddScore(15) stores 55.
	/// </summary>
	public void AddScore(int score ){
		int total = PlayerPrefs.GetInt("Score");
		total+=score;
		PlayerPrefs.SetInt("Score",total);
        
	}
	public int GetScore(){
		return PlayerPrefs.GetInt("Score");
	}

    void OnDisable()
    {
        // The stored score is zeroed whenever this component is disabled or destroyed.
        PlayerPrefs.SetInt("Score", 0);
    }

    void Start()
    {
        useGUILayout = false;
        ID = Singleton<GameManager>.Instance.GetInstanceID();

		// Chooses the starting state from the scene already loaded; menu scenes also start the
		// looped menu track.
		if (Application.loadedLevelName == "Menu" || Application.loadedLevelName == "Levels" || Application.loadedLevelName == "Shop" || Application.loadedLevelName == "Multi") {
				SetState (typeof(MenuState));
			Managers.Audio.PlayMusicTrack("back_menu",1f,true);
				} else {
			    SetState (typeof(RaceState));
		
		    }
    }

    public void LoadURLiOS()
    {
			Application.OpenURL ("https://itunes.apple.com/UA/app/idYOUR_ITUNES_APP_ID");
    }

    public void LoadURLAndroid()
    {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_NAME");
    }

    
    void Update()
    { 
        if (_currentState != null)
        {
            _currentState.OnUpdate();
        }
   
    }
}
