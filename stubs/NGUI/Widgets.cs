// Stand-in for NGUI 2.x widgets and panels (the NGUI package is not here): they hold the values the game sets
// (color, alpha, depth, spriteName, text, fillAmount, sliderValue, isChecked ...); nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UISlicedSprite : UISprite { }

public class UIFilledSprite : UISprite
{
    float mFillAmount = 1f;
    public bool invert;
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }
    public string text = "";
    public Effect effectStyle = Effect.None;
    public Color effectColor = new Color(0f, 0f, 0f);
    public Vector2 effectDistance = new Vector2(1f, 1f);
}

public class UISlider : MonoBehaviour
{
    float mValue = 1f;
    public float sliderValue { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UICheckbox : MonoBehaviour
{
    public bool isChecked = true;

    void OnClick() { if (enabled) isChecked = !isChecked; }
}

public class UIPanel : MonoBehaviour { }

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

// The sprite animation and the centring of a dragged panel's child only look: nothing to keep here.
public class UISpriteAnimation : MonoBehaviour { }

public class UICenterOnChild : MonoBehaviour { }

public class SpringPanel : MonoBehaviour
{
    // NGUI springs the panel there over a few frames; here it is there at once.
    public static void Begin(GameObject go, Vector3 pos, float strength) { go.transform.localPosition = pos; }
}
