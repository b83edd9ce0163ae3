/*
 * Builds the achievements screen. On start it refreshes each of the fifteen achievement tiles from
 * Managers.Achievements, clears the unwatched-achievement flag and records the start time. Each
 * tile is a GameObject carrying an AchiConteiner; its icon is dimmed until the achievement is
 * complete. Info uses the tapped tile's GameObject name as the key for the title, description,
 * completion and collected lookups it passes to WindowLock.ShowAchi, so tile names must match the
 * switch labels exactly. Escape or BackButton reports the seconds spent here and loads the
 * "Levels" scene.
 */
using UnityEngine;

public class AchievementsView : MonoBehaviour 
{
	public UILabel achievementsLabel;

	/// <summary>
	/// Cached lazily by coinsLabel and filled by a scene search on first access.
	/// </summary>
	private CoinsButton _viewC;

	/// <summary>
	/// Whole seconds since level load at the moment Start ran, used by BackButton to measure time
	/// spent on this screen.
	/// </summary>
	private int timeInStart;

	public UILabel coinsLabel
	{
		get{
			
			// The scene search runs only while the cache is empty, so later reads reuse the
			// CoinsButton already found.
			if(_viewC == null)
			{
				_viewC = (CoinsButton)FindObjectOfType(typeof(CoinsButton));	
			}
			
			return _viewC.coinsLable;
		}
	}

	/// <summary>
	/// Tile objects assigned in the Inspector, one per achievement; RefreshAchivs expects each of
	/// them to carry an AchiConteiner.
	/// </summary>
	[SerializeField]
	private GameObject CarCollector;

	[SerializeField]
	private GameObject RookieStuntman;
	
	[SerializeField]
	private GameObject SemiProStuntman;
	
	[SerializeField]
	private GameObject StuntMaster;
	
	[SerializeField]
	private GameObject RichMan;
	
	[SerializeField]
	private GameObject FatCat;
	
	[SerializeField]
	private GameObject Tycoon;
	
	[SerializeField]
	private GameObject Persistent;
	
	[SerializeField]
	private GameObject Racer;
	
	[SerializeField]
	private GameObject Lightning;
	
	[SerializeField]
	private GameObject Champion;
	
	[SerializeField]
	private GameObject StarCollector;
	
	[SerializeField]
	private GameObject DoubleFlip;
	
	[SerializeField]
	private GameObject TripleFlip;
	
	[SerializeField]
	private GameObject QuadrupleFlip;
	
	/// <summary>
	/// Shows the detail popup for a tapped tile; see Info.
	/// </summary>
	[SerializeField]
	private WindowLock windowLock;

	void Localize()
	{
		achievementsLabel.text = Managers.Language.GetTextValue("Achievements.Achievements");
	}

	void Start()
	{
		// Runs before RefreshAchivs, which reads the isComplete and needToCollected flags from
		// Managers.Achievements.
		Managers.GameOps.InitAchi();
		Localize();
		RefreshAchivs();
		// Opening this screen counts as viewing new achievements, so the flag is cleared and
		// persisted; the save is skipped when nothing was unwatched.
		if(Managers.Achievements.IsUnwatchedAchi)
		{
			Managers.Achievements.IsUnwatchedAchi = false;
			Managers.Achievements.SaveAchiProgress();
			
		}
		// Truncated to whole seconds; BackButton subtracts this value from the truncated time when
		// leaving.
		timeInStart = (int)Time.time;
	}
	
