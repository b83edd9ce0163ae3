/*
 * Base for in-race labels showing a current value and a target value. The setters only touch a
 * label when it is assigned and the text actually changes. Subclasses fill in UpdateLabel, which
 * runs every LateUpdate.
 */
using UnityEngine;

public abstract class GameLabelBehaviour : MonoBehaviour
{
    [SerializeField]
    protected UILabel _currentValLabel;
    [SerializeField]
    protected UILabel _targetValLabel;

    protected LevelData _levelData;

    virtual public string CurrentValue
    {
        set
        {
            if (_currentValLabel == null)
                return;

            // Null values and unchanged text are skipped, so a per-frame call does not rewrite the
            // label.
            if (value != null && _currentValLabel.text != value)
            {
                _currentValLabel.text = value;
            }
        }
    }

    virtual public string TargetValue
    {
        set
        {
            if (_targetValLabel == null)
                return;

            // The stored text includes the "/" prefix, so the comparison adds it too; a target of
            // "5" is shown as "/5".
            if (value != null && _targetValLabel.text != "/" + value)
            {
                _targetValLabel.text = "/" + value;
            }
        }
    }

    virtual public LevelData Level
    {
        get
        {
            if (_levelData == null)
            {
                _levelData = (LevelData)FindObjectOfType(typeof(LevelData));
            }

            return _levelData;
        }
    }

    void LateUpdate()
    {
        UpdateLabel();
    }

    public abstract void UpdateLabel();
}
