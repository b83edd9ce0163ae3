using UnityEngine;

/// <summary>
/// Grows this icon as it nears x = 0, starts and stops the shop's progress-bar blink, and runs the
/// box-opening and flag-drop animations.
/// </summary>
public class CarIconCheck : MonoBehaviour
{
    public GameObject boxGO;
    public GameObject flagGO;

    #region Scaling
    private float scaleOriginalX;
    private float scaleOriginalY;
    private float distance;
    private float distTemp;
    private float positionUp = 2.5f;
    private float startDistance = 5;
    private float scaleFactor = 0.45f;
    bool isBlink = true;
    #endregion
    
    private ShopManager _shopContentManager;

    #region Instance
    void Start()
    {
        // The base scale is read once, and every frame's scale is computed from it. Changing
        // localScale from elsewhere after Start is overwritten on the next Update.
        scaleOriginalX = transform.localScale.x;
        scaleOriginalY = transform.localScale.y;
    }

    public ShopManager ShopContent
    {
        get
        {
            if (_shopContentManager == null)
            {
                _shopContentManager = FindObjectOfType(typeof(ShopManager)) as ShopManager;
            }
            return _shopContentManager;
        }
    }
    #endregion
    
    void Update()
    {
        distance = Mathf.Abs(transform.position.x);
        if (distance < startDistance)
        {
            // Example: at x = 2.5, 1 - 2.5/5 = 0.5, then 1 + 0.45*0.5 = 1.225. Scale runs from 1x
            // at distance 5 up to 1.45x at the centre.
            distTemp = 1 - distance / startDistance;
            distTemp = 1 + scaleFactor * distTemp;
            transform.localScale = new Vector3(scaleOriginalX * distTemp, scaleOriginalY * distTemp, 1);

            // isBlink makes start and stop each fire once per crossing of 0.01 rather than every
            // frame. A distance of exactly 0.01 triggers neither.
            if (distance < 0.01 && isBlink)
            {
                ShopContent.StartProgressBarBlink();
                isBlink = false;
            }
            
            if (distance > 0.01 && !isBlink)
                {
                    ShopContent.StopProgressBarBlink();
                isBlink = true;
                }
        }
        else transform.localScale = new Vector3(scaleOriginalX, scaleOriginalY, 1);
    }

    void OnClick()
    {
        // Uses the distance from the last Update, so only an icon near the centre opens the info
        // window.
        if (distance < startDistance) ShopContent.ShowCarInfoWindow();
    }

    public void OpenBox()
    {
        StartCoroutine("OpenBoxAnim");
    }

    System.Collections.IEnumerator OpenBoxAnim()
    {
        yield return new WaitForSeconds(0.5f);
        Managers.Audio.Play("unboxing");
        
        // Fifty 0.15 steps lift the box 7.5 units. WaitForSeconds resumes no sooner than the next
        // frame, so the duration depends on frame rate.
        for (int i = 0; i < 50; i++)
        {
            yield return new WaitForSeconds(0.01f);
            boxGO.transform.position = new Vector3(boxGO.transform.position.x, boxGO.transform.position.y + 0.15f, boxGO.transform.position.z);
        }

        BoxVisible(false);
        FlagShow();
    }

    public void BoxVisible(bool visible)
    {
        boxGO.SetActive(visible);
    }

    public void FlagShow()
    {
        StartCoroutine("FlagAnim", 0.5f);
    }

    public void FlagVisible(bool active)
    {
        flagGO.SetActive(active);
    }

    System.Collections.IEnumerator FlagAnim(float delay)
    {
        // The active car is captured before the delay. If the shop switched cars meanwhile, the
        // flag is not shown.
        int index = ShopContent.ActiveCarIndex;
        yield return new WaitForSeconds(delay);
        if (index != ShopContent.ActiveCarIndex) yield break;

        float fallSpeed = 0.01f;
        flagGO.transform.localPosition = new Vector3(0, positionUp, 0);
        FlagVisible(true);
        // fallSpeed grows by 0.1 per step (0.01, 0.11, 0.21, ...), so from 2.5 the flag lands in 8
        // steps and overshoots below zero.
        while (flagGO.transform.localPosition.y > 0)
        {
            yield return new WaitForSeconds(0.01f);
            flagGO.transform.localPosition = new Vector3(0, flagGO.transform.localPosition.y - fallSpeed, 0);
            fallSpeed += 0.1f;
        }
        Managers.Audio.Play("shop_flag");
        // Snaps to exactly zero after the overshoot.
        flagGO.transform.localPosition = Vector3.zero;
    }
}
