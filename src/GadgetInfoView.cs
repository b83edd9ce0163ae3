/*
 * Drives the shop's gadget detail panel for the car at shopManager.ActiveCarIndex, where
 * SelectedGadget 1 is the magnet, 2 the double turbo and 3 the multiplier. Show fills the caption,
 * description and icon, starts store initialization if needed, then retries filling the price
 * label until the platform store is ready. On the web player a gadget costs 5000 coins and is
 * applied directly through ShopManager; otherwise PurchaseGadget hands off to a Managers.Native
 * store purchase for the active car. A bought gadget gets a localized bought label instead of a
 * price, and its buy button's collider is disabled.
 */
using UnityEngine;
using System.Collections;

public class GadgetInfoView : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake; it selects the iOS or Android path for prices, store initialization and the
	/// restore button.
	/// </summary>
	bool IOS = false;

	public GameObject viewPanel;
	public GameObject lockScreen;
	public GameObject restorePurchaseButton;
		
	public UILabel caption;
	public UISprite image;
	public UILabel discrip;
	public UILabel gadgetPrice;
	
	public BoxCollider buttonBox;
	
	private ShopManager _shopManager;
	
	public ShopManager shopManager
	{
		get{ 
			
			if( _shopManager == null )
			{
				// Located by the GameObject name "ShopManager", so the scene object must keep that
				// name.
				_shopManager = GameObject.Find("ShopManager").GetComponent<ShopManager>();	
			}
			
			return _shopManager;
		}		
	}
	
	private WindowLock _windowLock;
	
	public WindowLock windowLock
	{
		get{ 
			
			if( _windowLock == null )
			{
				_windowLock = (WindowLock)FindObjectOfType(typeof(WindowLock));	
			}
			
			return _windowLock;
		}		
	}
	
	void Awake()
	{
		IOS = Application.platform == RuntimePlatform.IPhonePlayer;
	}

	#region purchases
		
		public void PurchaseGadget()
		{
			// On the web player with fewer than 5000 coins, control also goes to the store branch
			// below.
			if(Managers.isWebPlayer && shopManager.EnoughCoins(5000))
			{
				shopManager.Coins -= 5000;
				switch(shopManager.SelectedGadget)
				{
					case 1:
						shopManager.ApplyMagnetToCar(shopManager.ActiveCarIndex);
						break;
					case 2:
						shopManager.ApplyDoubleTurboToCar(shopManager.ActiveCarIndex);
						break;
					case 3:
						shopManager.ApplyMultiplierToCar(shopManager.ActiveCarIndex);
						break;
					default:
						return;
				}
			}
			else
			{
				switch(shopManager.SelectedGadget)
				{
					case 1:
						PurshaseMagnet();
						break;
					case 2:
						PurshaseDoubleTurbo();
						break;
					case 3:
						PurshaseMultiplier();
						break;
				}
			}
		}
	
	public void PurshaseMagnet()
	{	
		// Car indices 1 to 4 map to their own products; any other index falls back to car 1, as in
		// the two methods below.
		switch(shopManager.ActiveCarIndex)
		{
		case 1:
			Managers.Native.PurchaseCar1Magnet();
			break;
		case 2:
			Managers.Native.PurchaseCar2Magnet();
			break;
		case 3:
			Managers.Native.PurchaseCar3Magnet();
			break;
		case 4:
			Managers.Native.PurchaseCar4Magnet();
			break;
		default:	
			Managers.Native.PurchaseCar1Magnet();
			break;
		};
	}
	
	public void PurshaseDoubleTurbo()
	{
		switch(shopManager.ActiveCarIndex){
		case 1:
			Managers.Native.PurchaseCar1Doubleturbo();
			break;
		case 2:
			Managers.Native.PurchaseCar2Doubleturbo();
			break;
		case 3:
			Managers.Native.PurchaseCar3Doubleturbo();
			break;
		case 4:
			Managers.Native.PurchaseCar4Doubleturbo();
			break;
		default:
			Managers.Native.PurchaseCar1Doubleturbo();
			break;
		};
	}
	
	public void PurshaseMultiplier()
	{
		switch(shopManager.ActiveCarIndex)
		{
		case 1:
			Managers.Native.PurchaseCar1Multiplier();
			break;
		case 2:
			Managers.Native.PurchaseCar2Multiplier();
			break;
		case 3:
			Managers.Native.PurchaseCar3Multiplier();
			break;
		case 4:
			Managers.Native.PurchaseCar4Multiplier();
			break;
		default:
			Managers.Native.PurchaseCar1Multiplier();
			break;
		};
	}
	#endregion
	
	private void RefreshGadgetInfo()
	{
		switch(shopManager.SelectedGadget)
		{
		case 1:
			caption.text 		= 	Managers.Language.GetTextValue("Shop.Magnet");
			discrip.text 		= 	Managers.Language.GetTextValue("Shop.MagnetInfo");
			image.spriteName 	= 	"shop_gadgets_magnet";
			break;
		case 2:
			caption.text 		= 	Managers.Language.GetTextValue("Shop.Turbox2");
			discrip.text 		= 	Managers.Language.GetTextValue("Shop.DoubleTurboInfo");
			image.spriteName 	= 	"shop_gadgets_turbo";
			break;
		case 3:
			caption.text 		= 	Managers.Language.GetTextValue("Shop.Multiplier");
			discrip.text 		= 	Managers.Language.GetTextValue("Shop.MultiplierInfo");
			image.spriteName 	= 	"addwords_car_ico";
			break;		
		}	
	}
	
	public void SetPrices()
	{
			//выбираем машину, модификацию 1 - магнит 2- дв.турбо
			int modType = shopManager.SelectedGadget;
			// Zero or a negative value means no gadget is selected, and the panel is left
			// untouched.
			if(modType <= 0)
				return;
			bool modBought = false;
			
			string price = "";
			
			switch(modType)
			{
				case 1:
					if(shopManager.Car(shopManager.ActiveCarIndex).magnetics.bought){
						modBought = true;
					} break;
				case 2:
					if(shopManager.Car(shopManager.ActiveCarIndex).doubleTurbo.bought){
						modBought = true;
					} break;
				case 3:
					if(shopManager.Car(shopManager.ActiveCarIndex).multiplier.bought){
						modBought = true;
					} break;
			}
			//если мод куплен, то надпись и кнопка - куплено
			buttonBox.enabled = !modBought;
			if(modBought)
			{
				gadgetPrice.text = Managers.Language.GetTextValue("Shop.Buyed");
			}
			else
			{
				// The web player always shows the fixed coin price; store builds look up a
				// localized price by product ID, using the same product per gadget for every car.
				if(Managers.isWebPlayer)
					price = "5000";
			
				if(!Managers.isWebPlayer)
				{
					if(IOS)
					{
						switch(modType)
						{
						case 1:
							price = GetPrice("com.telnotix.desktopracing.car1_magnet");
							break;
						case 2:
							price = GetPrice("com.telnotix.desktopracing.car1_doubleturbo");
							break;
						case 3:
							price = GetPrice("com.telnotix.desktopracing.car1_multiplier");
							break;
						}
					}
					else
					{
						switch(modType)
						{
						case 1:
							price = GetPrice("com.lorvizo.desktop.car1_magnet");
							break;
						case 2:
							price = GetPrice("com.lorvizo.desktop.car1_doubleturbo");
							break;
						case 3:
							price = GetPrice("com.lorvizo.desktop.car1_multiplier");
							break;
						}
					}
					
					// While the store is not ready, the label keeps its previous text and
					// SetPricesCor tries again later.
					if((IOS && IOSNativeManager.ProductIsEmpty) || (!IOS && !AndroidNativeManager.isInited))
					{
						return;
					}
				}
				gadgetPrice.text = price;			
			}
	}
	private string GetPrice(string id)
	{
		if(IOS)
			return IOSNativeManager.GetProductLocPrice(id);
		else
			return AndroidNativeManager.inventory.GetProductDetails(id).price;
	}
	
	void RestorePurchases()
	{
		Managers.Native.RestorePurchases();
	}
	
	void CheckRestoreButton()
	{
		restorePurchaseButton.SetActive(IOS && !Managers.isWebPlayer);
	}
	
	public void LockScreen(bool islock)
	{
		lockScreen.SetActive(islock);
	}
	
	public void Hide()
	{
		// Also hides the shared WindowLock when one exists and turns off the lock screen if it is
		// showing.
		viewPanel.SetActive(false);
		if(windowLock != null)
			windowLock.Hide();
		if(lockScreen.activeSelf)
			LockScreen(false);
	}
	
	
	public void Show()
	{
		viewPanel.SetActive(true);
		
		// Runs before the price coroutine so the store can finish initializing during its
		// one-second retries.
		CheckToInit();
		
		CheckRestoreButton();
		
		RefreshGadgetInfo();
		
		StartCoroutine("SetPricesCor");
	}
	
	/// <summary>
	/// Sets prices once immediately, then checks once per second for up to ten seconds; the first
	/// check that finds the store ready sets prices again and ends the coroutine. It is started by
	/// name, so StopCoroutine("SetPricesCor") can stop it.
	/// </summary>
	public IEnumerator SetPricesCor(){
		int i = 0;
		SetPrices();
		while(i < 10)
		{
			i++;
			
			yield return new WaitForSeconds(1.0f);
			
			if(IOS ? IOSNativeManager.ProductIsEmpty : !AndroidNativeManager.isInited)
			{
				continue;
			}
			
			SetPrices();
			yield break;
		}
	}
	
	void CheckToInit()
	{
		if(IOS)
		{
			if(IOSNativeManager.ProductIsEmpty)
			{
				IOSNativeManager.init();
			}
		}
		else
		{
			if(!AndroidNativeManager.isInited)
			{
				AndroidNativeManager.init();
			}
		}
	}
}
