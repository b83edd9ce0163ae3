/*
 * Runs the level gallery scene, which has two camera views: the pack strip and the level grid of
 * one pack. Awake loads progress and the coin count. Start localizes the labels and opens
 * whichever view progress says was last focused. The Escape key goes back from levels to packs,
 * and from packs to the menu. Trigger and arrow buttons set NumberOfFocusedPack, which also
 * controls the scroll arrows. Clicking a pack calls ShowLevels, and clicking a level calls Play,
 * which loads the scene named after the pack and level.
 */
using System;
using UnityEngine;

public class LevelsGalleryManager : Singleton<LevelsGalleryManager>
{
    public UILabel officeLabel;
    public UILabel cafeteriaLabel;
    public UILabel parckLabel;
    public UILabel supermarketLabel;
    public UILabel beachLabel;
    public UILabel commingSoonLabel;
    public UILabel achievementsLabel;
    public UILabel shopLabel;

    public GameObject levelsCam;
    public GameObject packsCam;

    public GameObject dragPanel;

    public WindowLock windowLock;
    public UILabel starsLabel;
    public UILabel coinsLabel;
    public UILabel levelsLabel;
    public UISlicedSprite levelsCaption;

    public GameObject shopNewAvailable;
    public GameObject achiNewAvailable;
    public GameObject cheatButton;

    [SerializeField]
    private int _numberOfFocusedPack = 0;

    /// <summary>
    /// The setter also updates the left and right arrows, so assign through the property rather
    /// than the field.
    /// </summary>
    public int NumberOfFocusedPack
    {
        get { return _numberOfFocusedPack; }
        set
        {
            _numberOfFocusedPack = value;
            CheckBthMove();
        }
    }

    public GetCoinView _getCoinsView;

    public GetCoinView GetCoins
    {
        get
        {
            if (_getCoinsView == null)
            {
                _getCoinsView = (GetCoinView) FindObjectOfType(typeof (GetCoinView));
            }

            return _getCoinsView;
        }
    }

    void Localize()
    {
		officeLabel.text = Managers.Language.GetTextValue("Levels.Office");
		cafeteriaLabel.text = Managers.Language.GetTextValue("Levels.Cafeteria");
		parckLabel.text = Managers.Language.GetTextValue("Levels.Park");
		supermarketLabel.text = Managers.Language.GetTextValue("Levels.Supermarket");
		beachLabel.text = Managers.Language.GetTextValue("Levels.Beach");
        commingSoonLabel.text = Managers.Language.GetTextValue("Levels.ComingSoon");
        achievementsLabel.text = Managers.Language.GetTextValue("Levels.Achievements");
        shopLabel.text = Managers.Language.GetTextValue("Levels.Shop");
    }

    void Awake()
    {
        Managers.Progress.LoadLevelsProgress();

        RefreshCoinLabels();

        cheatButton.SetActive(Managers.CHEAT);
    }

