/*
 * Score setter also writes the value to PlayerPrefs key "Score".
 */
using UnityEngine;

public class Player : IPlayer
{
     private int _score;
     public Player ()
    {
    }

        public int Score {
        get{
		return _score;
		}
       set {
			_score = value;
			PlayerPrefs.SetInt("Score",_score);
		}
	}
}
