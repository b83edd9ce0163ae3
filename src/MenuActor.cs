/*
 * Drives the main menu visuals. It picks the logo sprites for the current language, with Russian
 * or else English. On start it blinks the car headlights twice, then starts the menu music. Beep
 * lets other objects trigger another blink. The drag methods play a sound and turn on centering
 * for their panel.
 */
using UnityEngine;
using System.Collections;

public class MenuActor : MonoBehaviour
{
    public GameObject DragPanel_desktop;
    public GameObject DragPanel_racing;

    public UISprite[] CarHeadLights;
    /// <summary>
    /// True while LightBlink runs; Beep checks it so a new blink does not overlap a running one,
    /// but FirstBlink starts its blinks without checking.
    /// </summary>
    private bool _coroutineIsRun = false;

    private UISlicedSprite logoDesktop;
    private UISlicedSprite logoRacing;

	private string _logoDesktopPrefix = "logo_desktop_";
	private string _logoRacingPrefix = "logo_racing_";

	public void Localize()
	{
        // The logo sprites are looked up here rather than cached in Start, so Localize can be
        // called on its own.
        logoDesktop = DragPanel_desktop.GetComponentInChildren<UISlicedSprite>();
        logoRacing = DragPanel_racing.GetComponentInChildren<UISlicedSprite>();

        string lang = "en";
		if (Managers.Language.language == "ru")
		{
			lang = "ru";
		}

		logoDesktop.spriteName = _logoDesktopPrefix + lang;
		logoRacing.spriteName = _logoRacingPrefix + lang;
	}

    void Start()
    {
		Localize();
        StartCoroutine("FirstBlink");

    }

    public void Beep()
    {
        if (!_coroutineIsRun)
        {
            StartCoroutine("LightBlink");
        }
    }

    IEnumerator FirstBlink()
    {
        yield return new WaitForSeconds(0.5f);
        StartCoroutine("LightBlink");

        yield return new WaitForSeconds(0.5f);
        StartCoroutine("LightBlink");

        yield return new WaitForSeconds(1f);
        Managers.Audio.PlayMusicTrack("back_menu", 1f, true);
    }

    IEnumerator LightBlink()
    {
        _coroutineIsRun = true;

        // t runs from 0 to 5, giving six steps of 0.2 alpha up and then six down; the tiny wait
        // puts each step on a later frame.
        for (int t = 0; t <= 5; t++)
        {
            yield return new WaitForSeconds(0.001f);
            foreach (UISprite l in CarHeadLights)
            {
                l.alpha += 0.2f;
            }
        }

        // The sound plays at the peak, between the fade in and the fade out.
        Managers.Audio.PlayAsync("1-2-3");

        for (int t = 0; t <= 5; t++)
        {
            yield return new WaitForSeconds(0.001f);
            foreach (UISprite l in CarHeadLights)
            {
                l.alpha -= 0.2f;
            }
        }

        _coroutineIsRun = false;
    }

	public void EnabledDragDesktop()
	{
        Managers.Audio.Play("buttonMove");
        // Centering is switched on only when this is called; nothing here turns it back off.
        DragPanel_desktop.GetComponentInChildren<UICenterOnChild>().enabled = true;
	}

    public void EnabledDragRacing()
    {
        Managers.Audio.Play("buttonMove");
        DragPanel_racing.GetComponentInChildren<UICenterOnChild>().enabled = true;
    }
}
