/*
 * Toggle button that flips between an on and an off look each time it is released, and tells a
 * target object which state it entered. The label reads either the Sound or the Music caption,
 * picked by isSound, followed by a localized On or Off.
 */
using UnityEngine;

public class ButtonCheckbox : MonoBehaviour {
	public UISprite  Background;
	public UILabel Text;
	public string btnActive;
	public string btnNoactive;

	public GameObject Target;
	public string FunctionNameOn;
	public string FunctionNameOff;

	public bool isSound;

    public void StartState(bool state)
    {
        SetState(state);
    }

    /// <summary>
    /// Sets the sprite, the label text and the stored flag only; it sends no message, so it can set
    /// the starting state without calling the target.
    /// </summary>
    public void SetState(bool active)
    {
        if (active)
        {
            Background.spriteName = btnActive;
			Text.text = (isSound ? Managers.Language.GetTextValue("Settings.Sound") : Managers.Language.GetTextValue("Settings.Music")) + ": " + Managers.Language.GetTextValue("Settings.On");
            _active = true;
        }
        else
        {
            Background.spriteName = btnNoactive;
			Text.text = (isSound ? Managers.Language.GetTextValue("Settings.Sound") : Managers.Language.GetTextValue("Settings.Music")) + ": " + Managers.Language.GetTextValue("Settings.Off");
            _active = false;
        }
    }

    /// <summary>
    /// Starts true, so a first release before any SetState call switches to off.
    /// </summary>
    private bool _active = true;
    void ToggleState()
    {
        SetState(!_active);

        // Notify the target that the checkbox has been checked or unchecked
        Target.SendMessage(_active ? FunctionNameOn : FunctionNameOff);
    }

	/// <summary>
	/// The toggle runs on release (pressed false), not on press, so one tap flips the state once.
	/// </summary>
	void OnPress(bool pressed) {if (!pressed) ToggleState();}
}
