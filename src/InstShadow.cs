/*
 * Spawns the saved ghost car for the current level. On Awake it reads the PlayerPrefs record named
 * after the loaded level, instantiates the matching prefab at the stored start point and applies
 * the stored decal, wheel skin and color.
 */
using UnityEngine;

public class InstShadow : MonoBehaviour
{	
	
	public GameObject[] shadowPrefs;
	
	[SerializeField]
	private GameObject _selectedPref;
	
	
	string _recordName;
	string _lineReaded;
	string[] _alllineReaded;
	string[] _arraySplited;
	
	Vector3 _startPos;
	
	int _car;
	int _decal;
	int _wheels;
	int _color;
	
	bool _normal = true;
	
	char _separator = ' ';
	char _separatorS = '|';

	void Awake()
	{
		_recordName = Application.loadedLevelName + "_GhostRecord";
		_normal = Managers.Race.Level.TypeIsNormal;
		
		// Only normal-type levels that already have a saved record spawn a ghost.
		if (!PlayerPrefs.HasKey(_recordName) || !_normal)
			return;
		
		_lineReaded = PlayerPrefs.GetString(_recordName);
	
		// The record layout is "car decal wheels color|x y": "2 1 0 3|4.5 -1.2" spawns
		// shadowPrefs[2] at (4.5, -1.2, 0.03).
		_alllineReaded = _lineReaded.Split(_separatorS);	
		
		_arraySplited = _alllineReaded[0].Split(_separator);
		
		_car = int.Parse(_arraySplited[0]);
		_decal = int.Parse(_arraySplited[1]);
		_wheels = int.Parse(_arraySplited[2]);
		_color = int.Parse(_arraySplited[3]);
		
		_arraySplited = _alllineReaded[1].Split(_separator);
		_startPos = new Vector3(float.Parse(_arraySplited[0]), float.Parse(_arraySplited[1]), 0.03f);
		
		_selectedPref = (GameObject)Instantiate(shadowPrefs[_car], _startPos, Quaternion.identity);

		_selectedPref.GetComponent<CarSkiner>().SetDecal(_decal);
		_selectedPref.GetComponent<CarSkiner>().SetWheelSkin(_wheels);
		_selectedPref.GetComponent<CarSkiner>().SetColor(_color);
	}
}
