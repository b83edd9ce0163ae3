/*
 * Plays a short fireworks show on this object's camera: the camera turns on, particle prefabs
 * spawn in rotation at random local positions, a looping sound runs while spawning, and the camera
 * turns off after a final wait.
 */
using UnityEngine;
using System.Collections;

public class FireworkView : MonoBehaviour 
{
	public GameObject[] ParticleExamples;

    Camera cam;
	bool isSound = false;

	void Start()
	{
		cam = gameObject.GetComponent<Camera>();
	}

	public void PlayFirework()
	{
		StartCoroutine(firework(8, 0.7f));
	}
	
	IEnumerator firework(int n,float delay)
	{
        cam.enabled = true;
		StartCoroutine(fireworksound(4f));
        // The <= makes this run n+1 times; with 8 and 0.7 s that is 9 bursts over about 6.3 s.
        for (int i = 0; i <= n; i++)
        {
            spawnParticle();
            yield return new WaitForSeconds(delay);
        }
		// The sound loop only sees this after its current 4 s wait, so one more play can still
		// happen.
		isSound = false;
		
        yield return new WaitForSeconds(delay * 3);

        cam.enabled = false;
	}
	
	IEnumerator fireworksound(float delay)
	{
		isSound = true;
		while(isSound)
		{
			Managers.Audio.PlayAsync("fireworks");
			yield return new WaitForSeconds(delay);
		}
	}
	
    int nextIndex = 0;

    void spawnParticle()
    {

        GameObject particle = (GameObject)Instantiate(ParticleExamples[nextIndex]);
        	particle.transform.parent = this.gameObject.transform;
		particle.SetActive(true);
		for(int i = 0; i < particle.transform.childCount; i++)
		particle.transform.GetChild(i).gameObject.SetActive(true);
        particle.transform.localPosition = new Vector3(Random.Range(-3, 3), Random.Range(-2, 2), 0);
		
        nextIndex++;
        if (nextIndex >= ParticleExamples.Length)
        {
            nextIndex = 0;
        }
    }
}
