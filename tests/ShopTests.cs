/*
 * Tests achievements, the achievements screen, the shop carousel, gadget purchases and coin packs.
 * Progress is set through manager calls and Run scripts, and Start() relaunches the game to check
 * what was kept. Start with a platform chooses the purchase path: on the web player gadgets cost
 * coins, while on iPhone purchases go through the store, whose answer
 * InAppPurchaseManager.AnswerPaidForTest sets.
 */
using System.Linq;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    [Fact]
    public void J23_AchievementProgressCompletesWithPopupAndIsKept()
    {
        Run("load Levels");
        // Nineteen flips leave RookieStuntman open; the twentieth completes it, and the popup
        // appears after a short wait with its title, name and icon.
        for (int i = 0; i < 19; i++) Managers.Race.AddFlip();
        Assert.False(Managers.Achievements.RookieStuntman.isComplete);
        Managers.Race.AddFlip();
        Run("wait 0.2");
        var popup = Get<AchievementsPopup>("AchievementsPopup");
        Assert.True(popup.GetComponent<UIPanel>().enabled);
        Assert.Equal("ACHIEVEMENT UNLOCKED!", popup.line1.text);
        Assert.Equal("ROOKIE STUNTMAN", popup.line2.text);
        Assert.Equal("achivments_arr_0013", popup.sprite.spriteName);
        // Two flips in one jump complete DoubleFlip directly.
        Managers.Race.AddFlipInAir(2);
        Assert.True(Managers.Achievements.DoubleFlip.isComplete);

        Start();
        Run("load Levels");
        var a = Managers.Achievements;
        Assert.True(a.RookieStuntman.isComplete && a.RookieStuntman.needToCollected && a.DoubleFlip.isComplete);
        // After the relaunch the twenty flips are still counted for SemiProStuntman, which stays
        // open.
        Assert.Equal(20, a.SemiProStuntman.current);
        Assert.False(a.SemiProStuntman.isComplete);
    }

    [Fact]
    public void J24_AchievementsScreenShowsInfoAndCollectsRewardOnce()
    {
        StartServer();
        Run("load Levels");
        // Three cars complete CarCollector, shown at full alpha with a notification; the
        // unfinished Racer is shown at half alpha and has none.
        for (int i = 0; i < 3; i++) Managers.Achievements.AddCar();
        Run("load Achievements", "wait 0.1");
        var car = Get<AchiConteiner>("CarCollector");
        Assert.Equal(1f, car.achi_icon.alpha);
        Assert.True(car.achi_notif.activeSelf);
        Assert.Equal(0.5f, Get<AchiConteiner>("Racer").achi_icon.alpha);
        Assert.False(Get<AchiConteiner>("Racer").achi_notif.activeSelf);

        Run("send AchievementsView Info CarCollector");
        var window = Get<WindowLock>("WindowLock");
        Assert.True(window.window.activeSelf && window.collectButton.activeSelf);
        Assert.Equal("Car Collector", window.title.text);
        Assert.Equal("Buy all the cars [EECA00](1000 coins)", window.text.text);
        // Collecting adds the 1000-coin reward and updates the coin label; reopening the info then
        // shows no collect button and clears the notification.
        Run("send WindowLock Collect", "send WindowLock Hide", "send AchievementsView Info CarCollector");
        Assert.Equal(1000, Managers.Progress.Coins);
        Assert.Equal("1000", Get<CoinsButton>("Coins").coinsLable.text);
        Assert.False(window.collectButton.activeSelf);
        Assert.False(car.achi_notif.activeSelf);

        // Escape returns to Levels and sends an achievements event carrying a time field.
        Run("key Escape", "wait 0.2");
        Assert.Equal("Levels", Application.loadedLevelName);
        Assert.True(Server.Events.Single(e => (string)e["event_type"] == "achievements").ContainsKey("time"));
        Start();
        Run("load Levels");
        // The collected reward and the cleared flag both survive the relaunch, so the reward can
        // only be taken once.
        Assert.Equal(1000, Managers.Progress.Coins);
        Assert.False(Managers.Achievements.CarCollector.needToCollected);
    }

    [Fact]
    public void J25_CarouselGrowsCentreIconBlinksBarsAndOpensInfo()
    {
        Run("load Shop", "wait 0.1");
        GameObject car1 = Find("Car1");
        // The centred car is enlarged and its health bar blinks while the other cars keep scale 1.
        Assert.True(car1.transform.localScale.x > 1.4f);
        Assert.Equal(1f, Find("Car2").transform.localScale.x);
        Assert.True(Find("HealthBar/Blink").GetComponent<TweenAlpha>().enabled);

        // Halfway between cars the health bar's blink stops and Car2 starts to grow; a full step
        // makes car 2 active, its speed bar blinks and Car1 returns to scale 1.
        Run("move Carousel -2.5 0");
        Assert.False(Find("HealthBar/Blink").GetComponent<TweenAlpha>().enabled);
        Assert.True(Find("Car2").transform.localScale.x > 1.2f);
        Run("move Carousel -5 0");
        Assert.Equal(2, Get<ShopManager>("ShopManager").ActiveCarIndex);
        Assert.True(Find("SpeedBar/Blink").GetComponent<TweenAlpha>().enabled);
        Assert.Equal(1f, car1.transform.localScale.x);

        // Clicking Car4, which is not centred, opens nothing; clicking the centred Car2 opens the
        // info window.
        Run("click Car4");
        Assert.False(Find("carInfoWindow").activeSelf);
        Run("click Car2");
        Assert.True(Find("carInfoWindow").activeSelf);

        // the next upgrade's share of the bar, from an empty bar
        Get<ProgressBarController>("HealthBar").SetBorder(0f, 50f, 30f);
        // With arguments 0, 50 and 30 the blink sprite must fill 0.3, checked to three decimal
        // places.
        Assert.Equal(0.3f, Find("HealthBar/Blink").GetComponent<UIFilledSprite>().fillAmount, 3);
    }

    [Fact]
    public void J26_GadgetsOnWebPlayerCostCoinsAndAdOpensShopOnGadget()
    {
        Start(RuntimePlatform.WindowsWebPlayer);
        Run("load Shop", "move Carousel -5 0");
        // Buying the 5000-coin Magnet with 6000 coins leaves 1000 and marks it only on car 2, the
        // car active after the carousel move.
        Managers.Progress.Coins = 6000;
        Run("send ShopManager SelectGadget Gadgets/1");
        var info = Get<GadgetInfoView>("GadgetInfo");
        Assert.True(info.viewPanel.activeSelf);
        Assert.Equal("Magnet", info.caption.text);
        Assert.Equal("Pulls nearby stars to your car.", info.discrip.text);
        Assert.Equal("5000", info.gadgetPrice.text);

        Run("send GadgetInfo PurchaseGadget");
        Assert.Equal(1000, Managers.Progress.Coins);
        Assert.True(Managers.Progress.Car(2).Magnetics);
        Assert.False(Managers.Progress.Car(1).Magnetics);
        Assert.Equal("Bought", info.gadgetPrice.text);
        Assert.False(info.buttonBox.enabled);

        // With 1000 coins the next 5000-coin gadget cannot be bought: the price stays, coins are
        // unchanged and the flag stays false.
        Run("send ShopManager SelectGadget Gadgets/2", "send GadgetInfo PurchaseGadget");
        Assert.Equal("5000", info.gadgetPrice.text);
        Assert.Equal(1000, Managers.Progress.Coins);
        Assert.False(Managers.Progress.Car(2).DoubleTurbo);

        Start();
        Run("load 1_01");
        Assert.True(Managers.Progress.Car(2).Magnetics);
        Assert.Equal(1000, Managers.Progress.Coins);
        // Car 1 gets the first two gadgets, so the ad's LoadShop opens the shop with gadget 3,
        // Multiplier, selected, the only one of the three it lacks, and resets FocusedOnGadget to
        // 0.
        Managers.Progress.Car(1).Magnetics = Managers.Progress.Car(1).DoubleTurbo = true;
        Managers.CHEAT = true;
        Run("send HelpPanel HideHelp", "send TodoListPanel CloseAndPlay", "wait 3.5", "key L", "wait 2", "send AdvertisingWindow LoadShop", "wait 0.5");
        Assert.Equal("Shop", Application.loadedLevelName);
        Assert.Equal(3, Get<ShopManager>("ShopManager").SelectedGadget);
        Assert.Equal("Multiplier", Get<GadgetInfoView>("GadgetInfo").caption.text);
        Assert.Equal(0, Managers.Progress.FocusedOnGadget);
    }

    [Fact]
    public void J27_CoinPacksShowStorePricesAndPaidPackAddsCoins()
    {
        Start(RuntimePlatform.IPhonePlayer);
        // The store is told to answer paid at this price, so the pack price label must show the
        // store's price rather than the "..." placeholder.
        InAppPurchaseManager.AnswerPaidForTest("$0.99");
        Run("load Shop", "send GetCoins Show", "wait 0.1");
        var view = Get<GetCoinView>("GetCoins");
        Assert.True(view.viewPanel.activeSelf);
        string price = IOSNativeManager.GetProductLocPrice(IOSNativeManager.Moneytier4);
        Assert.NotEqual("...", price);
        Assert.Equal(price, view.moneytier4price.text);

        // Starting from 0 coins, the Moneytier2 pack gives 12000, which shows on the coin label
        // and survives a relaunch on the same platform.
        Run("send GetCoins PurshaseMoneytier2", "wait 0.1");
        Assert.Equal(12000, Managers.Progress.Coins);
        Assert.Equal("12000", Get<CoinsButton>("Coins").coinsLable.text);
        Start(RuntimePlatform.IPhonePlayer);
        Run("load Shop");
        Assert.Equal(12000, Managers.Progress.Coins);
    }

    [Fact]
    public void AchievementsCompleteExactlyAtTargetOnceAndKeepTheirFlags()
    {
        Run("load Levels");
        var a = Managers.Achievements;
        // Every counter is left one step short of its target: 2 of 3 cars, 999 coins, 9 of 10, 2
        // of 3 races, 29 stars and a single flip.
        a.AddCar(); a.AddCar();
        a.AddCoin(999);
        for (int i = 0; i < 9; i++) a.AddPersistant();
        a.AddRace(); a.AddRace();
        a.AddStars(29);
        a.AddFlip(1);
        Assert.DoesNotContain(new[] { a.CarCollector, a.RichMan, a.Persistent, a.Racer, a.StarCollector, a.DoubleFlip }, x => x.isComplete);

        // Reaching each target exactly completes it and marks the reward as waiting to be
        // collected.
        a.AddCar(); a.AddCoin(1000); a.AddPersistant(); a.AddRace(); a.AddStars(30); a.AddFlip(2);
        Assert.All(new[] { a.CarCollector, a.RichMan, a.Persistent, a.Racer, a.StarCollector, a.DoubleFlip },
            x => Assert.True(x.isComplete && x.needToCollected));
        Assert.False(a.FatCat.isComplete || a.Lightning.isComplete || a.TripleFlip.isComplete);

        // Once complete, an achievement stops counting and keeps its flags: CarCollector stays at
        // 3 after a fourth car and RichMan at 1000, with needToCollected still false.
        a.RichMan.needToCollected = false;
        // AddCoin takes a total, not an increment: FatCat records 2000 rather than the sum 3999,
        // which is below its target.
        a.AddCar(); a.AddCoin(2000); a.AddFlip(3);
        Assert.Equal(3, a.CarCollector.current);
        Assert.Equal(1000, a.RichMan.current);
        Assert.False(a.RichMan.needToCollected);
        Assert.True(a.TripleFlip.isComplete);
        // Progress is saved explicitly so the relaunch below reloads exactly these values.
        a.SaveAchiProgress();

        Start();
        Run("load Levels");
        a = Managers.Achievements;
        Assert.True(a.CarCollector.isComplete && a.CarCollector.needToCollected);
        Assert.True(a.RichMan.isComplete && !a.RichMan.needToCollected);
        Assert.Equal(2000, a.FatCat.current);
        Assert.Equal(3, a.Racer.current);
        Assert.False(a.Lightning.isComplete);
        Assert.True(a.TripleFlip.isComplete && a.DoubleFlip.isComplete && !a.QuadrupleFlip.isComplete);
        // CarCollector is still waiting to be collected, so HaveNeedToCollect reports true.
        Assert.True(a.HaveNeedToCollect());
    }

    [Fact]
    public void StorePurchasesAnsweredUnpaidGiveNothing()
    {
        // Without a platform the store answers with response 3, which gives neither coins nor the
        // Multiplier gadget.
        Run("load Shop", "send GetCoins Show", "wait 0.1", "send GetCoins PurshaseMoneytier4",
            "send ShopManager SelectGadget Gadgets/3", "send GadgetInfo PurchaseGadget", "wait 0.1");
        Assert.Equal(0, Managers.Progress.Coins);
        Assert.False(Managers.Progress.Car(1).Multiplier);
        Assert.Contains(Log, l => l.StartsWith("Purchased Responce: 3"));

        // On iPhone with no paid answer set, neither the gadget purchase nor the coin pack grants
        // anything.
        Start(RuntimePlatform.IPhonePlayer);
        Run("load Shop", "send ShopManager SelectGadget Gadgets/2", "send GadgetInfo PurchaseGadget", "send GetCoins PurshaseMoneytier1", "wait 0.1");
        Assert.False(Managers.Progress.Car(1).DoubleTurbo);
        Assert.Equal(0, Managers.Progress.Coins);
    }
}
