/*
 * Spins the object about its Z axis, decreasing its angle by speed degrees per second.
 */
using UnityEngine;

public class SpinObject : MonoBehaviour 
{
	public float speed = 300f;
	
	void Update () 
	{
		gameObject.transform.localRotation = Quaternion.Euler(0,0,gameObject.transform.localRotation.eulerAngles.z + Time.deltaTime * -speed);
	}
}
