/*
 * Binds a checkbox to the music setting: it starts checked when music is off, and each click flips
 * the setting.
 */
using UnityEngine;

public class MusicToggle : MonoBehaviour
{
    [SerializeField] private UICheckbox _checkbox;

    void Start()
    {
        if (gameObject.GetComponent<UICheckbox>() == null && _checkbox == null) _checkbox = new UICheckbox();
        // A checkbox on this object takes precedence over the serialized one.
        if (gameObject.GetComponent<UICheckbox>() != null) _checkbox = gameObject.GetComponent<UICheckbox>();
        _checkbox.isChecked = !Managers.Audio.IsMusic;
    }

    void OnClick()
    {
        Managers.Audio.IsMusic = !Managers.Audio.IsMusic;
    }
}
