/*
 * Shows race progress as sliders. Start finds the player, ghost and three enemy cars by tag, sets
 * the thumb sprites and measures the straight-line length from start to finish. Each LateUpdate
 * then sets every found car's slider to its distance from the start divided by that length. The
 * player's race position compares the cars by x only. The start and finish markers are looked up
 * by name whenever either reference is missing.
 */
using System;
using UnityEngine;

public class TrackProgressBar : MonoBehaviour
{
    [SerializeField]
    private GameObject _startObject;

    [SerializeField]
    private GameObject _finishObject;

    /// <summary>
    /// Rounded straight-line distance between the start and finish markers. It keeps its serialized
    /// value if the markers cannot be found.
    /// </summary>
    [SerializeField]
    private float _trackLength;

	[SerializeField]
    private GameObject _targetMainCar;

    [SerializeField]
    private GameObject _targetShadowCar;

	[SerializeField]
	private GameObject _targetEnemy1_1Car;

	[SerializeField]
	private GameObject _targetEnemy1_2Car;

	[SerializeField]
	private GameObject _targetEnemy1_3Car;


    public UISlider _trackSlider;   //Main thumb = player
    public UISlider _progBarShadow; // shadow ghost
	public UISlider _progBarEnemy1_1;
	public UISlider _progBarEnemy1_2; 
	public UISlider _progBarEnemy1_3; 

    [SerializeField]
    private UISprite _thumbMainCar;

    [SerializeField]
    private UISprite _thumbShadowCar;

	[SerializeField]
	private UISprite _thumbEnemy1_1;

	[SerializeField]
	private UISprite _thumbEnemy1_2;

	[SerializeField]
	private UISprite _thumbEnemy1_3;
	
    public void AddObjectToTrack()
    {   
        _targetMainCar = GameObject.FindGameObjectWithTag("Car");

        _targetShadowCar = GameObject.FindGameObjectWithTag("CarShadow");

		_targetEnemy1_1Car = GameObject.FindGameObjectWithTag("CarEnemy1_1");
		_targetEnemy1_2Car = GameObject.FindGameObjectWithTag("CarEnemy1_2");
		_targetEnemy1_3Car = GameObject.FindGameObjectWithTag("CarEnemy1_3");
    }

    /// <summary>
    /// If either marker is missing, both are searched again by name, so the lookup repeats every
    /// frame until both exist. Returns whether both are now set.
    /// </summary>
    bool InitTrackObjects()
    {
        if (_startObject == null || _finishObject == null)
        {
            _startObject = GameObject.Find("Start");
            _finishObject = GameObject.Find("Finish");

            return _startObject != null && _finishObject != null;
        }
		
		return true;
    }

    void InitDistance()
    {
        if (!InitTrackObjects())
            return;

        _trackLength = Mathf.Round(Vector3.Distance(_startObject.transform.position, _finishObject.transform.position));
    }

    static Vector2 CarPos(GameObject carObj)
    {
        return new Vector2(carObj.transform.position.x, carObj.transform.position.y);
    }

    static float RawVal(float currVal, float maxVal)
    {
        // Fraction of the track covered, clamped to 0–1, so a car past the finish reads 1.
        return Mathf.Clamp01(currVal / maxVal);
    }

    void Start()
    {
        useGUILayout = false; //в билд режиме со скриптами убирает кучу лишних сообщений в логе , теперь только критические ошибки
        AddObjectToTrack();

        RefreshThumb();

        if (!InitTrackObjects())
            Debug.LogError("No Track`s Objects");

        InitDistance();

        _trackSlider.sliderValue = 0f;
    }

