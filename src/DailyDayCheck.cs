/*
 * One day slot in the daily bonus window. Localize fills in the day caption and that day's coin
 * reward, and SetColor switches the slot between three looks: green, orange with shine, and blue.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyDayCheck : MonoBehaviour
{
    public UISprite bg_sprite;
    public GameObject shine;
    public UILabel coinsLabel;
    public UILabel coinsValueLabel;
    public UILabel dayLabel;

    /// <summary>
    /// The static dictionary is never read or written in the code shown.
    /// </summary>
    private static Dictionary<string, int> co;

    private Color32 c_green = new Color32(0, 100, 0, 255);
    private Color32 c_orange = new Color32(100, 0, 0, 255);
    private Color32 c_blue = new Color32(20, 67, 135, 255);

    [HideInInspector]
    public int dayNumber;

    public void Localize(int dayNumber)
    {
        dayLabel.text = Managers.Language.GetTextValue("Daily.Day") + " " + dayNumber.ToString();
        coinsLabel.text = Managers.Language.GetTextValue("GetCoins.Coins");
        coinsValueLabel.text = Managers.GameOps.GetDailyReward(dayNumber).ToString();
    }

    /// <summary>
    /// A color string other than the three handled ones leaves the slot unchanged.
    /// </summary>
    public void SetColor(string color)
    {
        switch (color)
        {
            case ("green"):
                // The chained assignment gives all three labels the same color.
                dayLabel.color = coinsLabel.color = coinsValueLabel.color = c_green;
                bg_sprite.spriteName = "dailyBonus_slot_body_0004";
                SetShineState(false);
                break;

            case ("orange"):
                dayLabel.color = coinsLabel.color = coinsValueLabel.color = c_orange;
                bg_sprite.spriteName = "dailyBonus_slot_body_0003";
                SetShineState(true);
                break;

            case ("blue"):
                dayLabel.color = coinsLabel.color = coinsValueLabel.color = c_blue;
                bg_sprite.spriteName = "dailyBonus_slot_body_0002";
                SetShineState(false);
                break;
        }
    }

    public void SetShineState(bool active)
    {
        shine.SetActive(active);
    }

}
