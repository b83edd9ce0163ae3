/*
 * Shows the player's coin total on a label and opens the coin purchase view when the button is
 * released.
 */
using UnityEngine;

public class CoinsButton : MonoBehaviour {

	public UILabel coinsLable;
	private GetCoinView _view;

	public GetCoinView view
	{
		get{ 
			
			if( _view == null )
			{
				_view = (GetCoinView)FindObjectOfType(typeof(GetCoinView));	
			}
			
			return _view;
		}
	}

	void OnPress(bool isPressed)
	{
		// NGUI sends OnPress on both press and release, so acting only on release opens the view
		// once per tap.
		if(isPressed == false) 
		{
			ShowCoinView();
		}
	}
	
	void ShowCoinView()
	{
		if (view != null)
			view.Show();
	}

	void Start()
	{
		SetCoinsLable(Managers.Progress.Coins);
	}
	
	public void SetCoinsLable(int coin)
	{
		coinsLable.text = coin.ToString();
	}
}
