/*
 * Shows in-race bonus popups: short-lived objects through a timed coroutine, and a flip banner
 * whose text and percentage come from the flip direction and count. The banner is held at full
 * opacity and then faded out. If a banner is still running when ShowFlip starts a new one,
 * closeAllCoroutine asks the older run to stop at its next checkpoint while the new run takes over
 * the same widgets.
 */
using UnityEngine;
using System.Collections;

public class BonusMesseges : MonoBehaviour {

	public UILabel flipLabel;
	public UILabel plus30Label;
	public UISprite turboSpriteFill;
	public UISprite turboSpriteOutline;

    public GameObject Slowing;
    public GameObject AirTime;
    public UILabel AirTimeLabel;
    public GameObject LeaderTime;
    public UILabel LeaderTimeLabel;

	/// <summary>
	/// coroutineIsStarted is true while a flip banner runs. closeAllCoroutine is set to cancel a
	/// run and is cleared by whichever run stops because of it.
	/// </summary>
	bool coroutineIsStarted;
	bool closeAllCoroutine;

    public void ShowSlowing(float delay)
    {
        StartCoroutine(ShowGOForSecons(Slowing, delay));
    }

    public void ShowAirTime(bool active)
    {
        AirTime.SetActive(active);
    }

    public void ShowLeaderTime(bool active)
    {
        LeaderTime.SetActive(active);
    }

    public IEnumerator ShowGOForSecons(GameObject go, float delay)
    {
        go.SetActive(true);
		Managers.Audio.Play("photo_shot");
        yield return new WaitForSeconds(delay);
        go.SetActive(false);
    }

	void FlipLabelAlpha(float alpha)
	{
		flipLabel.alpha = alpha;
		plus30Label.alpha = alpha;
		turboSpriteFill.alpha = alpha;
	}

	void FlipOutlineAlpha(float alpha)
	{
		plus30Label.effectColor = flipLabel.effectColor = new Color(flipLabel.effectColor.r, flipLabel.effectColor.g, flipLabel.effectColor.b, alpha);
		turboSpriteOutline.alpha = alpha;
	}

	public void ShowFlip(int dir)
	{
		const float showTime = 2f;
		StartCoroutine(ShowFlipLabel(dir, showTime));
	}

	public IEnumerator ShowFlipLabel(int dir, float delay)
	{
		const float alphaTime = 1f;
		const float lightSlit = 0.1f;
		// The sign of dir picks front (positive) or back flip, and its size is the count. 1 gives
		// +50%, 2 or more gives +60%, -1 gives +30%, and -2 or less gives +40%, with an "xN"
		// suffix when the count exceeds one.
		if(dir == 0)
			yield break;

		if(coroutineIsStarted)
		{
			closeAllCoroutine = true;
		}
		coroutineIsStarted = true;

		if(dir > 0)
		{
			flipLabel.text = "FRONT FLIP";
			plus30Label.text = dir == 1 ? "+50%" : "+60%";
		}
		else
		{
			flipLabel.text = "BACK FLIP";
			plus30Label.text = dir == -1 ? "+30%" : "+40%"; 
		}

		if(Mathf.Abs(dir) > 1)
		{
			flipLabel.text += " [ffbb00]x" + Mathf.Abs(dir).ToString();
		}

		flipLabel.enabled = true;
		plus30Label.enabled = true;
		turboSpriteFill.enabled = true;
		turboSpriteOutline.enabled = true;

		Managers.Audio.Play("photo_shot");
		FlipLabelAlpha(1f);
		FlipOutlineAlpha(1f);

		// With delay 2 the banner stays opaque for 1 s. The outline then fades from 0.9 to 0.2
		// over eight 0.05 s steps. Next the text fades from 0.9 to 0 over ten steps, while the
		// outline holds at 0.1 until the text drops below it.
		yield return new WaitForSeconds(delay - alphaTime);

		if(closeAllCoroutine)
		{
			closeAllCoroutine = false;
			yield break;
		}

		float lightVal = lightSlit;
		int count = 9;
		while(count > 1)
		{
			if(closeAllCoroutine)
			{
				closeAllCoroutine = false;
				yield break;
			}
			FlipOutlineAlpha(count * 0.1f);

			yield return new WaitForSeconds(alphaTime/2 * 0.1f);
			count--;
		}

		count = 9;
		while(count >= 0)
		{
			if(closeAllCoroutine)
			{
				closeAllCoroutine = false;
				yield break;
			}
			FlipLabelAlpha(count * 0.1f);
			FlipOutlineAlpha(lightVal < flipLabel.alpha ? lightVal: flipLabel.alpha);

			yield return new WaitForSeconds(alphaTime/2 * 0.1f);
			count--;
		}

		if(closeAllCoroutine)
		{
			closeAllCoroutine = false;
			yield break;
		}

		flipLabel.enabled = false;
		plus30Label.enabled = false;
		turboSpriteFill.enabled = false;
		turboSpriteOutline.enabled = false;

		coroutineIsStarted = false;
	}

}
