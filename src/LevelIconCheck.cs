/*
 * Sets up one level button in the gallery. The level number comes from the GameObject name. Locked
 * levels get the "0" background and default stars. Open levels get the active pack's background,
 * plus gold or white stars for each finished mission. Race levels add an "_r" suffix to the
 * background sprite.
 */
using UnityEngine;

public class LevelIconCheck : MonoBehaviour
{
 	public UISlicedSprite StarIco_1;
    public UISlicedSprite StarIco_2;
    public UISlicedSprite StarIco_3;
    public UISlicedSprite BgIco;
    public UILabel Label;
	[SerializeField]
    private int _actPack;
	[SerializeField]
    private int _number;

    private string _bgNamePrefix = "levlItm_0";
    private string _starDefaultName = "levels_star_default";
    private string _starWhiteName = "levels_star_white";
    private string _starGoldName = "levels_star_gold";

    private Color32 _labelColorActive = new Color32(13, 51, 114, 255);

	private void Localize(int number)
	{
        // For ru and fr only the bare number is shown, at a larger scale of 120; other languages
        // show the localized word plus the number at scale 80.
        if (Managers.Language.language == "ru" || Managers.Language.language == "fr")
        {
            Label.text = _number.ToString();
            Label.transform.localScale = new Vector3(120, 120, 1);
            return;
        }

        Label.transform.localScale = new Vector3(80, 80, 1);
        Label.text = Managers.Language.GetTextValue("Levels.level") + " " + _number.ToString();
	}

    public void CheckIcons()
    {
        _actPack = Managers.Progress.ActivePack;
        // The GameObject name must be a plain integer, or int.Parse throws.
        _number = int.Parse(gameObject.name);
		Localize(_number);

        if (!Managers.Progress.Level(_number).isOpened)
        {
            CheckNoactiveState();
        }
        else
        {
			CheckActiveState();
        }
    }

    private void CheckNoactiveState()
    {       
        if (!Managers.Progress.isRace(_number))
        {
            // For a locked level the sprite name becomes "levlItm_00", or "levlItm_00_r" for a
            // race level.
            BgIco.spriteName = _bgNamePrefix + "0";
        }
        else
        {
            BgIco.spriteName = _bgNamePrefix + "0_r";
        }
        
        StarIco_3.spriteName = StarIco_2.spriteName = StarIco_1.spriteName = _starDefaultName;
        Label.effectStyle = UILabel.Effect.None;
        Label.color = _labelColorActive;
    }

    private void CheckActiveState()
    {
		if (!Managers.Progress.isRace(_number))
        {
            // For pack 2 the sprite name is "levlItm_02", or "levlItm_02_r" for a race level.
            BgIco.spriteName = _bgNamePrefix + _actPack;
        }
        else
        {
            BgIco.spriteName = _bgNamePrefix + _actPack + "_r";
        }

        StarIco_1.spriteName = Managers.Progress.Level(_number).Mission1IsComplete ? _starGoldName : _starWhiteName;
        StarIco_2.spriteName = Managers.Progress.Level(_number).Mission2IsComplete ? _starGoldName : _starWhiteName;
        StarIco_3.spriteName = Managers.Progress.Level(_number).Mission3IsComplete ? _starGoldName : _starWhiteName;

        Label.color = _labelColorActive;
        Label.effectStyle = UILabel.Effect.Outline;
        Label.effectColor = new Color(1, 1, 1, 1);
        Label.effectDistance = new Vector2(3, 3);
    }
}
