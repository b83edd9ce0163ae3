/*
 * Base for game states, with empty activate, deactivate and update hooks to override.
 */
using UnityEngine;

public abstract class GameState : MonoBehaviour
{
    public virtual void OnActivate() { }

    public virtual void OnDeactivate() { }

    public virtual void OnUpdate() { }
}