    void UpdateCarsPosition()
    {
        if (!InitTrackObjects())
            return;

        GameObject mCar = _targetMainCar;

        // A car whose x is still left of the start leaves its slider at the last value. Distance
        // is measured in a straight line in 3D: a start at (0,0,0), a car at (30,40,0) and a
        // length of 100 give 0.5.
        if (mCar.transform.position.x >= _startObject.transform.position.x)
        {
            float posMain = Vector3.Distance(mCar.transform.position, _startObject.transform.position);
            _trackSlider.sliderValue = RawVal(posMain, _trackLength);
        }

        GameObject sCar = _targetShadowCar;

        // Ghost and enemy cars are optional; any car not found by tag keeps its slider unchanged.
        if(_targetShadowCar != null)
        {
            if (sCar.transform.position.x >= _startObject.transform.position.x)
            {
                float posShadow = Vector3.Distance(sCar.transform.position, _startObject.transform.position);
                _progBarShadow.sliderValue = RawVal(posShadow, _trackLength);
            }
        }

		GameObject eCar1_1 = _targetEnemy1_1Car;
		if(_targetEnemy1_1Car != null)
		{
			if (eCar1_1.transform.position.x >= _startObject.transform.position.x)
			{
				float posEnemy1_1 = Vector3.Distance(eCar1_1.transform.position, _startObject.transform.position);
				_progBarEnemy1_1.sliderValue = RawVal(posEnemy1_1, _trackLength);
			}
		}

		GameObject eCar1_2 = _targetEnemy1_2Car;
		if(_targetEnemy1_2Car != null)
		{
			if (eCar1_2.transform.position.x >= _startObject.transform.position.x)
			{
				float posEnemy1_2 = Vector3.Distance(eCar1_2.transform.position, _startObject.transform.position);
				_progBarEnemy1_2.sliderValue = RawVal(posEnemy1_2, _trackLength);
			}
		}

		GameObject eCar1_3 = _targetEnemy1_3Car;
		if(_targetEnemy1_3Car != null)
		{
			if (eCar1_3.transform.position.x >= _startObject.transform.position.x)
			{
				float posEnemy1_3 = Vector3.Distance(eCar1_3.transform.position, _startObject.transform.position);
				_progBarEnemy1_3.sliderValue = RawVal(posEnemy1_3, _trackLength);
			}
		}
    }

    void LateUpdate()
    {
        UpdateCarsPosition();
    }

    void RefreshThumb()
    {

        // The saved ghost record for this scene begins with the car number. The first
        // space-separated token before the first '|' is parsed and appended to the thumb sprite
        // name.
        string key = Application.loadedLevelName + "_GhostRecord";

        _thumbShadowCar = _progBarShadow.gameObject.GetComponentInChildren<UISprite>();
        if (Managers.Race.Level.TypeIsNormal)
        {
            if (PlayerPrefs.HasKey(key))
            {
                string data = PlayerPrefs.GetString(key);

                string[] split_data = data.Split('|');

                string[] gps = split_data[0].Split(' ');

                int car = int.Parse(gps[0]);

                _thumbShadowCar.spriteName = "ProgresCARS_PC000" + car;
            }
            else
            {
                // Without a saved ghost, the ghost thumb is made invisible rather than disabled.
                _thumbShadowCar.alpha = 0f;
            }

            _thumbEnemy1_1 = _progBarEnemy1_1.gameObject.GetComponentInChildren<UISprite>();
            _thumbEnemy1_2 = _progBarEnemy1_2.gameObject.GetComponentInChildren<UISprite>();
            _thumbEnemy1_3 = _progBarEnemy1_3.gameObject.GetComponentInChildren<UISprite>();
            // In normal levels the enemy thumbs are hidden; in other level types only the ghost
            // thumb is hidden.
            _thumbEnemy1_1.alpha = _thumbEnemy1_2.alpha = _thumbEnemy1_3.alpha = 0f;
        }
        else
        {
            _thumbShadowCar.alpha = 0f;
        }

        // The player's thumb is found by the GUIThumbCar tag and shows the active car's sprite.
        _thumbMainCar = GameObject.FindGameObjectWithTag("GUIThumbCar").GetComponent<UISprite>();
        _thumbMainCar.spriteName = "ProgresCARS_PC000" + Managers.Progress.ActiveCar;
    }

	public string CurrentCarPlace()
	{
		float player = _targetMainCar.transform.position.x;
		// Starts in last place and moves up one for each enemy whose x the player's x strictly
		// exceeds. For example, a player at 50 with enemies at 60, 40 and 30 is 2nd. A tie leaves
		// the enemy ahead. All three enemy cars must have been found.
		byte place = 4;
		
		if(player > _targetEnemy1_1Car.transform.position.x)
		{
			place--;
		}
		if(player > _targetEnemy1_2Car.transform.position.x)
		{
			place--;
		}
		if(player > _targetEnemy1_3Car.transform.position.x)
		{
			place--;
		}

		if(place == 4)
		{
			return "4th";
		}
		else
		if(place == 3)
		{
			return "3rd";
		}
		else
		if(place == 2)
		{
			return "2nd";
		}
		else
		if(place == 1)
		{
			return "1st";
		}
		
		return "-st";
	}

    public int CurrentCarPlaceInt()
    {
        float player = _targetMainCar.transform.position.x;
        // Same ranking rule as CurrentCarPlace, returned as a number from 1 to 4.
        byte place = 4;

        if (player > _targetEnemy1_1Car.transform.position.x)
        {
            place--;
        }
        if (player > _targetEnemy1_2Car.transform.position.x)
        {
            place--;
        }
        if (player > _targetEnemy1_3Car.transform.position.x)
        {
            place--;
        }

        return place;
    }
}
