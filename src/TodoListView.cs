/*
 * Shows the pre-race mission list. Start copies the level's three missions and their saved
 * completion into local MissionData, writes their icons and localized descriptions, plays the
 * cross-out fill for missions already done, slides the main line in, and in pack 1 may spin some
 * stars after a delay. Each frame the root camera is hidden while the coins panel is open.
 * CloseAndPlay hides the list and starts the countdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TodoListView : MonoBehaviour 
{	
	public UILabel inPauseLevelName;
	public UILabel inPauseName;
	public UILabel toDoListLabel;
	public UILabel levelNameLabel;
	
	public GameObject RootCamera;
	public GameObject MainLine;
    public GameObject CrossOut1;
	public GameObject CrossOut2;
	public GameObject CrossOut3;
	
	public UISlicedSprite star1_content;
	public UILabel line1;
	

	public UISlicedSprite star2_content;
	public UILabel line2;



	public UISlicedSprite star3_content;
	public UILabel line3;


	/// <summary>
	/// Filled by Initialize and read by SetValues and PlayCrossOut, so Initialize must run before
	/// them in Start.
	/// </summary>
	MissionData mission1=new MissionData();
	MissionData mission2=new MissionData();
	MissionData mission3=new MissionData();
	
	void Localize()
	{ 
		toDoListLabel.text = Managers.Language.GetTextValue("TodoList.TodoList");
		string s = Managers.Language.GetTextValue("Levels.level") + " " + Managers.Race.Level.Number;
		levelNameLabel.text = s;
		inPauseLevelName.text=s;
		inPauseName.text = Managers.Language.GetTextValue("Pause.Pause");
		
	}
	
	public  TweenRotation tweenRot1;
	public TweenRotation tweenRot2;
	public TweenRotation tweenRot3;
	private GetCoinView _view;
	
	void Start () 
	{	
		Localize();
		Initialize();
		SetValues();
		PlayCrossOut();
		MainLine.GetComponent<TweenPositionOverride>().enabled=true;
		Managers.Audio.Play("buttonMove");
		CheckStarsRot();
	}
	
	void UpdateInput() 
	{
	}
	
	/// <summary>
	/// The root camera's active state is the inverse of the coin view panel's, checked every frame
	/// through the cached property.
	/// </summary>
	void UpdateForCoins() 
	{
		bool coinsPanelActive = false;
		coinsPanelActive = coinView.viewPanel.activeSelf;
		RootCamera.SetActive(!coinsPanelActive);
	}
	public GetCoinView coinView
	{
		get
		{
			if(_view==null)
				_view=(GetCoinView)FindObjectOfType(typeof(GetCoinView));
			return _view;
		}
	}
	
	
	public void Update () 
	{
		UpdateForCoins();
		UpdateInput();
	}
	
	/// <summary>
	/// Finds the countdown by scene search on each call, and hides the list and its camera before
	/// counting starts.
	/// </summary>
	public void CloseAndPlay()
	{
		CountingBeforStart countBefore = (CountingBeforStart)FindObjectOfType(typeof(CountingBeforStart));
		
		RootCamera.SetActive(false);
		gameObject.SetActive(false);
		countBefore.StartCounting();
	}
	
	/// <summary>
	/// Uses NGUI color markup: [D26E22] opens orange and [-] closes it. A flip mission with target
	/// 3 gives the Perform text, an orange 3, then the Flips text. Time targets are truncated to
	/// int before formatting, air time shows one decimal, double flips add a "2x" prefix, and first
	/// place ignores the target. Unknown names fall back to CompleteIn with the raw target.
	/// </summary>
	private string GetMissionDescription(MissionData mission)
	{
		
		string orange = "[D26E22]";
		string orangeVal = orange + mission.target + "[-]";
		string s = " ";
		


		switch(mission.name)
		{
			case "time":
				return Managers.Language.GetTextValue("TodoList.CompleteIn")+ s + orange + Utility.FormatedTimeString((int)mission.target) + "[-]" + s + Managers.Language.GetTextValue("TodoList.Min");
			case "stars":
				
				return Managers.Language.GetTextValue("TodoList.Collect") + s + orangeVal + s + Managers.Language.GetTextValue("TodoList.Stars");
			case "flip":
				
				return Managers.Language.GetTextValue("TodoList.Perform") + s + orangeVal + s + Managers.Language.GetTextValue("TodoList.Flips");
			case "frontFlip":
				
				return Managers.Language.GetTextValue("TodoList.Perform") + s + orangeVal + s + Managers.Language.GetTextValue("TodoList.FrontFlips");
			case "backFlip":
				
				return Managers.Language.GetTextValue("TodoList.Perform") + s + orangeVal + s + Managers.Language.GetTextValue("TodoList.BackFlips");
			case "doubleFlip":
				
				return Managers.Language.GetTextValue("TodoList.Perform") + s  + orangeVal + s + Managers.Language.GetTextValue("TodoList.DoubleFlips");
			case "doubleFrontFlip":
				
				return Managers.Language.GetTextValue("TodoList.Perform") + s + orangeVal + s + "2x" + Managers.Language.GetTextValue("TodoList.FrontFlips");
			case "doubleBackFlip":
				
				return Managers.Language.GetTextValue("TodoList.Perform") + s + orangeVal + s + "2x" + Managers.Language.GetTextValue("TodoList.BackFlips");
			case "airTime":
				
				return Managers.Language.GetTextValue("TodoList.StayAirborne") + s + orange + string.Format("{0:F1}",(mission.target)) + "[-]" + s + Managers.Language.GetTextValue("TodoList.Sec");
			case "leaderTime":
				
				return Managers.Language.GetTextValue("TodoList.LeadInRace") + s + orangeVal + s + Managers.Language.GetTextValue("TodoList.Sec");
			case "firstPlace":
				
				return Managers.Language.GetTextValue("TodoList.Finish") + s + orange + Managers.Language.GetTextValue("TodoList.1st") + "[-]" + s + Managers.Language.GetTextValue("TodoList.Place");
			default:
				return Managers.Language.GetTextValue("TodoList.CompleteIn") + s + orangeVal;
		}
	}
	/// <summary>
	/// name holds the mission type's enum name and serves as both the star sprite name and the
	/// switch key in GetMissionDescription.
	/// </summary>
	public class MissionData
	{
		public string name;
		public float target;
		public int rewards;
		public bool complete;
	}
	/// <summary>
	/// Only missions that are already complete get their cross-out fill tween enabled.
	/// </summary>
	void PlayCrossOut()
	{
		CrossOut1.GetComponent<TweenFillAmount>().enabled = mission1.complete;
		CrossOut2.GetComponent<TweenFillAmount>().enabled = mission2.complete;
		CrossOut3.GetComponent<TweenFillAmount>().enabled = mission3.complete;
	}
		
	
	void SetValues()
	{
		star1_content.spriteName = mission1.name;
		line1.text = GetMissionDescription(mission1);
		
		
		star2_content.spriteName = mission2.name;
		line2.text = GetMissionDescription(mission2);
		
		
		star3_content.spriteName = mission3.name;
		line3.text = GetMissionDescription(mission3);
	}
	
	/// <summary>
	/// Types and targets come from the race's level data, while completion comes from saved
	/// progress for the current level number; all three missions must be non-null here.
	/// </summary>
	void Initialize()
	{
		int i = Managers.Race.Level.Number;
		mission1.name=Managers.Race.Level.mission1.type.ToString();
		mission1.target=Managers.Race.Level.mission1.target;
		mission1.complete=Managers.Progress.Level(i).Mission1IsComplete;
		
		mission2.name=Managers.Race.Level.mission2.type.ToString();
		mission2.target=Managers.Race.Level.mission2.target;
		mission2.complete=Managers.Progress.Level(i).Mission2IsComplete;
 
	    mission3.name=Managers.Race.Level.mission3.type.ToString();
		mission3.target=Managers.Race.Level.mission3.target;
		mission3.complete=Managers.Progress.Level(i).Mission3IsComplete;
	}

	/// <summary>
	/// Runs only in pack 1, and for levels below 12 only while the next level is still locked. Each
	/// listed level maps to a vector whose x, y and z pick which of the three stars spin; level 2
	/// gives (0,1,1), spinning stars 2 and 3. Unlisted levels do nothing.
	/// </summary>
	private void CheckStarsRot()
	{
		if(Managers.Progress.ActivePack!=1) return;
		if(Managers.Race.Level.Number<12 && Managers.Progress.Level(Managers.Race.Level.Number+1).isOpened) return;
		Vector3 i=new Vector3(0,0,0);
		switch(Managers.Race.Level.Number)
		{
			case 1 : 
				i=new Vector3(1,1,1);
				break;
			case 2 : 
				i = new Vector3(0,1,1); 
				break;
			case 3 : 
				i = new Vector3(1,1,0); 
				break;
			case 4 : 
				i = new Vector3(0,0,1);
				break;
			case 8 : 
				i=new Vector3(0,0,1); 
				break;
			case 11 : 
				i=new Vector3(0,0,1); 
				break;
			case 12 : 
				i=new Vector3(0,0,1);
				break;
			default : return;
		}
		// Started by name, so the string has to match the coroutine's name exactly.
		StartCoroutine("TweenCoroutine",i);
		
	}
	
	/// <summary>
	/// Waits 1.7 s, enables the chosen star rotations for 1.4 s, then turns all three off.
	/// </summary>
	IEnumerator TweenCoroutine (Vector3 i) 
	{
		yield return new WaitForSeconds(1.7f);
		tweenRot1.enabled = (i.x==0)? false : true;
		tweenRot2.enabled=  (i.y==0)? false : true;
		tweenRot3.enabled=  (i.z==0)? false : true;
		
		
		yield return new WaitForSeconds(1.4f);
		tweenRot3.enabled=false;
		tweenRot2.enabled=false;
		tweenRot1.enabled=false;
	}


}
