/*
 * Plays the end-of-level bonus sequence. StartBonus walks the completed missions, then a time
 * record, then collected stars, calling ShowBonus to reveal a tilted badge and caption for each.
 * Each item adds to the end dialog's LocalScore and is followed by a pause. When the sequence
 * finishes, or when there is nothing to show, control passes to the end dialog's advertising.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogBonusLabels : MonoBehaviour 
{
    public GameObject labelText;
    public GameObject time;
    public GameObject starsCollect;
    public GameObject stars;
    public GameObject flip;
    public GameObject backFlip;
    public GameObject frontFlip;
    public GameObject doubleFlip;
    public GameObject doubleFrontFlip;
    public GameObject doubleBackFlip;
    public GameObject airTime;
    public GameObject leadTime;
    public GameObject no_extras;

    /// <summary>
    /// Badges and the caption are tilted by a random angle within ±rotRange degrees, drawn fresh
    /// through Rot on each call.
    /// </summary>
    float rotRange = 10;

    [SerializeField]
    private UILabel _2xLabel;

    public EndDialogView _lvlEndDialog;

    /// <summary>
    /// Depth boost for the next badge. It grows by 2 after every ShowBonus and is never reset, so
    /// boosts run 1, 3, 5 … across all calls on this instance.
    /// </summary>
    int depthInc = 1;

    float Rot
    {
        get
        {
            return UnityEngine.Random.Range(-rotRange, rotRange);
        }
    }

	public IEnumerator StartBonus(List<LevelData.MissionType> list, bool timeRecord, int starsCollected, bool noOneStar, int bonusPrice, float delay)
    {
        // With no missions, no time record and no stars, only the no-extras caption (if assigned)
        // is shown. The advertising follows at once, and the rate-us check at the end is skipped.
        if(list.Count == 0 && !timeRecord && starsCollected == 0)
        {
            if(no_extras!=null)
            {
                no_extras.SetActive(true);
                no_extras.GetComponent<UILabel>().text = Managers.Language.GetTextValue("Bonus.NoExtras");
            }
            _lvlEndDialog.ShowAdvertising();
            yield break;
        }

		_2xLabel.gameObject.SetActive(Managers.Race.LocalMultiplier);
        
        int _bonusPrice = bonusPrice;

        // Each listed mission adds bonusPrice to the score, so three missions at price 100 add
        // 300. Mission types without a case here leave go null and are skipped with no score and
        // no delay.
        foreach(LevelData.MissionType type in list)
        {
            GameObject go = null;
            string text = string.Empty;

            switch(type)
            {
                case LevelData.MissionType.stars:
                    go = this.stars;
                    text = Managers.Language.GetTextValue("Bonus.ExtraStars");
                    break;
                case LevelData.MissionType.flip:
                    go = this.flip;
                    text = Managers.Language.GetTextValue("Bonus.ExtraFlips");
                    break;
                case LevelData.MissionType.frontFlip:
                    go = this.frontFlip;
                    text = Managers.Language.GetTextValue("Bonus.ExtraFrontFlips");
                    break;
                case LevelData.MissionType.backFlip:
                    go = this.backFlip;
                    text = Managers.Language.GetTextValue("Bonus.ExtraBackFlips");
                    break;
                case LevelData.MissionType.doubleFlip:
                    go = this.doubleFlip;
                    text = Managers.Language.GetTextValue("Bonus.ExtraDoubleFlips");
                    break;
                case LevelData.MissionType.doubleFrontFlip:
                    go = this.doubleFrontFlip;
                    text = Managers.Language.GetTextValue("Bonus.ExtraDoubleFrontFlips");
                    break;
                case LevelData.MissionType.doubleBackFlip:
                    go = this.doubleBackFlip;
                    text = Managers.Language.GetTextValue("Bonus.ExtraDoubleBackFlips");
                    break;
                case LevelData.MissionType.airTime:
                    go = this.airTime;
                    text = Managers.Language.GetTextValue("Bonus.ExtraAirTime");
                    break;
                case LevelData.MissionType.leaderTime:
                    go = this.leadTime;
                    text = Managers.Language.GetTextValue("Bonus.ExtraLeadTime");
                    break;
            }

            if(go != null)
            {
                ShowBonus(go, text);
                _lvlEndDialog.LocalScore += _bonusPrice;
                go = null;

                yield return new WaitForSeconds(delay);  
            }
        }

        if(timeRecord)
        {
            ShowBonus(this.time, Managers.Language.GetTextValue("Bonus.TimeRecord"));
			_lvlEndDialog.LocalScore += _bonusPrice;
            yield return new WaitForSeconds(delay);  
        }

        if(starsCollected > 0)
        {
            ShowBonus(this.starsCollect, Managers.Language.GetTextValue("Bonus.StarsCollected"));            
            // Stars add their own count rather than the bonus price.
            _lvlEndDialog.LocalScore += starsCollected;
            yield return new WaitForSeconds(delay);
        }

		_lvlEndDialog.ShowAdvertising();

		Managers.Race.CheckRateUs();
    }

    public void ShowBonus(GameObject go, string text)
    {
        go.SetActive(true);

        labelText.SetActive(true);
        labelText.GetComponentInChildren<UILabel>().text = text;
        Managers.Audio.PlayAsync("scotch");

		// The caption and the badge share the same random tilt.
		labelText.transform.localRotation = go.transform.localRotation = Quaternion.Euler(0, 0, Rot);

        // Every widget under the badge is raised by depthInc, so each later badge gets a larger
        // boost than the one before.
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
            
        foreach(UIWidget widget in widgets)
			widget.depth += depthInc;

		depthInc += 2;
    }
}
