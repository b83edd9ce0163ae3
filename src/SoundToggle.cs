/*
 * Binds a checkbox to the sound setting: it starts checked when sound is off, and each click flips
 * the setting.
 */
using UnityEngine;

public class SoundToggle : MonoBehaviour
{
    [SerializeField] private UICheckbox _checkbox;

    void Start()
    {
        if (gameObject.GetComponent<UICheckbox>() == null && _checkbox == null) _checkbox = new UICheckbox();
        // A checkbox on this object takes precedence over the serialized one.
        if (gameObject.GetComponent<UICheckbox>() != null) _checkbox = gameObject.GetComponent<UICheckbox>();
        _checkbox.isChecked = !Managers.Audio.IsSound;
    }

    void OnClick()
    {
        Managers.Audio.IsSound = !Managers.Audio.IsSound;
    }
}
