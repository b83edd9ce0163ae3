using UnityEngine;
using UnityEngine.SocialPlatforms;


public class InterfaceContainer : Singleton<InterfaceContainer>
{
    public GameObject HelpPanel;
    public GameObject InterfacePanel;
    public GameObject EndDialogPanel;
    public GameObject TodoListPanel;
    public GameObject PausePanel;
    public GameObject DebugPanel;
	public GameObject ControllButtons;

    void Awake()
    {
        // The debug panel is visible only when the cheat flag is set.
        DebugPanel.SetActive(Managers.CHEAT);
	if(Managers.isWebPlayer) ControllButtons.SetActive(false);
        InterfacePanel.SetActive(true);
        if (Application.loadedLevelName.Equals("1_01"))
        {
            firstShowHelp = true;
            ShowHelp();
        }
        else
            TodoListPanel.SetActive(true);
    }

	
    bool firstShowHelp;

    public void ShowHelp()
    {
        HelpPanel.SetActive(true);
        // Sound is skipped while Managers.Audio is null.
        if (Managers.Audio != null)
            Managers.Audio.Play("click_levelpack");
    }

    public void HideHelp()
    {
        HelpPanel.SetActive(false);
        if (firstShowHelp)
        {
            TodoListPanel.SetActive(true);
            firstShowHelp = false;
        }
    }
}
