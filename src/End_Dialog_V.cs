/*
 * Drives the level-end dialog: ShowWindow opens it and applies the loss look, then
 * PlayDialogAnimation starts a coroutine that turns previously completed stars gold without
 * animation, sets the win caption from the total gold-star count, animates each newly completed
 * star while adding its reward to LocalScore, and finally hands bonus data to the bonus labels.
 * Update counts the displayed score up toward LocalScore and mirrors it onto the coins button's
 * total. InitAd picks one advertisement: a newly openable pack first, links on web player,
 * otherwise a gadget or the next car depending on stars earned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the dialog's three mission star widgets and fills each star's icon from the current
/// level's mission types.
/// </summary>
public class DialogStars: MonoBehaviour
{
	[System.Serializable]
	public class StarClass{
		public UISprite contentSprite;
		public UISprite starSprite;
		public bool isGold;
		/// <summary>
		/// Turns a star gold at most once, because isGold blocks replays. With animation the
		/// content icon is hidden for 0.7 s while the star sprite animation runs; without it the
		/// final gold sprite is set directly. Either way the content icon is tinted orange.
		/// </summary>
		public void MakeGold(bool isAnimation)
		{
			if(isGold)
				return;
			isGold=true;
			if(isAnimation)
			{
				contentSprite.gameObject.GetComponent<HideGOForSeconds>().HideFor(0.7f);
				starSprite.GetComponent<UISpriteAnimation>().enabled=true;
				Managers.Audio.Play("starFills");
			}
			else
				starSprite.spriteName="dialogBox_mission_stars_icons_0012";
			contentSprite.color=new Color(1f,0.5f,0.11f,1f);
		}
	}
	public StarClass star1=new StarClass();
	public StarClass star2=new StarClass();
	public StarClass star3=new StarClass();
	
	
	/// <summary>
	/// Maps a 1-based index to star1..star3; any other index, such as 0 or 4, returns null.
	/// </summary>
	public StarClass Star(int i)
	{
		switch(i)
		{
		case 1:
			return star1;
		case 2:
			return star2;
		case 3:
			return star3;
		}
		return null;
	}
	void Start()
	{
		RefreshStarsContent();
	}
	/// <summary>
	/// A star whose mission is null keeps the sprite it already has in the scene.
	/// </summary>
	public void RefreshStarsContent()
	{
		if(Managers.Race.Level.mission1!=null)
			star1.contentSprite.spriteName=Managers.Race.Level.mission1.type.ToString();
		if(Managers.Race.Level.mission2!=null)
			star2.contentSprite.spriteName=Managers.Race.Level.mission2.type.ToString();
		if(Managers.Race.Level.mission3!=null)
			star3.contentSprite.spriteName=Managers.Race.Level.mission3.type.ToString();
	}
	
}
public class EndDialogView : MonoBehaviour 
{
	[SerializeField]
	private UILabel _levelLabel;
    [SerializeField]
    private UILabel _caption;

	[SerializeField] private UISlicedSprite _captionSprite;
    [SerializeField]private DialogStars _stars;

	[SerializeField]private UILabel _localScoreLabel;
	[SerializeField] private GameObject _shopAvailable;
	[SerializeField] private GameObject _restartButton;
	[SerializeField] private GameObject _nextButton;
	[SerializeField] private AdvertisingWindow _advertising;

	/// <summary>
	/// ShowWindow reads this to toggle the shop indicator, so it must be set before the window is
	/// shown.
	/// </summary>
	private bool _isShopAvailable=false;


	public bool IsShopAvailable{
		get{return _isShopAvailable;}
		set{_isShopAvailable=value;}
	}

	/// <summary>
	/// Write-only; the value is dropped when no caption label is assigned.
	/// </summary>
	public string Caption
	{
		set
		{
			if (_caption!=null)
				_caption.text = value;
		}
	}

	/// <summary>
	/// Coin total before this level's score; Update adds the animated score to it for the total
	/// label.
	/// </summary>
	private int startScore;
    [SerializeField]private int _localScoreCount=0;
	public int LocalScore
	{
		get{return _localScoreCount;}
		set{_localScoreCount = value;}
	}
	
	/// <summary>
	/// Points per second that the displayed score climbs in Update.
	/// </summary>
	public int speed;
    UnityEngine.Color _winCaptionColor = new Color(0.3f, 0.45f, 0.18f, 1f);
    UnityEngine.Color _lossCaptionColor = new Color(0.45f, 0.18f, 0.18f, 1f);
	CoinsButton _viewC;
	/// <summary>
	/// Found by scene search on first use and cached afterwards.
	/// </summary>
	public CoinsButton viewCoinsButton
	{
		get
		{
			if(_viewC==null)
				_viewC=(CoinsButton)FindObjectOfType(typeof(CoinsButton));
			return _viewC;
		}
	}
	public UILabel TotalScoreLabel
	{
		get
		{
			return viewCoinsButton.coinsLable;
		}
	}
	[SerializeField]private int _totalScoreCount = 0;
	public int TotalScore
	{
		get{return _totalScoreCount;}
		set{_totalScoreCount = value;}
	}
	public DialogBonusLabels _dialogBonus;
	
	/// <summary>
	/// Returns null when no stars component is assigned.
	/// </summary>
	public DialogStars.StarClass Star(int index)
	{
		if(_stars!=null)
			return _stars.Star(index);
		return null;
	}

	/// <summary>
	/// Only the loss path changes the caption here; on a win the caption is set later by Refresh
	/// through CaptionByStars.
	/// </summary>
	public void ShowWindow (bool win)
	{
        gameObject.SetActive(true);
        _levelLabel.text = Managers.Language.GetTextValue("Levels.level") + " " + (Managers.Race.Level.Number).ToString();
		_shopAvailable.SetActive(IsShopAvailable);     
		Managers.Audio.Play("click_levelpack");
        if (!win)
        {
            _caption.color = _lossCaptionColor;
            _captionSprite.spriteName = "bg_cap_loss";
            Caption = Managers.Language.GetTextValue("DialogBox.LevelFailed");
         	HideNextButton();
			Managers.Audio.Play("lvl failed");
        }
	}

	
	public void HideWindow()
	{
		gameObject.SetActive(false);
	}

	public void HideNextButton()
	{
		// Restart is moved into the next button's slot before next is hidden, so it takes that
		// place.
		_restartButton.transform.localPosition=_nextButton.transform.localPosition;
		_nextButton.SetActive(false);
	}
	
	/// <summary>
	/// The mission arrays are read at indices 1 to 3, so each needs at least four elements.
	/// startScore is the current coins minus this level's score: 500 coins with 120 earned gives
	/// 380, so the total can count up from the pre-level amount.
	/// </summary>
	public void PlayDialogAnimation(bool[] isCompleteWas,bool[] isCompleteNow, int[] rewards,List<LevelData.MissionType> list_l, bool timeRecord,int starsCollected,bool noOneStar,int bonusPrice,bool win)
	{
		StartCoroutine(Refresh(isCompleteWas,isCompleteNow,rewards,list_l,timeRecord,starsCollected,noOneStar,bonusPrice,win));
		startScore=Managers.Progress.Coins-Managers.Race.LocalLevelScore;
		
	}
	IEnumerator Refresh(bool[] isCompleteWas,bool[] isCompleteNow, int[] rewards,List<LevelData.MissionType> list_l, bool timeRecord, int starsCollected, bool noOneStar,int bonusPrice, bool iswin)
	{
		yield return new WaitForEndOfFrame();
		
		//==================
		//===DrawCompleted==
		//==================
        
        int goldStarCount = 0;
        // Counts missions complete before or during this run: was {_,T,F,F} and now {_,F,T,F}
        // gives 2, while only star 1 is set gold here, without animation.
        for (int i = 1; i <= 3; i++)
        {
            if (isCompleteWas[i])
            {
                Star(i).MakeGold(false);
            }
            if (isCompleteWas[i] || isCompleteNow[i])
            {
                goldStarCount++;
            }
        }

        //set text in caption
        if (iswin)
        {
            CaptionByStars(goldStarCount);

            //set fireWork
            if (goldStarCount == 3)
                GameObject.Find("Fire Camera").GetComponent<FireworkView>().PlayFirework();
        }

		// Each newly completed star animates and adds its reward, with a 0.5 s pause between
		// stars.
		for(int i=1;i<=3;i++)
        { 	
			if(isCompleteNow[i])
			{
				
				Star(i).MakeGold(true);
				LocalScore+=rewards[i];
				yield return new WaitForSeconds(0.5f);
			}
        }
		
		//====================
		//===DrawStarBonuses==
		//====================
		
		if(_dialogBonus!=null)
		    StartCoroutine(_dialogBonus.StartBonus(list_l,timeRecord,starsCollected,noOneStar,bonusPrice,1f));

	} 

	/// <summary>
	/// A newly openable pack takes priority over everything, and on web player only links are set
	/// up. Otherwise 3 stars shows no ad and 2 shows a random gadget; 0 or 1 depends on the level
	/// number, with even levels advertising the next car and odd ones a gadget. Any other count
	/// sets no ad.
	/// </summary>
	public void InitAd(int starCount)
    {
		if(CheckNewPack())
			return;
		if(Managers.isWebPlayer)
		{
			_advertising.InitLinks();
			return;
		}
			switch (starCount)
			{
			case 3:
				break;
			case 2:
				InitRandGadg();
				break;
			case 0:
			case 1:
				if(Managers.Race.Level.Number%2==0)
					InitNextCars();
				else
					InitRandGadg();
				break;
			}


	}

	/// <summary>
	/// True only when the active pack is below 2, the next pack's first level is still closed, and
	/// enough stars exist to open it; from pack 1 it checks pack 2, level 1.
	/// </summary>
	bool CheckNewPack()
	{
		int pack = Managers.Progress.ActivePack;
		if(pack<2&&(!Managers.Progress.Level(pack+1, 1).isOpened)&&Managers.Progress.EnoughStarsToOpenPack(pack+1))
		{
			_advertising.InitPack(pack+1);
			return true;
		}
		return false;
	}
	

	/// <summary>
	/// Collects gadget ids 1 to 3 that the current car lacks and advertises one at random. Integer
	/// Random.Range excludes its upper bound, so every listed id can be picked. When the car has
	/// all three, nothing is set.
	/// </summary>
	void InitRandGadg()
	{
		List<int> gadgets = new List<int>();
		if(!Managers.Progress.Car().Magnetics)
		   gadgets.Add(1);
		if(!Managers.Progress.Car().DoubleTurbo)
		   gadgets.Add(2); 
		if(!Managers.Progress.Car().Multiplier)
		   gadgets.Add(3);
		if(gadgets.Count > 0)
		    _advertising.InitGadget(gadgets[Random.Range(0,gadgets.Count)]);
	}

	/// <summary>
	/// Advertises the first unbought car after the active one, up to car 4, and falls back to a
	/// gadget when all of those are bought.
	/// </summary>
	void InitNextCars()
	{
		for(int i = Managers.Progress.ActiveCar+1;i<=4;i++)
		{
			if(!Managers.Progress.Car(i).Buyed)
			{
				_advertising.InitCar(i);
				return;
			}
		}
		InitRandGadg();
	}


	public void ShowAdvertising()
	{
		_advertising.ShowAd();
	}

	/// <summary>
	/// CeilToInt makes the score climb by at least one per frame: speed 100 at 0.016 s adds 2. Once
	/// the score reaches or passes LocalScore it snaps to it, so any overshoot is corrected on the
	/// next frame.
	/// </summary>
	void Update()
	{
		if(score<LocalScore)
        {
		    score+=Mathf.CeilToInt(Time.deltaTime*speed);
			Managers.Audio.PlayAsync("scoring");
        }
        else
            score=LocalScore;
        _localScoreLabel.text = score.ToString();
		TotalScoreLabel.text = (startScore + score).ToString();
	}

	int score;

    /// <summary>
    /// The win color is set first so case 0 can override it with the loss look; counts outside 0 to
    /// 3 leave the caption text unchanged.
    /// </summary>
    public void CaptionByStars(int starsGetted)
    {
        _caption.color = _winCaptionColor;
        switch (starsGetted)
        {
            case 0:
                Caption = Managers.Language.GetTextValue("DialogBox.LevelFailed");
                _caption.color = _lossCaptionColor;
                _captionSprite.spriteName = "bg_cap_loss";
                break;
            case 1:
				Caption = Managers.Language.GetTextValue("DialogBox.Good");
                break;
            case 2:
               Caption = Managers.Language.GetTextValue("DialogBox.Excellent");
                break;
            case 3:
				Caption = Managers.Language.GetTextValue("DialogBox.Incredible");
                break;
            default:
                break;
        }
    }
}
