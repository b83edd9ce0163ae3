/*
 * Routes in-app purchases, purchase restoring and rating to the native code of the running
 * platform: iOS on iPhone, Android otherwise. Each purchase method hands both platforms' product
 * identifiers for one item to Buy, which picks one. BuyMoneytierPack credits the coins of a paid
 * pack from the GameOps config and saves them.
 */
using UnityEngine;

public class NativeManager : Singleton<NativeManager>
{
    /// <summary>
    /// True only for the iPhone player; any other platform, the editor included, takes the Android
    /// branch.
    /// </summary>
    bool IOS
    {
        get { return Application.platform == RuntimePlatform.IPhonePlayer; }
    }

    // the store of the platform: the App Store on iOS, Google Play elsewhere
    void Buy(string iosProduct, string androidProduct)
    {
        if (IOS)
            IOSNativeManager.buyItem(iosProduct);
        else
            AndroidNativeManager.purchase(androidProduct);
    }

    public void PurshaseMoneytier1() { Buy(IOSNativeManager.Moneytier1, AndroidNativeManager.Moneytier1); }
    public void PurshaseMoneytier2() { Buy(IOSNativeManager.Moneytier2, AndroidNativeManager.Moneytier2); }
    public void PurshaseMoneytier3() { Buy(IOSNativeManager.Moneytier3, AndroidNativeManager.Moneytier3); }
    public void PurshaseMoneytier4() { Buy(IOSNativeManager.Moneytier4, AndroidNativeManager.Moneytier4); }

    public void PurchaseCar1Magnet() { Buy(IOSNativeManager.Car1Magnet, AndroidNativeManager.Car1Magnet); }
    public void PurchaseCar2Magnet() { Buy(IOSNativeManager.Car2Magnet, AndroidNativeManager.Car2Magnet); }
    public void PurchaseCar3Magnet() { Buy(IOSNativeManager.Car3Magnet, AndroidNativeManager.Car3Magnet); }
    public void PurchaseCar4Magnet() { Buy(IOSNativeManager.Car4Magnet, AndroidNativeManager.Car4Magnet); }

    public void PurchaseCar1Doubleturbo() { Buy(IOSNativeManager.Car1Doubleturbo, AndroidNativeManager.Car1Doubleturbo); }
    public void PurchaseCar2Doubleturbo() { Buy(IOSNativeManager.Car2Doubleturbo, AndroidNativeManager.Car2Doubleturbo); }
    public void PurchaseCar3Doubleturbo() { Buy(IOSNativeManager.Car3Doubleturbo, AndroidNativeManager.Car3Doubleturbo); }
    public void PurchaseCar4Doubleturbo() { Buy(IOSNativeManager.Car4Doubleturbo, AndroidNativeManager.Car4Doubleturbo); }

    public void PurchaseCar1Multiplier() { Buy(IOSNativeManager.Car1Multiplier, AndroidNativeManager.Car1Multiplier); }
    public void PurchaseCar2Multiplier() { Buy(IOSNativeManager.Car2Multiplier, AndroidNativeManager.Car2Multiplier); }
    public void PurchaseCar3Multiplier() { Buy(IOSNativeManager.Car3Multiplier, AndroidNativeManager.Car3Multiplier); }
    public void PurchaseCar4Multiplier() { Buy(IOSNativeManager.Car4Multiplier, AndroidNativeManager.Car4Multiplier); }

    // a money tier pack paid: its coins (GameOps config) are the player's
    public void BuyMoneytierPack(int pack)
    {
        // The coin amount is keyed by pack number as text, so pack 2 reads "2", and is truncated
        // to int.
        Managers.Progress.Coins += (int)Managers.GameOps.Config.GetObject("moneytier_coins").GetNumber(pack.ToString());
        // Saved at once so the credited coins survive a restart.
        Managers.Progress.SaveShopProgress();
        CoinsButton coinsButton = (CoinsButton)FindObjectOfType(typeof(CoinsButton));
        // The label is refreshed only when a CoinsButton is in the scene.
        if (coinsButton != null)
            coinsButton.SetCoinsLable(Managers.Progress.Coins);
    }

    public void RestorePurchases()
    {
        // Only iOS has a restore step; elsewhere the call does nothing.
        if (IOS)
            InAppPurchaseManager.instance.restorePurchases();
    }

    // the store page of the platform, to rate the game
    public void RateUs()
    {
        if (IOS)
            Managers.Game.LoadURLiOS();
        else
            Managers.Game.LoadURLAndroid();
    }
}
