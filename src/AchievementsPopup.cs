/*
 * Slides a notification panel from startP down to endP, holds it for one second, then slides it
 * back up and disables the panel. Show starts the ShowPanel coroutine, and coroutineIsStarted
 * makes a second call wait while another popup is running.
 */
using UnityEngine;
using System.Collections;

public class AchievementsPopup : MonoBehaviour 
{
	public UILabel line1;
	
	public UILabel line2;
	
	public UISprite sprite;
	
	public float startP;
	public float endP;
	
	private bool coroutineIsStarted;
	
	public void Show(string unlo, int n, string name)
	{
		StartCoroutine(ShowPanel(unlo, n, name));

	}
	
	public IEnumerator ShowPanel(string unlo, int n, string name)
	{
		int tryCount = 0;
		// Polls every 0.5 s while another popup is running, but after ten waits (about 5 s) it
		// proceeds anyway; when idle, tryCount jumps to 10 and the loop ends at once.
		while(tryCount < 10)
		{
			if(coroutineIsStarted)
				yield return new WaitForSeconds(0.5f);
			else
				tryCount = 10;
			tryCount++;
		}
		float speed = 2f;
		GetComponent<UIPanel>().enabled = true;
		
		coroutineIsStarted = true;
		line1.text = unlo.ToUpper();
		
		// Numbers below 10 get one extra zero: n = 5 gives "achivments_arr_0005" and n = 12 gives
		// "achivments_arr_0012".
		sprite.spriteName = "achivments_arr_00" + (n < 10 ? "0" : string.Empty) + n.ToString();
		line2.text = name.ToUpper();
		
		float position = startP;
		
		// Moves 2 units per step, and each WaitForSeconds lasts at least one frame, so the real
		// slide speed depends on frame rate.
		while(position > endP)
		{
			position -= speed;
			transform.localPosition = new Vector3(transform.localPosition.x, position, transform.localPosition.z);
			yield return new WaitForSeconds(0.01f);
		}
		
		yield return new WaitForSeconds(1f);
		
		while(position < startP)
		{
			position += speed;
			transform.localPosition = new Vector3(transform.localPosition.x, position, transform.localPosition.z);
			yield return new WaitForSeconds(0.01f);
		}
		GetComponent<UIPanel>().enabled = false;
		
		coroutineIsStarted = false;
	}
}
