/*
 * Displays a signed value on a child fill sprite and a child label, each found lazily on first
 * use.
 */
using UnityEngine;

public class CheckFlipLabel : MonoBehaviour
{
    private UIFilledSprite _field;
    public UIFilledSprite Field
    {
        get
        {
            if(_field == null)
            {
                _field = GetComponentInChildren<UIFilledSprite>();
            }
            return _field;
        } 
    }

    private UILabel _label;
    public UILabel Label
    {
        get
        {
            if(_label == null)
            {
                _label = GetComponentInChildren<UILabel>();
            }
            return _label;
        } 
    }

    public void SetField(float val)
    {
        // Negative values fill from the opposite side: -0.3 gives an inverted 0.3 fill.
        Field.invert = val < 0;
        Field.fillAmount = Mathf.Abs(val);
    }

    public void SetLabel(int val)
    {
        // Shows the value negated, so 5 appears as -5.
        Label.text = (-val).ToString();
    }
}
