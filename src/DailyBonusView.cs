/*
 * Window for the daily bonus. It colors one slot per day, switches the collect button between
 * clickable and timer modes, and turns the candy rotation and shine effects on or off. The manager
 * drives it through SetDays and SetTimer. Show and Hide open and close the window, and Hide
 * restores the candy effects according to whether the manager says a reward can be collected.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyBonusView : MonoBehaviour
{
    public List<DailyDayCheck> DailyDay = new List<DailyDayCheck>();
    public UILabel captionText;

    public BoxCollider ColliderCollect;
    public UISprite CollectBgSprite;
    public UILabel CollectLabel;

    public GameObject windowContainer;
    public TweenRotationOverride candyRatation;
    public GameObject candyShine;

    private Color32 c_orange = new Color32(100, 0, 0, 255);
    private Color32 c_blue = new Color32(20, 67, 135, 255);

    private DailyBonusManager _dailyBonusManager;

    public DailyBonusManager manager
    {
        get
        {
            if (_dailyBonusManager == null)
            {
                _dailyBonusManager = FindObjectOfType(typeof(DailyBonusManager)) as DailyBonusManager;
            }

            return _dailyBonusManager;
        }
    }


    void Localize()
    {
        captionText.text = Managers.Language.GetTextValue("Daily.DailyBonus");

        // The loop starts at 1, so slot i holds day i and element 0 of the list is never touched.
        for (int i = 1; i < DailyDay.Count; i++)
        {
            DailyDay[i].Localize(i);
        }

        // The collect caption is only rewritten while the button is active, because the label
        // shows the countdown text otherwise.
        if (ColliderCollect.enabled)
        {
            CollectLabel.text = Managers.Language.GetTextValue("Daily.Collect");
        }
    }

    public void SetDays(int current_day, bool available)
    {

        // For current_day 3, days 1 and 2 are green and the rest blue; if available, day 3 is then
        // repainted orange.
        for (int i = 1; i < DailyDay.Count; i++)
        {
            if (i < current_day)
            {
                DailyDay[i].SetColor("green");
            }
            else
            {
                DailyDay[i].SetColor("blue");
            }

        }
        if (available)
        {
            DailyDay[current_day].SetColor("orange");
        }
        CollectButtonState(available);
        SetCandyState(available);
    }

    public void CollectButtonState(bool active)
    {
        // Disabling the collider is what stops the button from being pressed while the reward is
        // not ready.
        ColliderCollect.enabled = active;
        if (active)
        {
            CollectBgSprite.spriteName = "dailyBonus_btn_body_0002";
            CollectLabel.color = c_orange;
            CollectLabel.text = Managers.Language.GetTextValue("Daily.Collect");
        }
        else
        {
            CollectBgSprite.spriteName = "dailyBonus_btn_body_0001";
            CollectLabel.color = c_blue;
        }
    }

    public void SetTimer(string second)
    {
        // Reuses the collect label to show the countdown while the button is inactive.
        CollectLabel.text = second;
    }

    public void SetCandyState(bool active)
    {
        candyRatation.enabled = active;
        candyShine.SetActive(active);
    }

    public void Show()
    {
        Localize();
        windowContainer.SetActive(true);
        // The candy effects are turned off while the window is open, even when a reward is ready.
        SetCandyState(false);
        Managers.Audio.Play("candy", 0.6f, false);
    }

    public void Hide()
    {
        windowContainer.SetActive(false);
        SetCandyState(manager.CanCollect);
    }


}
