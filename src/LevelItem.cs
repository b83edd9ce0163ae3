/*
 * Component for a level entry, receiving Awake and a click callback with a GameObject.
 */
using UnityEngine;

public class LevelItem : MonoBehaviour {
	
	private void Awake() {
		
	}

	private void OnClick(GameObject go ) {

	}
}
