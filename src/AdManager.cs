/*
 * Decides when to show an ad from one of three networks keyed "vungle", "chartboost" and "admob",
 * reading all settings from Managers.GameOps.Config on every access. Show(int) maps a level number
 * to a network name through the "ad_on_level" config object, while Show(string) takes the name
 * directly. Both pass to a per-network Call method that counts requests in an instance counter and
 * calls the network's display method only every "each_x_restart" requests. ShowForce skips the
 * counting and calls the display method at once.
 */
using UnityEngine;

public class AdManager : MonoBehaviour {

	/// <summary>
	/// One request counter per network, counting Call requests since that network was last
	/// displayed; each is reset to 0 when it reaches its interval.
	/// </summary>
	private int _voungleCounter    = 0;
	private int _chartboostCounter = 0;
	private int _admobCounter      = 0;

	/// <summary>
	/// Read from config on each access, so a config change applies on the next request; a value of
	/// 0 turns the network off in its Call method.
	/// </summary>
	public int vungleInterval    { get { return (int)Managers.GameOps.Config.GetObject("vungle"   ).GetNumber("each_x_restart"); } }
	public int chartboostInterval{ get { return (int)Managers.GameOps.Config.GetObject("chartboost").GetNumber("each_x_restart"); } }
	public int admobInterval     { get { return (int)Managers.GameOps.Config.GetObject("admob"    ).GetNumber("each_x_restart"); } }

	public void Show(int levelNumber)
	{
		// On the web player no lookup or counting happens at all.
		if (Managers.isWebPlayer) return;

		// The level number becomes the config key, so level 7 looks up "7" in "ad_on_level".
		var adName = Managers.GameOps.Config.GetObject("ad_on_level").GetString(levelNumber.ToString());
		switch (adName) {
		
		case "vungle":    CallVungle();    break;
		case "chartboost":CallChartboost();break;
		case "admob":     CallAdmob();     break;

		// Any name other than the three known keys only logs.
		default: Debug.Log("Invalid Ad name or level number"); break;
		}
	}

	/// <summary>
	/// Same dispatch as Show(int), but without the web-player check or the level lookup.
	/// </summary>
	public void Show(string adName){
		switch (adName) {
		
		case "vungle":    CallVungle ();    break;
		case "chartboost":CallChartboost ();break;
		case "admob":     CallAdmob ();     break;
			
		default: Debug.Log ("Invalid Ad name"); break;
		}
	}

	/// <summary>
	/// Calls the display method directly, leaving the counters and intervals untouched.
	/// </summary>
	public void ShowForce(string adName){

		switch (adName) {
			
		case "vungle":    Vungle();    break;
		case "chartboost":ChartBoost();break;
		case "admob":     AdMob();     break;
			
		default: Debug.Log ("Invalid Ad name"); break;
		}

	}

	/// <summary>
	/// Ids and signatures are read fresh from config; in this class they only appear in log output.
	/// </summary>
	string vungle_android_id     { get { return Managers.GameOps.Config.GetObject("vungle"   ).GetString("android_id" ); } }
	string vungle_ios_id         { get { return Managers.GameOps.Config.GetObject("vungle"   ).GetString("ios_id"     ); } }
	
	string chartboost_android_id { get { return Managers.GameOps.Config.GetObject("chartboost").GetString("android_id"); } }
	string chartboost_android_sig{ get { return Managers.GameOps.Config.GetObject("chartboost").GetString("android_signature"); } }
	string chartboost_ios_id     { get { return Managers.GameOps.Config.GetObject("chartboost").GetString("ios_id");     } }
	string chartboost_ios_sig    { get { return Managers.GameOps.Config.GetObject("chartboost").GetString("ios_signature");} }
	
	string my_admob_unit_id_ios    { get { return Managers.GameOps.Config.GetObject("admob").GetString("my_unit_id_ios"    );}}
	string my_admob_unit_id_android{ get { return Managers.GameOps.Config.GetObject("admob").GetString("my_unit_id_android");}}

	/// <summary>
	/// Only logs the configured Vungle ids.
	/// </summary>
	public void InitVungle(){
		Debug.Log ("_____Vungle is inited!_____" +
		           "\nAndroid id: "+vungle_android_id+
		           "\niOS id: "+vungle_ios_id+
		           "\n_____________");
	}

	private void CallVungle(){

		// With interval 0 the counter is not advanced, so turning the network back on starts from
		// the previous count.
		if (vungleInterval == 0) {
			Debug.Log("Vungle wants to activate, but he's turned off!");
			return;
		}

		_voungleCounter ++;
		// With interval 3, the first two calls raise the counter to 1 and 2; the third reaches 3,
		// resets it to 0 and calls Vungle().
		if (_voungleCounter >= vungleInterval) {
			_voungleCounter = 0;
			Debug.Log ("_____Vungle is activate!_____"+
			           "\nAndroid id: "+vungle_android_id+
			           "\niOS id: "+vungle_ios_id+
			           "\n_____________");
			Vungle();
		}

	}

	private void Vungle(){

	}

	private void CallChartboost(){
		
		if (chartboostInterval == 0) {
			Debug.Log("Chartboost wants to activate, but he's turned off!");
			return;
		}
		
		// Same counting rule as CallVungle, using the chartboost interval.
		_chartboostCounter ++;
		if (_chartboostCounter >= chartboostInterval) {
			_chartboostCounter = 0;
			Debug.Log ("_____Chartboost is activate!_____"+
			           "\nAndroid id: "+chartboost_android_id+
			           "\nAndroid sig: "+chartboost_android_sig+
			           "\niOS id: "+chartboost_ios_id+
			           "\niOS sig: "+chartboost_ios_sig+
			           "\n_____________");
			ChartBoost();
		}
		
	}

	private void ChartBoost(){

	}

	private void CallAdmob(){

		if (admobInterval == 0) {
			Debug.Log("AdMob wants to activate, but he's turned off!");
			return;
		}
		
		// Same counting rule as CallVungle, using the admob interval.
		_admobCounter ++;
		if (_admobCounter >= admobInterval) {
			_admobCounter = 0;
			Debug.Log ("_____Admob is activate!_____"+
			           "\nAndroid unit id: "+my_admob_unit_id_android+
			           "\niOS unit id: "+my_admob_unit_id_ios+
			           "\n_____________");
			AdMob();
		}
		
	}

	private void AdMob(){

	}

	/// <summary>
	/// Only logs.
	/// </summary>
	public void HideAdmob(){

		Debug.Log ("Admob is hide!");
	}

	/// <summary>
	/// Only logs the configured unit ids.
	/// </summary>
	public void ShowAdmobBaner(){

		Debug.Log ("_____Admob Baner is activate!_____"+
		           "\nAndroid unit id: "+my_admob_unit_id_android+
		           "\niOS unit id: "+my_admob_unit_id_ios+
		           "\n_____________");
	}

}
