/*
 * Runs the coin purchase window. Show opens the panel, starts store initialization for the current
 * platform if needed, and polls until product prices can be filled in. The buy buttons forward to
 * the native purchase manager. Hide closes the panel along with any window lock and the lock
 * screen. The IOS flag, set in Awake, picks iOS or Android store calls throughout.
 */
using UnityEngine;
using System.Collections;

public class GetCoinView : MonoBehaviour {
	private bool IOS;


	public GameObject viewPanel;
	public GameObject lockScreen;
	public UILabel captionText;
	public UILabel[] coinsTexts = new UILabel[5];
    public UILabel moneytier1price;
    public UILabel moneytier2price;
    public UILabel moneytier3price;
    public UILabel moneytier4price;

	private WindowLock _windowLock;
	public WindowLock windowLock
	{
		get
		{
			if(_windowLock == null)
			{
				// Finds a WindowLock in the scene; while none exists, the search repeats on every
				// access.
				_windowLock = FindObjectOfType(typeof(WindowLock)) as WindowLock;
			}
			return _windowLock;
		} 
	}

	void Awake()
	{
		IOS = Application.platform == RuntimePlatform.IPhonePlayer;
	}
	
	void Start () 
    {
		Localize();
	}

	void Localize()
	{
		captionText.text = Managers.Language.GetTextValue("GetCoins.GetCoins");

		string coinsText = Managers.Language.GetTextValue("GetCoins.Coins");

		// Every coin label gets the same localized word.
		foreach(UILabel label in coinsTexts)
		{
			label.text = coinsText;
		}
	}

    public void PurshaseMoneytier1()
    {
        Managers.Native.PurshaseMoneytier1();
    }

    public void PurshaseMoneytier2()
    {
		Managers.Native.PurshaseMoneytier2();
	}

    public void PurshaseMoneytier3()
    {
        Managers.Native.PurshaseMoneytier3();
    }

    public void PurshaseMoneytier4()
    {
        Managers.Native.PurshaseMoneytier4();
    }

    void SetPrices()
    {
        if (IOS)
        {
            SetPricesIOS();
        }
        else
        {
            SetPricesAndroid();
        }  
    }

    void SetPricesIOS()
    {
        if (IOS && IOSNativeManager.ProductIsEmpty)
            return;

        moneytier1price.text = GetPrice("com.telnotix.desktopracing.moneytier_1");
        moneytier2price.text = GetPrice("com.telnotix.desktopracing.moneytier_2");
        moneytier3price.text = GetPrice("com.telnotix.desktopracing.moneytier_3");
        moneytier4price.text = GetPrice("com.telnotix.desktopracing.moneytier_4");
	}

    void SetPricesAndroid()
    {
		if (!AndroidNativeManager.isInited)
			return;

		moneytier1price.text = GetPrice("com.lorvizo.desktop.moneytier_1");
		moneytier2price.text = GetPrice("com.lorvizo.desktop.moneytier_2");
		moneytier3price.text = GetPrice("com.lorvizo.desktop.moneytier_3");
		moneytier4price.text = GetPrice("com.lorvizo.desktop.moneytier_4");
    }

	string GetPrice(string id)
	{
        if (IOS)
        {
            return IOSNativeManager.GetProductLocPrice(id);
        }
        else
        {
            // Android prices come from the store inventory, so this is reached only after the
            // isInited check in SetPricesAndroid.
            return AndroidNativeManager.inventory.GetProductDetails(id).price; 
        }
	}

    public void LockScreen(bool islock)
    {
        lockScreen.SetActive(islock);
    }

    public void RestorePurchases()
	{
        InAppPurchaseManager.instance.restorePurchases ();
	}

	public void Hide()
	{
		viewPanel.SetActive(false);

		// Unity's object truth test makes this false when no WindowLock was found.
		if(windowLock)
			windowLock.Hide();

        if (lockScreen.activeSelf)
            LockScreen(false);
	}

	public void Show()
	{
		if(Managers.isWebPlayer)
		{
			return;
		}       

		viewPanel.SetActive(true);

		CheckToInit();

        StartCoroutine("SetPricesCor");
	}

    public IEnumerator SetPricesCor()
    {
        // Tries once immediately, then checks once a second for up to 10 s. The first check that
        // finds the store ready fills in the prices and ends the coroutine; otherwise the labels
        // keep their previous text.
        int counter = 0;  
        SetPrices();
        while (counter < 10)
        {
            counter++;
            yield return new WaitForSeconds(1);
            if (IOS ? IOSNativeManager.ProductIsEmpty : !AndroidNativeManager.isInited)
                continue;

            SetPrices();
            yield break;
        }
    }

    void CheckToInit()
    {
        // Starts initialization only while the platform's store is not ready, so repeated Show
        // calls do not initialize it again.
        if (IOS)
        {
            if (IOSNativeManager.ProductIsEmpty)
                IOSNativeManager.init();
        }
        else if (!AndroidNativeManager.isInited)
        {
            AndroidNativeManager.init();
        }
    }
}