	void Update()
	{
		// Escape, which Unity also reports for the Android back key, leaves the screen the same
		// way the back button does.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			BackButton();
		}
	}
	
	//Логика обновления состояния ачивок
	public void RefreshAchivs()
	{
		// Applies the same rule to every tile, reading each achievement's isComplete and
		// needToCollected, so calling it again after progress changes brings all fifteen tiles up
		// to date.
		AchievementsManager achiManager = Managers.Achievements;
		
		SetAchiActive(CarCollector, achiManager.CarCollector.isComplete, achiManager.CarCollector.needToCollected);
		
		SetAchiActive(RookieStuntman, achiManager.RookieStuntman.isComplete, achiManager.RookieStuntman.needToCollected);
		
		SetAchiActive(SemiProStuntman, achiManager.SemiProStuntman.isComplete, achiManager.SemiProStuntman.needToCollected);
		
		SetAchiActive(StuntMaster, achiManager.StuntMaster.isComplete, achiManager.StuntMaster.needToCollected);
		
		SetAchiActive(RichMan, achiManager.RichMan.isComplete, achiManager.RichMan.needToCollected);
		
		SetAchiActive(FatCat, achiManager.FatCat.isComplete, achiManager.FatCat.needToCollected);
		
		SetAchiActive(Tycoon, achiManager.Tycoon.isComplete, achiManager.Tycoon.needToCollected);
		
		SetAchiActive(Persistent, achiManager.Persistent.isComplete, achiManager.Persistent.needToCollected);
		
		SetAchiActive(Racer, achiManager.Racer.isComplete, achiManager.Racer.needToCollected);

		SetAchiActive(Lightning, achiManager.Lightning.isComplete, achiManager.Lightning.needToCollected);
		
		SetAchiActive(Champion, achiManager.Champion.isComplete, achiManager.Champion.needToCollected);

		SetAchiActive(StarCollector, achiManager.StarCollector.isComplete, achiManager.StarCollector.needToCollected);
		
		SetAchiActive(DoubleFlip, achiManager.DoubleFlip.isComplete, achiManager.DoubleFlip.needToCollected);
		
		SetAchiActive(TripleFlip, achiManager.TripleFlip.isComplete, achiManager.TripleFlip.needToCollected);
		
		SetAchiActive(QuadrupleFlip, achiManager.QuadrupleFlip.isComplete, achiManager.QuadrupleFlip.needToCollected);
	}
	
	//Установка видимости и прозрачности объектов ачивок
	private void SetAchiActive(GameObject achiGO, bool isActive, bool needCollect)
	{
		// Complete tiles are fully opaque and incomplete ones are drawn at half alpha; the marker
		// shows only when both flags are true, so an incomplete achievement never shows it even if
		// needToCollected is set.
		achiGO.GetComponent<AchiConteiner>().achi_icon.alpha = isActive ? 1f : 0.5f;
		achiGO.GetComponent<AchiConteiner>().achi_notif.SetActive(needCollect && isActive);
	}
	
	//Показать экран с инфой о ачивке
	void Info(GameObject achi_go)
	{
		// The tile's GameObject name is the only key here: it selects the localized title,
		// description, completion and collected state handed to WindowLock.ShowAchi.
		string achi_name = achi_go.name;
		windowLock.ShowAchi(achi_name, GetName(achi_name) ,GetInfo(achi_name), GetCompleteByName(achi_name), GetCollectedByName(achi_name));
	}
	
	//получение информации о наборе ачивок
	private string GetInfo(string name)
	{
		// Counts for flips, race wins and flips in one jump are fixed in the text below, while
		// coin, restart and star counts come from each achievement's target field.
		string infoStr = string.Empty;
		
		switch(name)
		{
		case "CarCollector":
			infoStr = Managers.Language.GetTextValue("Achievements.BuyAllCars");
			break;
		case "RookieStuntman":
			// For RookieStuntman this yields the localized Perform text, then " 20 ", then the
			// localized Flips text.
			infoStr = Managers.Language.GetTextValue("Achievements.Perform") + " 20 " + Managers.Language.GetTextValue("Achievements.Flips");
			break;
		case "SemiProStuntman":
			infoStr = Managers.Language.GetTextValue("Achievements.Perform") + " 50 " + Managers.Language.GetTextValue("Achievements.Flips");
			break;
		case "StuntMaster":
			infoStr = Managers.Language.GetTextValue("Achievements.Perform") + " 100 " + Managers.Language.GetTextValue("Achievements.Flips");
			break;
		case "RichMan":
			// The coin count is read from RichMan.target at call time, so a changed target is
			// reflected without editing this text.
			infoStr = Managers.Language.GetTextValue("Achievements.Collect") + " " + Managers.Achievements.RichMan.target + " " + Managers.Language.GetTextValue("Achievements.Coins");
			break;
		case "FatCat":
			infoStr = Managers.Language.GetTextValue("Achievements.Collect") + " " + Managers.Achievements.FatCat.target + " " + Managers.Language.GetTextValue("Achievements.Coins");
			break;
		case "Tycoon":
			infoStr = Managers.Language.GetTextValue("Achievements.Collect") + " " + Managers.Achievements.Tycoon.target + " " + Managers.Language.GetTextValue("Achievements.Coins");
			break;
		case "Persistent":
			infoStr = Managers.Language.GetTextValue("Achievements.Restart") + " " + Managers.Achievements.Persistent.target + " " + Managers.Language.GetTextValue("Achievements.Times");
			break;
		case "Racer":
			infoStr = Managers.Language.GetTextValue("Achievements.Win") + " 3 " + Managers.Language.GetTextValue("Achievements.Races");
			break;
		case "Lightning":
			infoStr = Managers.Language.GetTextValue("Achievements.Win") + " 6 " + Managers.Language.GetTextValue("Achievements.Races");
			break;
		case "Champion":
			infoStr = Managers.Language.GetTextValue("Achievements.Win") + " 12 " + Managers.Language.GetTextValue("Achievements.Races");
			break;
		case "StarCollector":
			infoStr = Managers.Language.GetTextValue("Achievements.Collect") + " " + Managers.Achievements.StarCollector.target  + " " + Managers.Language.GetTextValue("Achievements.Stars");
			break;
		case "DoubleFlip":
			infoStr = Managers.Language.GetTextValue("Achievements.Perform") + " 2 " + Managers.Language.GetTextValue("Achievements.FlipInJump");
			break;
		case "TripleFlip":
			infoStr = Managers.Language.GetTextValue("Achievements.Perform") + " 3 " + Managers.Language.GetTextValue("Achievements.FlipInJump");
			break;
		case "QuadrupleFlip":
			infoStr = Managers.Language.GetTextValue("Achievements.Perform") + " 4 " + Managers.Language.GetTextValue("Achievements.FlipInJump");
			break;
		}
		// The reward suffix is appended for every name, so an unknown name still returns the
		// reward part on its own; "[EECA00]" is an NGUI colour tag that tints the text after it.
		return infoStr + " [EECA00](" + Managers.Achievements.GetAchiReward(name) + " " + Managers.Language.GetTextValue("Achievements.Coins") + ")";
	}
	
	//получение локализованного названия ачивки
	private string GetName(string name)
	{
		// Each label maps to a language key of the form "Achievements.<name>"; an unrecognised
		// name returns an empty string.
		string retStr = string.Empty;
		switch(name)
		{
		case "CarCollector":
			retStr = Managers.Language.GetTextValue("Achievements.CarCollector");
			break;
		case "RookieStuntman":
			retStr = Managers.Language.GetTextValue("Achievements.RookieStuntman");
			break;
		case "SemiProStuntman":
			retStr = Managers.Language.GetTextValue("Achievements.SemiProStuntman");
			break;
		case "StuntMaster":
			retStr = Managers.Language.GetTextValue("Achievements.StuntMaster");
			break;
		case "RichMan":
			retStr = Managers.Language.GetTextValue("Achievements.RichMan");
			break;
		case "FatCat":
			retStr = Managers.Language.GetTextValue("Achievements.FatCat");
			break;
		case "Tycoon":
			retStr = Managers.Language.GetTextValue("Achievements.Tycoon");
			break;
		case "Persistent":
			retStr = Managers.Language.GetTextValue("Achievements.Persistent");
			break;
		case "Racer":
			retStr = Managers.Language.GetTextValue("Achievements.Racer");
			break;
		case "Lightning":
			retStr = Managers.Language.GetTextValue("Achievements.Lightning");
			break;
		case "Champion":
			retStr = Managers.Language.GetTextValue("Achievements.Champion");
			break;
		case "StarCollector":
			retStr = Managers.Language.GetTextValue("Achievements.StarCollector");
			break;
		case "DoubleFlip":
			retStr = Managers.Language.GetTextValue("Achievements.DoubleFlip");
			break;
		case "TripleFlip":
			retStr = Managers.Language.GetTextValue("Achievements.TripleFlip");
			break;
		case "QuadrupleFlip":
			retStr = Managers.Language.GetTextValue("Achievements.QuadrupleFlip");
			break;
		}
		return retStr;
	}
	
	//получение выполнения ачивки по имени
	private bool GetCompleteByName(string name)
	{
		// Unknown names fall through and report false, so a mistyped tile name looks like an
		// incomplete achievement.
		bool retBool = false;
		AchievementsManager achi = Managers.Achievements;
		
		switch(name)
		{
		case "CarCollector":
			retBool = achi.CarCollector.isComplete;
			break;
		case "RookieStuntman":
			retBool = achi.RookieStuntman.isComplete;
			break;
		case "SemiProStuntman":
			retBool = achi.SemiProStuntman.isComplete;
			break;
		case "StuntMaster":
			retBool = achi.StuntMaster.isComplete;
			break;
		case "RichMan":
			retBool = achi.RichMan.isComplete;
			break;
		case "FatCat":
			retBool = achi.FatCat.isComplete;
			break;
		case "Tycoon":
			retBool = achi.Tycoon.isComplete;
			break;
		case "Persistent":
			retBool = achi.Persistent.isComplete;
			break;
		case "Racer":
			retBool = achi.Racer.isComplete;
			break;
		case "Lightning":
			retBool = achi.Lightning.isComplete;
			break;
		case "Champion":
			retBool = achi.Champion.isComplete;
			break;
		case "StarCollector":
			retBool = achi.StarCollector.isComplete;
			break;
		case "DoubleFlip":
			retBool = achi.DoubleFlip.isComplete;
			break;
		case "TripleFlip":
			retBool = achi.TripleFlip.isComplete;
			break;
		case "QuadrupleFlip":
			retBool = achi.QuadrupleFlip.isComplete;
			break;
		}
		
		return retBool;
	}
	
	//получения состояния получения награды по имени
	private bool GetCollectedByName(string name)
	{
		bool retBool = false;
		AchievementsManager achi = Managers.Achievements;
		
		// Unlike the other lookups, this one leaves the name-to-achievement mapping to
		// AchievementsManager.GetCollectedByName.
		retBool = achi.GetCollectedByName(name);
		
		return retBool;
	}
	
	//Кнопка назад
	private void BackButton()
	{
		// Both times are truncated before subtracting: entering at 12.7 s and leaving at 40.2 s
		// reports 40 - 12 = 28 seconds.
		int timeInBack = (int)Time.time - timeInStart;
		Managers.GameOps.Achievements(timeInBack);
		Managers.Game.LoadLevel("Levels"); 
	}
}
