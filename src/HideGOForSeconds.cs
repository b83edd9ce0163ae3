/*
 * Hides this object's sprite for the given number of seconds, then a coroutine turns it back on.
 */
using UnityEngine;
using System.Collections;

public class HideGOForSeconds : MonoBehaviour 
{
	
	UISprite content;
	public void HideFor(float delay)
	{
		content=gameObject.GetComponent<UISprite>();
		content.enabled=false;
		StartCoroutine(After(delay));
	}
	IEnumerator After(float delay)
	{
		yield return new WaitForSeconds(delay);
		content.enabled=true;
	}
}
