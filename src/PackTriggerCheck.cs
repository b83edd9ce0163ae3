/*
 * When a pack collider enters this trigger, the collider's name is parsed as a number and becomes
 * the gallery's focused pack, which also updates the arrows.
 */
using UnityEngine;

public class PackTriggerCheck : MonoBehaviour
{
    private LevelsGalleryManager scrollManager;

	void Start()
	{
		scrollManager = (LevelsGalleryManager)FindObjectOfType(typeof(LevelsGalleryManager));

	}

	void OnTriggerEnter ( Collider collider  )
	{	
		scrollManager.NumberOfFocusedPack = int.Parse(collider.name);
	}
}
