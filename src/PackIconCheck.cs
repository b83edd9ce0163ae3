/*
 * One pack tile in the pack strip. It shows the pack's stars out of 36 and shows or hides the
 * lock. Packs 1 and 2 unlock when their first level is open, or when there are enough stars; in
 * that case the first level is also marked open. Clicking opens the pack's levels only while the
 * tile is centered.
 */
using UnityEngine;

public class PackIconCheck : MonoBehaviour 
{
    private LevelsGalleryManager _levels;
    public UILabel StarsLabel;
    public GameObject LockGO;
    private int _number;

    public LevelsGalleryManager Levels
    {
        get
        {
            if (_levels == null)
            {
                _levels = (LevelsGalleryManager)FindObjectOfType(typeof(LevelsGalleryManager));
            }
            return _levels;
        }
    }

	void Start()
	{
        // The tile's GameObject name must be its pack number.
        _number = int.Parse(gameObject.name);
		CheckIcons();
	}

    void CheckIcons()
    {

        if (StarsLabel != null)
        {
			StarsLabel.text = ("[323289]" + Managers.Progress.GetPackStars(_number)) + "[-]/" + 36;
        }

        if(LockGO != null)
        {
            bool unlocked = false;
            // Packs above 2 always keep the lock shown.
            if(_number <= 2)
            {
                if (Managers.Progress.Level(_number, 1).isOpened)
                {
                    unlocked = true;
                }
                else if (Managers.Progress.EnoughStarsToOpenPack(_number))
                {
                    unlocked = true;
                    Managers.Progress.Level(_number, 1).isOpened = true;
                }
            }

            LockGO.SetActive(!unlocked);
        }
    }

    void OnClick()
    {
        // The click counts only when the tile's world x is within 0.5 of zero, that is, when it
        // has scrolled to the middle.
        if (Mathf.Abs((transform.position.x)) < 0.5)
        {
            Levels.ShowLevels(gameObject);
        }
    }
}
