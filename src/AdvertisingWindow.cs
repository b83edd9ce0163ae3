/*
 * Drives one promotional panel. An Init call picks what it advertises (a car, a gadget, a location
 * pack or download links) and sets the shared flags. ShowAd then activates the panel and Update
 * slides it right to its resting x. LoadShop opens the scene that matches the last Init call. The
 * isEmpty flag keeps ShowAd inert until some Init method has run.
 */
using UnityEngine;

public class AdvertisingWindow : MonoBehaviour {

    public UISprite bg_ico;
    public UILabel carname;
    public UILabel toBeatLabel;
    public UISlicedSprite car_ico;

    /// <summary>
    /// Pack number remembered for LoadShop; it stays 2 unless InitPack receives 2, 3 or 4.
    /// </summary>
    int initPackNumber = 2;

    public float to_pos_x;
    int speed = 700;

    bool isEmpty = true;

    bool show;

    bool loadPack;
    bool loadGadget;
    int focusedOnGadget = 0;

    public GameObject downloadObjs;

    public void InitCar(int car)
    {
        isEmpty = false;
        loadGadget = false;
        loadPack  = false;
        
		toBeatLabel.enabled = car_ico.enabled = carname.enabled = true;
        bg_ico.spriteName = "addwords_body";
        string color = "[ffcc06]";
        string carName = string.Empty;
        switch(car){
            case 2: car_ico.spriteName = "addwords_car_ico_0002"; carName = Managers.Language.GetTextValue("Shop.Viper"); break;
            case 3: car_ico.spriteName = "addwords_car_ico_0003"; carName = Managers.Language.GetTextValue("Shop.Rover"); break;
            case 4: car_ico.spriteName = "addwords_car_ico_0004"; carName = Managers.Language.GetTextValue("Shop.Monstro"); break;
        }
        // The [ffcc06] tag colours the item name and [-] ends the colour, so car 3 gives the
        // coloured Rover name followed by the localized buy text. A car number outside 2–4 keeps
        // the previous icon and leaves the name empty.
        carname.text = color + carName + "[-] " + Managers.Language.GetTextValue("Advertising.Buy");
        toBeatLabel.text = Managers.Language.GetTextValue("Advertising.ToBeat");
    }


    public void InitGadget(int gad)
    {
        isEmpty = false;
        loadGadget = true;
        loadPack  = false;
        // LoadShop reads this to tell the shop which gadget to focus on.
        focusedOnGadget = gad;

		toBeatLabel.enabled = car_ico.enabled = carname.enabled = true;
		bg_ico.spriteName = "addwords_body";
        string color = "[ffcc06]";
        string gadgetName = string.Empty;
        switch(gad){
            case 1: car_ico.spriteName = "addwords_gadget_ico_1"; gadgetName = Managers.Language.GetTextValue("Shop.Magnet"); break;
            case 2: car_ico.spriteName = "addwords_gadget_ico_2"; gadgetName = Managers.Language.GetTextValue("Shop.Turbox2"); break;
            case 3: car_ico.spriteName = "addwords_gadget_ico_3"; gadgetName = Managers.Language.GetTextValue("Shop.Multiplier"); break;
        }
        carname.text = color + gadgetName + "[-] " + Managers.Language.GetTextValue("Advertising.Buy");
        toBeatLabel.text = Managers.Language.GetTextValue("Advertising.ToMorePower");
    }

    public void InitPack(int pack)
    {
        isEmpty = false;
        loadGadget = false;
        loadPack  = true;

        toBeatLabel.enabled = car_ico.enabled = carname.enabled = false;

        // Only packs 2–4 have a background sprite; any other value leaves both the sprite and
        // initPackNumber unchanged.
        if(pack == 2 || pack == 3 || pack == 4)
        {
            bg_ico.spriteName = "addwords_locationUnlocked_000" + pack.ToString();
            initPackNumber = pack;
        }
    }

    public void InitLinks()
    {
        isEmpty = false;

		toBeatLabel.enabled = car_ico.enabled = carname.enabled = false;

        // carname is reused as the caption. loadPack and loadGadget keep whatever an earlier Init
        // call set.
        carname.enabled = true;
        carname.text = "DOWNLOAD";


        downloadObjs.SetActive(true);

        // Turns off the window's own collider, so the window body no longer receives clicks.
        this.gameObject.GetComponent<BoxCollider>().enabled = false; 
    }

    public void LinkiOS()
    {
        Managers.Game.LoadURLiOS();
    }

    public void LinkAndroid()
    {
        Managers.Game.LoadURLAndroid();
    }

    public void ShowAd()
    {
        if(isEmpty) return;

        gameObject.SetActive(true);
        show = true;
        Managers.Audio.Play("buttonMove");
    }

	void Update () {

        // Each frame the panel moves right by speed × deltaTime until x reaches to_pos_x, then
        // snaps exactly onto it and stops. For example, going from x -350 to 0 at 700 takes about
        // half a second. A panel already at or past to_pos_x snaps on the first frame.
        if (!show) return;

        if(gameObject.transform.localPosition.x >= to_pos_x)
        {
            show = false;
            gameObject.transform.localPosition = new Vector3(to_pos_x, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
            return;
        }

        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x + Time.deltaTime * speed, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
	}

    void LoadShop()
    {
        // A pack ad opens the Levels scene focused on the remembered pack. Car and gadget ads open
        // the Shop, and only gadget ads also pass the gadget number.
        if(loadPack)
        {
            Managers.Progress.FocusedOnPacks = true;
            Managers.Progress.ActivePack = initPackNumber;
            Managers.Game.LoadLevel("Levels");
        }
        else 
        {
            if(loadGadget)
            {
                Managers.Progress.FocusedOnGadget = focusedOnGadget; 
            }
            Managers.Game.LoadLevel("Shop");
        }
    }
}