    void Start()
    {
        Localize();

        if (Managers.Progress.FocusedOnPacks)
        {
            ShowPacks(Managers.Progress.ActivePack);
        }
        else
        {
            ShowLevels(Managers.Progress.ActivePack);
        }

        // Assigned after the view is shown, so the arrows match the active pack from the first
        // frame.
        NumberOfFocusedPack = Managers.Progress.ActivePack;

        RefreshNewAvailables();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackButton();
        }
    }

    public bool EnoughStarsToOpenPack(int packNumber)
    {
        return Managers.Progress.EnoughStarsToOpenPack(packNumber);
    }

    void RefreshCoinLabels()
    {
        coinsLabel.text = Managers.Progress.Coins.ToString();
    }

    void RefreshAllPacksStarsLabels()
    {
        int allStars = Managers.Progress.GetAllPackStars;
        // Uses NGUI color tags: the earned stars are shown in white, followed by a fixed total of
        // 72.
        starsLabel.text = ("[ffffff]" + allStars) + "[-]/" + 72;
    }

    void RefreshOnlyPacksStarsLabels(int i)
    {
        starsLabel.text = ("[ffffff]" + Managers.Progress.GetPackStars(i)) + "[-]/" + 36;
    }

    void BackButton()
    {
        if (Managers.Progress.FocusedOnPacks)
        {
            Managers.Game.LoadLevel("Menu");
        }
        else
        {
            ShowPacks(Managers.Progress.ActivePack);
        }
    }

    /// <summary>
    /// Button entry point; the clicked object's name must be the pack number.
    /// </summary>
    public void ShowLevels(GameObject go)
    {
        int number = int.Parse(go.name);
        ShowLevels(number);
    }

    void ShowLevels(int p)
    {
		// Packs above 2 never open here; in the web player the download links are shown, and on
		// other platforms nothing happens.
		if (p > 2)
		{
			if (Managers.isWebPlayer)
			{
				windowLock.ShowDownloadLinks();
			}
            return;
        }


        // Pack 0 is treated as pack 1.
        int pack = p == 0 ? 1 : p;

        // A pack counts as open when its first level is open.
        if (Managers.Progress.Level(pack, 1).isOpened)
        {
            Managers.Progress.ActivePack = pack;
            packsCam.SetActive(false);
            levelsCam.SetActive(true);

            RefreshLevels();
            RefreshOnlyPacksStarsLabels(Managers.Progress.ActivePack);
            Managers.Audio.Play("click_levelpack");
            Managers.Progress.FocusedOnPacks = false;
        }
        else
        {
			// A locked pack shows the lock window with that pack's star requirement.
			windowLock.ShowPackLocked(Managers.GameOps.GetPackStars(p));
        }
    }

    void RefreshLevels()
    {
        foreach(LevelIconCheck l in levelsCam.GetComponentsInChildren<LevelIconCheck>())
        {
            l.CheckIcons();
        }
		
			// Only packs 1 to 4 set a caption; for any other value the previous caption stays.
			switch (Managers.Progress.ActivePack)
			{
				case 1:
					levelsLabel.text = Managers.Language.GetTextValue("Levels.Office");
					levelsCaption.spriteName = "OFFICE";
					break;
				case 2:
					levelsLabel.text = Managers.Language.GetTextValue("Levels.Cafeteria");
					levelsCaption.spriteName = "CAFETERIA";
					break;
				case 3:
					levelsLabel.text = Managers.Language.GetTextValue("Levels.Park");
					levelsCaption.spriteName = "PARK";
					break;
				case 4:
					levelsLabel.text = Managers.Language.GetTextValue("Levels.Supermarket");
					levelsCaption.spriteName = "SUPERMARKET";
					break;
        }
    }

    void ShowPacks(int pack)
    {
        if(levelsCam.activeSelf)
        {
            levelsCam.SetActive(false);
        }

        if (!packsCam.activeSelf)
        {
            packsCam.SetActive(true);
        }

        int packWidth = 600;
        // Scrolls the strip so the chosen pack sits in view: pack 1 gives x = 600 + 340 - 600 =
        // 340, and pack 2 gives -260, moving 600 units per pack.
        Vector3 panelPosition = new Vector3(packWidth + 340 - (pack * packWidth), 0);
        SpringPanel.Begin(dragPanel, panelPosition, 8f);

        RefreshAllPacksStarsLabels();

        Managers.Progress.FocusedOnPacks = true;
    }

    /// <summary>
    /// Locked levels are ignored, and the scene name pads the level to two digits: pack 1, level 5
    /// becomes "1_05"; level 12 becomes "1_12".
    /// </summary>
    void Play(GameObject go)
    {
        int level_tmp = int.Parse(go.name);
        int pack_tmp = Managers.Progress.ActivePack;

        if (!Managers.Progress.Level(pack_tmp, level_tmp).isOpened)
        {
            return;
        }

        Managers.Audio.Play("start_level");

        if(level_tmp < 10)
        {
            Managers.Game.LoadLevel(pack_tmp + "_0" + level_tmp);
        }
        else
        {
            Managers.Game.LoadLevel(pack_tmp + "_" + level_tmp);
        }
    }

    public void ShopButton()
    {
        // The focused pack is stored as the active pack before leaving, so this scene reopens on
        // it when it loads again.
        Managers.Progress.ActivePack = NumberOfFocusedPack;
        Managers.Game.LoadLevel("Shop");
    }

    public void AchiButton()
    {
        Managers.Progress.ActivePack = NumberOfFocusedPack;
        Managers.Game.LoadLevel("Achievements");
    }

    void RefreshNewAvailables()
    { 
        if (Managers.Progress.ShopUpgradeAvailable)
        {
            shopNewAvailable.SetActive(true);
        }

        if (Managers.Achievements.HaveNeedToCollect())
        {
            achiNewAvailable.SetActive(true);
        }
    }

    public void OpenLevels()
    {
        Managers.Progress.OpenLevels();
        Managers.Game.LoadLevel("Levels");
    }

    public void LinkiOS()
    {
        Managers.Game.LoadURLiOS();
    }

	public void LinkAndroid()
	{
		Managers.Game.LoadURLAndroid();
	}

    public GameObject arrow_left;

    public GameObject arrow_right;

    /// <summary>
    /// The left arrow shows from pack 2 upward and the right arrow up to pack 4, since the strip
    /// runs from pack 1 to pack 5.
    /// </summary>
    void CheckBthMove()
    {
        arrow_left.SetActive(NumberOfFocusedPack > 1);
        arrow_right.SetActive(NumberOfFocusedPack < 5);
    }

    /// <summary>
    /// The pressed object's name, "Left" or "Right", picks the scroll direction; ShowPacks does not
    /// clamp the result.
    /// </summary>
    void FocusedIn(GameObject dir)
    {
        if (dir.name == "Left")
        {
            ShowPacks(NumberOfFocusedPack - 1);
        }
        if (dir.name == "Right")
        {
            ShowPacks(NumberOfFocusedPack + 1);
        }
    }
}
