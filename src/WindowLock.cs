/*
 * Runs one popup window that is reused for several prompts: game reset, cheat, achievement,
 * download links and locked pack. Every public Show method goes through Show, which sets the
 * texts, records an action tag and switches the confirm, collect and link buttons. The button
 * handlers then act on that recorded state: Confirm uses the tag, and Collect uses the achievement
 * name from the last ShowAchi call.
 */
using UnityEngine;

public class WindowLock : MonoBehaviour
{
    public GameObject window;
    public UILabel title;
    public UILabel text;
    public GameObject confirmButton;
    public GameObject collectButton;
    public GameObject links;

    /// <summary>
    /// Holds empty, "reset" or "cheat"; an empty tag makes Show hide the confirm button.
    /// </summary>
    string _confirm = string.Empty;
    string _achiName = string.Empty;

    void Show(string caption, string info, string confirm, bool collect, bool showLinks)
    {
        title.text = caption;
        text.text = info;
        _confirm = confirm;
        confirmButton.SetActive(confirm != string.Empty);
        collectButton.SetActive(collect);
        links.SetActive(showLinks);
        window.SetActive(true);
    }

    public void Hide()
    {
        window.SetActive(false);
    }

    public void ShowResetGame()
    {
        Show(Managers.Language.GetTextValue("Settings.ResetGame"), Managers.Language.GetTextValue("Lock.ResetGame"), "reset", false, false);
    }

    public void ShowCheat()
    {
        Show(string.Empty, Managers.Language.GetTextValue("Lock.Cheat"), "cheat", false, false);
    }

    public void ShowAchi(string name, string achiTitle, string info, bool complete, bool collected)
    {
        // Collect later marks this name, so it must be set for the achievement being shown.
        _achiName = name;
        Show(achiTitle, info, string.Empty, complete && collected, false);
    }

    public void ShowDownloadLinks()
    {
        Show("DOWNLOAD", string.Empty, string.Empty, false, true);
    }

    public void ShowPackLocked(int stars)
    {
        // With 12 stars the text reads the Collect phrase, a space, 12, a space and then the Stars
        // phrase.
        Show(string.Empty, Managers.Language.GetTextValue("Achievements.Collect") + " " + stars + " " + Managers.Language.GetTextValue("Achievements.Stars"), string.Empty, false, false);
    }

    // Buttons of the window (NGUI button messages)
    public void Confirm()
    {
        Hide();
        if (_confirm == "reset")
        {
            ((SettingsManager)FindObjectOfType(typeof(SettingsManager))).stat.reset_pressed = true;
            Managers.Progress.Reset();
        }
        else if (_confirm == "cheat")
        {
            Managers.CHEAT = true;
            // Reloads the current scene so that it rebuilds with the cheat flag set.
            Application.LoadLevel(Application.loadedLevelName);
        }
    }

    public void Collect()
    {
        Managers.Achievements.SetIsCollect(_achiName);
        collectButton.SetActive(false);
    }

    public void LinkiOS()
    {
        Managers.Game.LoadURLiOS();
    }

    public void LinkAndroid()
    {
        Managers.Game.LoadURLAndroid();
    }
}
