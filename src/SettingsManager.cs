/*
 * Runs the settings screen: it fills the localized labels, toggles sound and music, cycles the
 * language, switches between the settings panel and a scrolling credits view, and offers social
 * links, ad test buttons and a hidden cheat sequence. Start snapshots the current audio and
 * language state into stat, each handler records what the player changed, and SendStatictics
 * reports the snapshot only when CloseButton leaves the settings panel. Update watches the Escape
 * key, which needs two presses within 1.2 seconds to quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SettingsManager : MonoBehaviour
{
    static Dictionary<string, int> cp;
    //------------------
    //    LABELS       
    //------------------
    public UILabel playLabel;
    public UILabel settingsLabel;
    public UILabel audioLabel;
    public UILabel creditsLabel;
    public UILabel resetGameLabel;
    public UILabel languageLabel;
    public UISprite languageSprite;
    public UILabel syncLabel;
    public UILabel creditsTeamLabel;
    //------------------
    //    PANELS        
    //------------------
    public GameObject Settings;
    public GameObject CreditsUICamera;
    public GameObject SettingsPanel;
    public GameObject CreditsArea;
    public GameObject ButtonSound;
    public GameObject ButtonMusic;
    public WindowLock resetWindow;
    public GameObject DailyBonus;

    public GameObject AdAnchor;

    /// <summary>
    /// True only during the window opened by escapeTrueForSeconds, when a second Escape quits.
    /// </summary>
    bool isEscape = false;
    /// <summary>
    /// These two counters form the hidden cheat sequence handled in SheatButton and Sheat2Button.
    /// </summary>
    int cheatCounter = 0;
    int cheat2Counter = 0;
    //---------------------
    //     STATISTICS
    //---------------------
    public struct SettingsStatistic
    {
        public bool sound_changed;
        public string sound_state;
        public bool music_changed;
        public string music_state;
        public bool credits_viewed;
        public bool reset_viewed;
        public bool reset_pressed;
        public bool language_changed;
        public string language_state;
    }
    public SettingsStatistic stat;
    void InitStatistics()
    {
        stat.sound_changed = false;
        // Seeded from the live settings so that an unchanged setting still reports its current
        // state.
        stat.sound_state = Managers.Audio.IsSound ? "on" : "off";
        stat.music_changed = false;
        stat.music_state = Managers.Audio.IsMusic ? "on" : "off";
        stat.credits_viewed = false;
        stat.reset_viewed = false;
        stat.reset_pressed = false;
        stat.language_changed = false;
        stat.language_state = Managers.Language.language;
    }
    void SendStatictics()
    {
        Managers.GameOps.Settings(stat.sound_changed, stat.sound_state,
                                  stat.music_changed, stat.music_state,
                                  stat.credits_viewed,
                                  stat.reset_viewed,
                                  stat.reset_pressed,
                                  stat.language_changed, stat.language_state);
    }
    //-------------------------------------

    void Localize()
    {
        playLabel.text = Managers.Language.GetTextValue("Menu.Play");
        settingsLabel.text = Managers.Language.GetTextValue("Settings.Settings");
        audioLabel.text = Managers.Language.GetTextValue("Settings.Audio");
        // Initializes the checkbox visuals from the current audio settings, so reopening or
        // relocalizing shows the true state.
        ButtonSound.GetComponent<ButtonCheckbox>().StartState(Managers.Audio.IsSound);
        ButtonMusic.GetComponent<ButtonCheckbox>().StartState(Managers.Audio.IsMusic);
        creditsLabel.text = Managers.Language.GetTextValue("Settings.Credits");
        resetGameLabel.text = Managers.Language.GetTextValue("Settings.ResetGame");
        languageLabel.text = Managers.Language.GetTextValue("Settings.LanguageName");
        // The flag sprite name follows the language code, for example "languages_de" for German.
        languageSprite.spriteName = "languages_" + Managers.Language.language;
        syncLabel.text = Managers.Language.GetTextValue("Settings.Sync");
    }

    void ChangeLanguage()
    {
        // Codes advance en to ru, de, fr, pt and es. Any code not listed, including "es", falls
        // back to "en", which closes the cycle.
        string currentlang = "en";
        switch (Managers.Language.language)
        {
            case "en":
                {
                    currentlang = "ru";
                }
                break;
            case "ru":
                {
                    currentlang = "de";
                }
                break;
            case "de":
                {
                    currentlang = "fr";
                }
                break;
            case "fr":
                {
                    currentlang = "pt";
                }
                break;
            case "pt":
                {
                    currentlang = "es";
                }
                break;
        }
        // The language is both applied now and stored as the default, and the PlayerPrefs flag
        // records that the player has chosen one.
        Managers.Language.ChangeLanguage(currentlang);
        Managers.Language.SetDefaultLanguage(currentlang);
        PlayerPrefs.SetString("LanguageFirstChange", "true");

        stat.language_changed = true;
        stat.language_state = currentlang;
        
        // Relabels this screen and the MenuActor in the scene. The latter needs a MenuActor to be
        // present.
        Localize();
        (FindObjectOfType(typeof(MenuActor)) as MenuActor).Localize();
    }

	void Start () 
	{
        // The ad test controls are shown only when the cheat flag is set.
        AdAnchor.SetActive(Managers.CHEAT);
        InitStatistics();
        Localize();
    }

    void CreditsPanelOn() 
	{
        stat.credits_viewed = true;
        SettingsPanel.SetActive(false);
        CreditsUICamera.SetActive(true);
        settingsLabel.text = Managers.Language.GetTextValue("Settings.Credits");
        creditsTeamLabel.text = TeamText;
        // The credits tween is enabled and reset each time the panel opens, then the camera is set
        // to y -100, keeping its x and z.
        CreditsUICamera.GetComponent<TweenPositionOverride>().enabled = true;
        CreditsUICamera.GetComponent<TweenPositionOverride>().Reset();
        CreditsUICamera.transform.localPosition = new Vector3(CreditsUICamera.transform.localPosition.x, -100f, CreditsUICamera.transform.localPosition.z);
    }

    void SettingsPanelOn()
    {
        CreditsUICamera.GetComponent<TweenPositionOverride>().enabled = false;
        CreditsUICamera.SetActive(false);
        SettingsPanel.SetActive(true);
        settingsLabel.text = Managers.Language.GetTextValue("Settings.Settings");
    }
    void CloseButton()
    {
        // An open credits view means Close only returns to settings. Statistics are sent only when
        // settings themselves close.
        if (CreditsUICamera.activeSelf)
            SettingsPanelOn();
        else
        { 
            SettingsHide();
            SendStatictics();
        }
    }
    void SoundOn()
    {
        Managers.Audio.IsSound = true;
        stat.sound_changed = true;
        stat.sound_state = "on";
    }
    void SoundOff()
    {
        Managers.Audio.IsSound = false;
        stat.sound_changed = true;
        stat.sound_state = "off";
    }

    void MusicOn()
    {
        Managers.Audio.IsMusic = true;
        // Turning music on also restarts the menu track, and turning it off stops that same track.
        Managers.Audio.Play("back_menu", 1, true);
        stat.music_changed = true;
        stat.music_state = "on";
    }

    void MusicOff()
    {
        Managers.Audio.IsMusic = false;
        Managers.Audio.Stop("back_menu");
        stat.music_changed = true;
        stat.music_state = "off";
    }

    void SettingsHide()
    {
        Settings.SetActive(false);
        SettingsPanel.SetActive(false);
        // Also hides the credits camera, so closing never leaves it showing.
        CreditsUICamera.SetActive(false);
    }
    
    void SettingsUnhide()
    {
        Settings.SetActive(true);
        SettingsPanel.SetActive(true);
    }
    
    void ShowDelWindow()
    {
        resetWindow.ShowResetGame();
        stat.reset_viewed = true;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) Escape();
    }

    void Escape()
    {
        // First press shows a confirmation toast and arms quitting for 1.2 seconds; a second press
        // in that time quits.
        if (isEscape) Application.Quit();
        else StartCoroutine("escapeTrueForSeconds", 1.2f);
    }

    IEnumerator escapeTrueForSeconds(float delay)
    {
        isEscape = true;
        AndroidToast.ShowToastNotification(Managers.Language.GetTextValue("Quit.AreYouSure"), 1);
        yield return new WaitForSeconds(delay);
        // When the delay ends without a second press, Escape goes back to needing two presses.
        isEscape = false;
    }

    public void Facebook() 
	{
        // Each social button logs the event through GameOps before opening the external page.
        Managers.GameOps.Facebook();
        Application.OpenURL("https://www.facebook.com/Telnotix");
    }

    public void Twitter() 
	{
        Managers.GameOps.Twitter();
        Application.OpenURL("https://twitter.com/telnotixgames");
    }

    public void LinkiOS()
    {
        Managers.Game.LoadURLiOS();
    }

    public void LinkAndroid()
    {
        Managers.Game.LoadURLAndroid();
    }
    
    public void Ad1() 
	{
        // These forced ad calls pick the network by the name string passed to the ad manager.
        Managers.Ad.ShowForce("vungle");
    }

    public void Ad2()
    {
        Managers.Ad.ShowForce("chartboost");
    }

    public void Ad3()
    {
        Managers.Ad.ShowForce("admob");
    }

    public void Ad3b()
    {
        Managers.Ad.ShowAdmobBaner();
    }

    public void Ad3h()
    {
        Managers.Ad.HideAdmob();
    }

    public void SheatButton()
    {
        // The first step of the cheat sequence, which only counts presses.
        cheatCounter += 1;
    }

    public void Sheat2Button()
    {
        // Presses on the second button count only after ten presses on the first. Ten such presses
        // open the cheat window and reset both counters, so the sequence must be entered in full
        // again.
        if (cheatCounter >= 10)
        {
            cheat2Counter += 1;
            if ((cheat2Counter >= 10))
            {
                resetWindow.ShowCheat();

                cheatCounter = cheat2Counter = 0;
            }
        }
    }

    string TeamText
    {
        get
        {
            string ret = string.Empty;
            // Every heading starts with this color tag and a line break and ends with "[-]", which
            // returns to the outer color set at the start of ret.
            string colorbox = "[152565]\n";
            string linebreak = "\n";

            string copyright = colorbox + Managers.Language.GetTextValue("Credits.Copyright") + "[-]";
            string published = colorbox + Managers.Language.GetTextValue("Credits.Published") + "[-]";
            string developed = colorbox + Managers.Language.GetTextValue("Credits.Developed") + "[-]";

            string producers = colorbox + Managers.Language.GetTextValue("Credits.Producers") + "[-]\n";
            string programs = colorbox + Managers.Language.GetTextValue("Credits.Programming") + "[-]\n";
            string art = colorbox + Managers.Language.GetTextValue("Credits.Art") + "[-]\n";
            string levelDesign = colorbox + Managers.Language.GetTextValue("Credits.Level") + "[-]\n";
            string music = colorbox + Managers.Language.GetTextValue("Credits.Music") + "[-]\n";
            string testers = colorbox + Managers.Language.GetTextValue("Credits.Testers") + "[-]\n";

            ret = "[1E57AD]" + copyright + published + developed +
                linebreak + producers + "Mark Fenwick, Laura Pine, \nTom Brook, Adam Norberg" +
                linebreak + programs + "Simon Halvorsen" +
                linebreak + art + "Owen Marsh, Helen Reed,\nClara Grant, Felix Hollow,\nIris Vale" +
                linebreak + levelDesign + "Martin Crest" +
                linebreak + music + "Hugo Lake" + 
                linebreak + testers + "Nina Frost, \nOscar Wells,\nDean Holt, Ralph Shaw,\nYves Carter, \nPeter Halvorsen, \nGreg Banks, \nNadia Cole, \nVince Moor, Ben Norberg" +
                linebreak + colorbox + "WWW.TELNOTIX.COM\nWWW.LORVIZO.COM";
            return ret;
        }
    }
}
