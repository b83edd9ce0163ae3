/*
 * Backs the shop screen: works out which car the carousel shows, which gadget is selected and
 * whether gadgets are owned, and writes gadget flags into ProgressManager. Ownership is read live
 * from the saved car data, so a Gadget holds no state of its own. Applying a gadget or setting
 * coins saves the shop progress at once and refreshes the prices or the coins label.
 */
using UnityEngine;

public class ShopManager : MonoBehaviour
{
    // A gadget of a car as the shop shows it: owned when ProgressManager's car has it
    public class Gadget
    {
        private int _car;
        private int _type;

        public Gadget(int car, int type)
        {
            _car = car;
            _type = type;
        }

        public bool bought
        {
            get
            {
                // Type 1 is the magnet and 2 double turbo; any other value reads the multiplier.
                switch (_type)
                {
                    case 1: return Managers.Progress.Car(_car).Magnetics;
                    case 2: return Managers.Progress.Car(_car).DoubleTurbo;
                    default: return Managers.Progress.Car(_car).Multiplier;
                }
            }
        }
    }

    public class ShopCar
    {
        public Gadget magnetics;
        public Gadget doubleTurbo;
        public Gadget multiplier;

        public ShopCar(int car)
        {
            magnetics = new Gadget(car, 1);
            doubleTurbo = new Gadget(car, 2);
            multiplier = new Gadget(car, 3);
        }
    }

    public CarIconCheck[] carIcons;
    public ProgressBarController[] progressBars;
    public GameObject carInfoWindow;

    // 1 magnet, 2 turbo x2, 3 multiplier
    public int SelectedGadget;

    private GadgetInfoView _gadgetInfo;

    public GadgetInfoView gadgetInfo
    {
        get
        {
            if (_gadgetInfo == null)
            {
                _gadgetInfo = (GadgetInfoView)FindObjectOfType(typeof(GadgetInfoView));
            }
            return _gadgetInfo;
        }
    }

    // the car whose icon is nearest the centre of the carousel
    public int ActiveCarIndex
    {
        get
        {
            int index = 0;
            // Picks the icon whose world x is closest to 0; on a tie the earlier icon wins. The
            // result is 1-based, like car numbers.
            for (int i = 1; i < carIcons.Length; i++)
            {
                if (Mathf.Abs(carIcons[i].transform.position.x) < Mathf.Abs(carIcons[index].transform.position.x))
                    index = i;
            }
            return index + 1;
        }
    }

    public ShopCar Car(int i)
    {
        // Builds new wrappers on each call; they hold only the car number.
        return new ShopCar(i);
    }

    public int Coins
    {
        get { return Managers.Progress.Coins; }
        // Setting coins saves at once and expects a CoinsButton in the scene to show the new
        // value.
        set
        {
            Managers.Progress.Coins = value;
            Managers.Progress.SaveShopProgress();
            ((CoinsButton)FindObjectOfType(typeof(CoinsButton))).SetCoinsLable(value);
        }
    }

    public bool EnoughCoins(int price)
    {
        return Managers.Progress.Coins >= price;
    }

    void Start()
    {
        // A gadget asked for before the shop opened is shown once, then cleared so it is not shown
        // again on the next visit.
        if (Managers.Progress.FocusedOnGadget > 0)
        {
            ShowGadget(Managers.Progress.FocusedOnGadget);
            Managers.Progress.FocusedOnGadget = 0;
        }
    }

    // gadget buttons named "1", "2", "3"
    public void SelectGadget(GameObject go)
    {
        ShowGadget(int.Parse(go.name));
    }

    public void ShowGadget(int gadget)
    {
        SelectedGadget = gadget;
        gadgetInfo.Show();
    }

    public void ApplyMagnetToCar(int car)
    {
        Managers.Progress.Car(car).Magnetics = true;
        GadgetApplied();
    }

    public void ApplyDoubleTurboToCar(int car)
    {
        Managers.Progress.Car(car).DoubleTurbo = true;
        GadgetApplied();
    }

    public void ApplyMultiplierToCar(int car)
    {
        Managers.Progress.Car(car).Multiplier = true;
        GadgetApplied();
    }

    /// <summary>
    /// Each Apply method only sets the car's flag; this then saves it and refreshes the prices
    /// shown.
    /// </summary>
    void GadgetApplied()
    {
        Managers.Progress.SaveShopProgress();
        gadgetInfo.SetPrices();
    }

    public void StartProgressBarBlink()
    {
        foreach (ProgressBarController bar in progressBars)
            bar.StartBlink();
    }

    public void StopProgressBarBlink()
    {
        foreach (ProgressBarController bar in progressBars)
            bar.StopBlink();
    }

    public void ShowCarInfoWindow()
    {
        carInfoWindow.SetActive(true);
    }
}
