/*
 * Base type for galleries that switch their visible tab by index.
 */
using UnityEngine;

public abstract class IGallery : MonoBehaviour {

	public abstract void ActivateTab(int tabIndex);

}
