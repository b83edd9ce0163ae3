/*
 * Holds one achievement tile's icon sprite and its notification marker object.
 */
using UnityEngine;

public class AchiConteiner : MonoBehaviour 
{
	public UISprite achi_icon;
	
	public GameObject achi_notif;
}
