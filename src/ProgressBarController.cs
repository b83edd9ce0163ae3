/*
 * Drives a slider bar with a background width and a fill, both expressed as lengths divided by the
 * Inspector value _scaleFactorToHundredPersent. A second filled sprite can preview a further
 * length and blink through its alpha tween. Awake must run before any SetBorder or blink call,
 * because it looks up the slider, the background sprite, the tween and the second sprite.
 */
using UnityEngine;

public class ProgressBarController : MonoBehaviour
{
    /// <summary>
    /// The length that maps to a slider value of 1; every length passed in is divided by it.
    /// </summary>
    public float _scaleFactorToHundredPersent;
    
    private UISlider _slider;
    private UISprite _bgSprite;
    private Vector3 _normalScale;
    private TweenAlpha _tweenAlpha;
	private UIFilledSprite _secondSlider;

    void Awake()
    {
        _slider = gameObject.GetComponent<UISlider>();
        _bgSprite = _slider.GetComponentInChildren<UISprite>();
        // Captured once so that each SetBorder scales from the original width instead of
        // compounding earlier scalings.
        _normalScale = _bgSprite.transform.localScale;
        _tweenAlpha = _slider.GetComponentInChildren<TweenAlpha>();
        // Found on the TweenAlpha's own object, so the second sprite is the one that tween fades.
        _secondSlider = _tweenAlpha.gameObject.GetComponent<UIFilledSprite>();
    }

    public void SetBorder(float _curLength, float _maxLength)
    {
        // The background width grows with the maximum length. With a factor of 100 and a max of
        // 50, the background is half its original width.
        _bgSprite.transform.localScale = _normalScale;
        _bgSprite.transform.localScale = new Vector3(_bgSprite.transform.localScale.x * (_maxLength / _scaleFactorToHundredPersent),_bgSprite.transform.localScale.y,_bgSprite.transform.localScale.z);
        // With a factor of 100 and a max of 50, cur 30 gives a slider value of 0.3, while cur 70
        // is capped at 0.5.
        if (_curLength < _maxLength)
        {
            _slider.sliderValue = _curLength / _scaleFactorToHundredPersent;
            return;
        }
        _slider.sliderValue = _maxLength / _scaleFactorToHundredPersent;
        _curLength = _maxLength;
    }

    public void SetBorder(float _curLength, float _maxLength, float _nextLength)
    {
        SetBorder(_curLength, _maxLength);
        // The preview uses the same scale: a next length of 80 over a factor of 100 fills 0.8. It
        // is skipped when Awake found no second sprite.
        if(_secondSlider != null)
                _secondSlider.fillAmount = _nextLength / _scaleFactorToHundredPersent;
    }

    public void BlinkSecondSlider(bool blink)
    {
        // Turning the tween on or off starts or stops the fade, and in both cases the second
        // sprite restarts fully transparent.
        _tweenAlpha.enabled = blink;

		_secondSlider.alpha = 0;
    }

    public void StartBlink()
    {
        BlinkSecondSlider(true);
    }

    public void StopBlink()
    {
        BlinkSecondSlider(false);

		_secondSlider.alpha = 0f;
    }
}
