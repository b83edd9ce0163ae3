using UnityEngine;

/// <summary>
/// Tween the object's fill amount.
/// </summary>

[AddComponentMenu("NGUI/Tween/Fill Amount")]
public class TweenFillAmount : UITweener
{
	public float from;
	public float to = 1f;

	Transform mTrans;
	UIFilledSprite mWidget;

	/// <summary>
	/// Tween's current value.
	/// </summary>

	public float curValue
	{
		get
		{
			// With no UIFilledSprite found, the value reads 0 and writes are ignored.
			if (mWidget != null) return mWidget.fillAmount;
			return 0.0f;
		}
		set
		{
			if (mWidget != null) mWidget.fillAmount = value;
		}
	}
	void Awake()
	{      
		// Finds the sprite on this object or its children.
		mWidget =GetComponentInChildren<UIFilledSprite>();
	}

	/// <summary>
	/// Tween the value.
	/// </summary>

	protected override void OnUpdate (float factor, bool isFinished) { curValue = Mathf.Lerp(from, to, factor); }

	/// <summary>
	/// Start the tweening operation.
	/// </summary>
	static public TweenFillAmount Begin (GameObject go, float duration, float curValue)
	{
		TweenFillAmount comp = UITweener.Begin<TweenFillAmount>(go, duration);
		// Starts from the current fill, so a new tween continues from where the last one stopped.
		comp.from = comp.curValue;
		comp.to = curValue;

		// A zero or negative duration jumps to the end value and disables the tween.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	public void StartTween()
	{
		base.Play(true);
	}
}
