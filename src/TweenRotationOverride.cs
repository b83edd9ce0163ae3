/*
 * An NGUI rotation tween that blends between the from and to Euler angles and can be paused on a
 * repeating timer. Start launches the Delay coroutine, which keeps flipping run so that the tween
 * rotates for dalayActive seconds and then holds still for dalaySleep seconds, forever. While run
 * is false, OnUpdate leaves the rotation as it is. Begin creates or reuses the component from code
 * and sets it up from the current rotation.
 */
using UnityEngine;
using System.Collections;

#region NGUI

/// <summary>
/// Tween the object's rotation.
/// </summary>

[UnityEngine.AddComponentMenu("NGUI/Tween/Rotation")]
public class TweenRotationOverride : UITweener
{
    public Vector3 from;
    public Vector3 to;

    Transform mTrans;
    /// <summary>
    /// Seconds spent paused in each cycle, while dalayActive is the number of seconds spent
    /// rotating.
    /// </summary>
    public float dalaySleep;
    public float dalayActive;
    /// <summary>
    /// Starts true, so the tween rotates from the first frame until the first dalayActive wait
    /// ends.
    /// </summary>
    private bool run = true;
    public Transform cachedTransform
    {
        get
        {
            // Looked up once and then reused for every later access.
            if (mTrans == null)
            {
                mTrans = base.transform;
            }
            return mTrans;
        }
    }

    /// <summary>
    /// Tween's current value.
    /// </summary>

    public Quaternion rotation { get { return cachedTransform.localRotation; } set { cachedTransform.localRotation = value; } }

    /// <summary>
    /// Tween the value.
    /// </summary>

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (run)
        { 
        // Both ends are converted to quaternions before blending, so the path takes the shortest
        // arc between the two orientations and not a per-axis angle blend.
        cachedTransform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
        }
    }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    static public TweenRotationOverride Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotationOverride comp = UITweener.Begin<TweenRotationOverride>(go, duration);
        // The start value is the object's current rotation, so the tween begins wherever the
        // object is now.
        comp.from = comp.rotation.eulerAngles;
        comp.to = rot.eulerAngles;

        // A zero or negative duration jumps straight to the end rotation and disables the tween.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    void Start()
    {
        StartCoroutine("Delay");
    }

    IEnumerator Delay()
    {
        while (true)
        {
            // With dalayActive 2 and dalaySleep 1, the object rotates for 2 seconds, pauses for 1,
            // and repeats.
            yield return new WaitForSeconds(dalayActive);
            run = false;
            yield return new WaitForSeconds(dalaySleep);
            run = true;
        }
    }
}
#endregion
