/*
 * Each frame, sets the sibling UIRoot's manual height from the screen's aspect ratio.
 */
using UnityEngine;

[RequireComponent(typeof(UIRoot))]
public class UIRootAdjustment : MonoBehaviour {
	UIRoot mRoot;
	
	public int targetHeight = 800;

	public float widthRatio = 3f;
	public float heightRatio = 4.5f;
	
	void Awake(){
		mRoot = GetComponent<UIRoot>();
	}

	void Update(){
		// With the default ratios, this asks whether width/height exceeds 1.5.
		if (Screen.width*widthRatio > Screen.height*heightRatio){
			mRoot.manualHeight = targetHeight;
		} else {
			// With the defaults, an 800x1200 screen gives 800*1.5*1.5 = 1800.
			mRoot.manualHeight = Mathf.RoundToInt(targetHeight*((float)Screen.height/Screen.width)*heightRatio/widthRatio);
		}
	}
}
