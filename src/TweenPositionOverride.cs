/*
 * Lets UI events start, stop or remove this position tween; starting also plays the button-move
 * sound.
 */
using UnityEngine;

public class TweenPositionOverride : TweenPosition 
{
    public void PlayTween()
    {
        gameObject.GetComponent<TweenPositionOverride>().enabled = true;
        Managers.Audio.Play("buttonMove");
    }
	public void StopTween()
	{
		gameObject.GetComponent<TweenPositionOverride>().enabled = false;
	}

    public void DelTween()
    {
        Destroy(gameObject.GetComponent<TweenPositionOverride>());
    }
}
