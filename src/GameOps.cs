using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Boomlagoon.JSON;


/// <summary>
/// Singleton component behind the static API. Each public static method checks the init status and
/// forwards to a private instance method. Init loads saved data from PlayerPrefs and posts to the
/// config endpoint. Events go out as JSON batches through coroutines, and sends that fail are
/// buffered and written back to PlayerPrefs to be resent later.
/// </summary>
public class GameOps : MonoBehaviour {

	public delegate void fbCallback ();
	public delegate void fbCallbackWithObj (object result);
	public delegate void onConfigLoadEvent (JSONObject config);
	/// <summary>
	/// Receives the token string from a successful getToken response.
	/// </summary>
	public delegate void getTokenCallback (string token);
	/// <summary>
	/// Receives the game_state string that useToken fetched; it is not invoked when the response
	/// lacks that key.
	/// </summary>
	public delegate void useTokenCallback (string gameState);
	/// <summary>
	/// Invoked by sendEventsJson with the finished request, whether the request failed or
	/// succeeded.
	/// </summary>
	public delegate void reportEventCallback (WWW www);
	
	// Game Ops
	private static string apiURLPrefix { get { return Environment.GetEnvironmentVariable("GAMEOPS_URL") ?? "https://tools.telnotix.example/"; } }
	/// <summary>
	/// Sent with the config request and added to every event.
	/// </summary>
	private const string gameOpsVersion = "0.4.4";
	private const string apiEventsLocation = "v2/events/";
	private const string apiTokensLocation = "v1/game_data/";
	private const string apiConfigLocation = "v1/config/";
	private const string apiSetUserEmailLocation = "v1/user_email_set/";
	/// <summary>
	/// Limit, in characters, on the stored pending-events string. Once the stored string is longer
	/// than this, persistEvents discards newly buffered events instead of appending them.
	/// </summary>
	private const int MAX_SAVED_EVENTS_SIZE = 50000;
	/// <summary>
	/// Raised after each config request finishes. On success it carries the server config; on
	/// failure it carries the config chosen in init (the local one or the default).
	/// </summary>
	public static event onConfigLoadEvent onConfigLoad;
	/// <summary>
	/// Seconds between the updateGameTime calls that init schedules with InvokeRepeating.
	/// </summary>
	private const int gameTimeUpdateFreq = 5;

	
	private static GameOps _instance; 
	/// <summary>
	/// Starts as UNINITIALIZED. Init sets it to INITIALIZING, and loadGameConfig sets it to
	/// INITIALIZED on success or back to UNINITIALIZED on failure, which lets Init run again.
	/// </summary>
	private GameOpsStatus _status;
	private string _domain;
	private string _gameVersion;
	/// <summary>
	/// Comes from the saved data or from the config response; it stays null until the server
	/// assigns one on a first run.
	/// </summary>
	private string _userId;
	private string _sessionId;
	private string _experimentId;
	private string _alternativeId;
	private string _platform;
	/// <summary>
	/// Compared in levelEnded to decide whether to report game_completion. It is 0 until
	/// SetLastLevelNumber is called.
	/// </summary>
	private int _lastLevelNumber;
	/// <summary>
	/// Every level started this session, repeats included. Its count becomes levels_count and the
	/// divisor for won_percent.
	/// </summary>
	private List<int> _levelsNumbers;
	private int _levelsWon;
	/// <summary>
	/// Unix seconds taken in init; session duration and play time are both measured from it.
	/// </summary>
	private int _sessionStartTime;
	/// <summary>
	/// Unix seconds of the last levelStarted; 0 means no level is running.
	/// </summary>
	private int _levelStartTime;
	/// <summary>
	/// Play time saved before this session. updateGameTime adds the current session's seconds to
	/// it.
	/// </summary>
	private int _elapsedGameTimeAtInit;
	/// <summary>
	/// Set when no userId was saved at init; it adds first_session to every event of this run.
	/// </summary>
	private bool _firstSession = false;
	/// <summary>
	/// Taken from the config response; it gates the method_called events.
	/// </summary>
	private bool _isDebugMode = false;
	/// <summary>
	/// Holds the reportEvent calls made while INITIALIZING; they are replayed once the config
	/// loads.
	/// </summary>
	private List<Action> _deferredReportEvents;
	enum GameOpsStatus{UNINITIALIZED, INITIALIZING, INITIALIZED, QUITTING};
	
	private JSONObject _gameConfig;
	/// <summary>
	/// Persisted under the "GameOps" key. It holds userId, originalVersion, gameConfig and its
	/// version tag, experiment and alternative ids, installDate and userEmail.
	/// </summary>
	private JSONObject _gameOpsData;
	/// <summary>
	/// Persisted under "GameOps-GameState". Level progress and purchase counts go here, and it is
	/// attached to the game state sent with the config request.
	/// </summary>
	private JSONObject _gameStateGameOpsData;
	/// <summary>
	/// Events whose send failed. It is created on the first failure and flushed to PlayerPrefs by
	/// persistEvents.
	/// </summary>
	private JSONArray _eventsBuffer;
	private GameOps () {}

	
	/// <summary>
	/// Creates the GameObject and component on first access and keeps them across scene loads.
	/// Every static entry point goes through here, so even a call made before Init creates the
	/// object.
	/// </summary>
	private static GameOps Instance{
		get {
			if( _instance == null){
				GameObject go = new GameObject("GameOps");
				_instance = go.AddComponent<GameOps>();
				DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}

	public JSONObject GameConfig {
		get {return _gameConfig;}	
	}

	/// <summary>
	/// Initialize Game Ops.
	/// </summary>
	public static void Init (string domain, string gameVersion, JSONObject defaultConfig, JSONObject gameState) {
		// Only a call made while UNINITIALIZED starts init; calls during or after init are
		// ignored.
		if(Instance._status == GameOpsStatus.UNINITIALIZED)
			Instance.init(domain, gameVersion, defaultConfig, gameState);	
	}

	public static void Init (string domain, string gameVersion, string defaultConfig, string gameState) {
		if(Instance._status == GameOpsStatus.UNINITIALIZED)
			Instance.init(domain, gameVersion, defaultConfig, gameState);
	}
	
	/// <summary>
	/// Report event
	/// </summary>
	public static void ReportEvent (string eventType, params object[] list) {
		// Also passes while INITIALIZING, where reportEvent queues the call instead of sending it.
		if(Instance._status != GameOpsStatus.UNINITIALIZED)
			Instance.reportEvent(eventType, list);
	}
	
	/// <summary>
	/// Session End.
	/// </summary>
	public static void SessionEnd (params object[] list) {
		// Runs only after a successful config load. OnApplicationPause also comes through here.
		if(Instance._status == GameOpsStatus.INITIALIZED)
			Instance.sessionEnd(list);
	}

	/// <summary>
	/// Set last level number
	/// </summary>
	public static void SetLastLevelNumber (int lastLevelNumber) {
		// No status check, since this only stores a field.
		Instance.setLastLevelNumber(lastLevelNumber);
	}

	/// <summary>
	/// No status check, so the email is saved locally even before Init.
	/// </summary>
	public static void SetUserEmail (string email) {
		Instance.callSetUserEmail(email);
	}

	/// <summary>
	/// Get a game state token
	/// </summary>
	public static void GetToken (string gameStateJSON, getTokenCallback callback, int usesNum = 1, int expiryDays = 7) {
		// Token calls send the domain and user id, so they wait for a completed init.
		if(Instance._status == GameOpsStatus.INITIALIZED)
			Instance.callGetToken(gameStateJSON, callback, usesNum, expiryDays);
	}
	/// <summary>
	/// Get a game state token
	/// </summary>
	public static void GetToken (JSONObject gameStateJSON, getTokenCallback callback, int usesNum = 1, int expiryDays = 7) {
		if(Instance._status == GameOpsStatus.INITIALIZED)
			Instance.callGetToken(gameStateJSON.ToString(), callback, usesNum, expiryDays);
	}
	
	/// <summary>
	/// Use a game state token
	/// </summary>
	public static void UseToken (string token, useTokenCallback callback) {
		if(Instance._status == GameOpsStatus.INITIALIZED)
			Instance.callUseToken(token, callback);
	}

	/// <summary>
	/// Mark the start of a new level
	/// Param format: "param_name","param_value"
	/// </summary>
	public static void LevelStarted (int levelNumber, params object[] list) {
		if(Instance._status != GameOpsStatus.UNINITIALIZED)
			Instance.levelStarted(levelNumber, list);
	}

	/// <summary>
	/// Called when lvel ends
	/// Param format: "param_name","param_value"
	/// </summary>
	public static void LevelEnded (int levelNumber, bool won, params object[] list) {
		if(Instance._status != GameOpsStatus.UNINITIALIZED)
			Instance.levelEnded(levelNumber, won, list);
	}

	/// <summary>
	/// Called when IAP is made
	/// Param format: "param_name","param_value"
	/// </summary>
	public static void ItemPurchased (string itemName, double amount, double price, string currency, string receipt, string signature, params object[] list) {
		if(Instance._status != GameOpsStatus.UNINITIALIZED)
			Instance.itemPurchased(itemName, amount, price, currency, receipt, signature, list);
	}

	/// <summary>
	/// Loging to a FB App with predifined permissions 
	/// </summary>
	public static void FBLogin (string permissions = "") {
		if(Instance._status != GameOpsStatus.UNINITIALIZED)
			Instance.fbLogin(permissions);
	}
	
	/// <summary>
	/// Logout a FB-App
	/// </summary>
	public static void FBLogout () {
		if(Instance._status != GameOpsStatus.UNINITIALIZED)
			Instance.fblogout();
	}


	/// <summary>
	/// Shows an interstitial ad via Chartboost.CBBinding.showInterstitial, assumes that it is in another assembly
	/// </summary>
	public static void ShowInterstitial () {
		// The type is looked up by an assembly-qualified name at runtime, so there is no
		// compile-time dependency; when the type is absent, nothing happens.
		Type usingChartboost = Type.GetType("Chartboost.CBBinding, Assembly-CSharp-firstpass");
		if(usingChartboost != null){
			MethodInfo CBBindingShowInterstitial = usingChartboost.GetMethod("showInterstitial");
			// Invokes with a one-element string array, so the single argument passed is null.
			CBBindingShowInterstitial.Invoke(null, new string[1]);
			Instance.debugMethodCalled("chartboost_show_interstitial");
		}
	}
	
	/// <summary>
	/// Init Implementation
	/// </summary>
	private void init(string domain, string gameVersion, string defaultConfig, string gameState) {
		init(domain, gameVersion, JSONObject.Parse(defaultConfig), JSONObject.Parse(gameState));
	}
	private void init(string domain, string gameVersion, JSONObject defaultConfig, JSONObject gameState) {
		// Set first, so any reportEvent made from here until the config response is deferred.
		_status = GameOpsStatus.INITIALIZING;
		// A fresh list on every init, so calls queued before an earlier failed attempt are
		// dropped.
		_deferredReportEvents = new List<Action>();
		//init basic variables
		_domain = domain;
		_gameVersion = gameVersion;
		_sessionStartTime = getTimestamp();
		_levelsNumbers = new List<int>();
		_levelsWon = 0;
		_levelStartTime = 0;
		// The platform string selects the purchase market in itemPurchased and is sent in every
		// event envelope.
		switch(Application.platform){
			case RuntimePlatform.Android:
				_platform = "Android";
				break;
			case RuntimePlatform.IPhonePlayer:
				_platform = "iOS";
				break;
			case RuntimePlatform.WindowsWebPlayer:
			case RuntimePlatform.OSXWebPlayer:
				_platform = "web";
				break;
			default:
				_platform = "other";
				break;
		};

		//Load game ops data
		if(PlayerPrefs.HasKey("GameOps")){
			_gameOpsData = JSONObject.Parse(PlayerPrefs.GetString("GameOps"));
		}
		else{
			_gameOpsData = new JSONObject();
		}
		if(PlayerPrefs.HasKey("GameOps-GameState")){
			_gameStateGameOpsData = JSONObject.Parse(PlayerPrefs.GetString("GameOps-GameState"));
		}
		else{
			_gameStateGameOpsData = new JSONObject();
		}
		
		if(_gameOpsData["userId"] != null){
			_userId = _gameOpsData["userId"].Str;
		}
		// Recorded only once, by the first game version that ran init, and never overwritten
		// afterwards.
		if(_gameOpsData["originalVersion"]==null){
			_gameOpsData["originalVersion"] = _gameVersion;
		}
		// On a first run the key is created with 0, so prepareEventObject and getToken always find
		// a value.
		if(PlayerPrefs.HasKey("GameOps-ElapsedPlayTime")){
			_elapsedGameTimeAtInit = PlayerPrefs.GetInt("GameOps-ElapsedPlayTime");
		}
		else{
			PlayerPrefs.SetInt("GameOps-ElapsedPlayTime", 0);
			_elapsedGameTimeAtInit = 0;
		}
			
		//Start timer for saving game time
		InvokeRepeating("updateGameTime", 0f, gameTimeUpdateFreq);

		//check for game configuration
		if(_gameOpsData["gameConfig"] != null &&
		   (_gameOpsData["gameConfigForVersion"] == null || _gameOpsData["gameConfigForVersion"].Str == _gameVersion)){
			_gameConfig = _gameOpsData["gameConfig"].Obj;
			log("local game config found:" + _gameConfig.ToString());
		}
		else{
			if(_gameOpsData["gameConfig"] == null){
				log("No local game config found, using supplied default config");
			}
			else{
				log("Local game config found but for another game version, using supplied default config");
			}
			_gameOpsData.Add("gameConfig", defaultConfig);
			_gameConfig = defaultConfig;
		}
		// Ids kept from the last session are sent back with the config request.
		if(_gameOpsData.ContainsKey("experimentId")){
			_experimentId = _gameOpsData["experimentId"].Str;
		}
		if(_gameOpsData.ContainsKey("alternativeId")){
			_alternativeId = _gameOpsData["alternativeId"].Str;
		}

		//add GameOps specific info to state json
		_gameStateGameOpsData.Add("elapsed_game_time", (double)PlayerPrefs.GetInt("GameOps-ElapsedPlayTime"));
		if(_gameOpsData.ContainsKey("installDate")){
			_gameStateGameOpsData.Add("install_date", _gameOpsData["installDate"] );
		}
		// This modifies the caller's gameState object, nesting the GameOps data under
		// game_ops_data.
		gameState.Add("game_ops_data", _gameStateGameOpsData );
		
		// Init returns at once while the status is still INITIALIZING; the rest of setup happens
		// when the request completes.
		StartCoroutine(loadGameConfig(gameState.ToString()));		
	}

	/// <summary>
	/// Loads the game config.
	/// </summary>
	private IEnumerator loadGameConfig (string gameStateJSON) {
		WWWForm request = new WWWForm();
		request.AddField( "domain", _domain);
		request.AddField( "game_state", gameStateJSON);
		request.AddField("game_ops_version", gameOpsVersion);
		request.AddField("game_version", _gameVersion);
		request.AddField("platform_name", _platform);
		
		// No saved userId marks this as a first session; otherwise the id is sent so the server
		// recognises the user.
		if(_userId == null)
			_firstSession = true;
		else
			request.AddField("user_id", _userId);
		if(_gameOpsData.ContainsKey("userEmail")){
			request.AddField("user_email", _gameOpsData["userEmail"].Str);
		}
		if(_experimentId != null){
			request.AddField("experiment_id", _experimentId);
		}
		if(_alternativeId != null){
			request.AddField("alternative_id", _alternativeId);
		}			

		// build full API for config request
		string gameConfigURL = apiURLPrefix + apiConfigLocation;

		WWW w = new WWW(gameConfigURL, request);
		yield return w;
		// The body is parsed only when the transport succeeded; a null res leads to the failure
		// branch.
		JSONObject res = w.error == null ? JSONObject.Parse(w.text) : null;
		// A response without session_id counts as a failure, the same as a network error.
		if (res != null && res.ContainsKey("session_id")) {
			log(" Config successfuly loaded: " + w.text);
			// error_msg is only logged; the rest of the response is still applied.
			if(res.ContainsKey("error_msg")){
				error("Error caught:" + res["error_msg"].Str);
			}
			if(res.ContainsKey("user_id")){
				_gameOpsData.Add("userId", res["user_id"].Str );
				_userId = _gameOpsData["userId"].Str;
			}
			if(res.ContainsKey("is_debug_mode")){
				_isDebugMode = res["is_debug_mode"].Boolean;
			}
			if(res.ContainsKey("experiment_id")){
				// The numeric id is stored as a string. When the key is absent, the id is cleared
				// both in memory and in saved data, so the next request does not send a stale id.
				_experimentId = res["experiment_id"].Number.ToString();
				_gameOpsData.Add("experimentId", _experimentId);
			}
			else {
				_experimentId = null;
				_gameOpsData.Remove("experimentId");
			}
			if(res.ContainsKey("alternative_id")){
				_alternativeId = res["alternative_id"].Number.ToString();
				_gameOpsData.Add("alternativeId", _alternativeId);
			}
			else {
				_alternativeId = null;
				_gameOpsData.Remove("alternativeId");
			}
			if(res.ContainsKey("install_date")){
				_gameOpsData.Add("installDate", res["install_date"].Str );
			}
			_sessionId = res["session_id"].Str;
			_gameConfig = res["config"].Obj;
			_gameOpsData.Add("gameConfig", res["config"].Obj );
			// Tagging the config with the current version lets the next init on this version use
			// it without the server.
			_gameOpsData.Add("gameConfigForVersion", _gameVersion );
			persistData();

			// Set before the sends below, so reportEvent sends them instead of queueing them.
			_status = GameOpsStatus.INITIALIZED;

			//check if session end event was saved to file after previous session ended
			if(PlayerPrefs.HasKey("GameOps-SessionEndEvent")){
				// The stored session end event is a single JSON object; wrapping it in brackets
				// makes a one-element array for reportEvents.
				JSONArray events = JSONArray.Parse("[" + PlayerPrefs.GetString("GameOps-SessionEndEvent") + "]");
				reportEvents(events);
				PlayerPrefs.DeleteKey("GameOps-SessionEndEvent");
			}
			
			//handle pendning events
			resendPendingEvents();

			if(_firstSession){
				// first_run is reported before session_start, and only when init found no saved
				// userId.
				reportEvent("first_run");
			}
			reportEvent("session_start");

			//look up chartboost
			Type usingChartboost = Type.GetType("Chartboost.CBBinding, Assembly-CSharp-firstpass");
			if(usingChartboost != null){
				MethodInfo CBBindingInit = usingChartboost.GetMethod("init");
				CBBindingInit.Invoke(null, null);
				debugMethodCalled("chartboost_init");
			}
		}
		else {
			// Back to UNINITIALIZED so Init can be retried; the deferred calls are not run.
			_status = GameOpsStatus.UNINITIALIZED;
			error("Error loading config: " + (w.error ?? w.text));			
		}

		
		// Raised on both success and failure, so listeners always get some config.
		if(onConfigLoad != null)
			onConfigLoad(_gameConfig);
		log("GameOps init done");
		
		//execute deferred report event calls
		if(_status == GameOpsStatus.INITIALIZED) {
			log("Executing " + _deferredReportEvents.Count + " deferred event report calls");
			
			foreach(Action deferredCall in _deferredReportEvents){
				deferredCall();
			}
			
			_deferredReportEvents.Clear();
		}

		//init facebook sdk
		Type usingFB = Type.GetType("FB");
		if(usingFB != null){
			MethodInfo FBInit = usingFB.GetMethod("Init", new Type[]{ Type.GetType("Facebook.InitDelegate, IFacebook"), Type.GetType("Facebook.HideUnityDelegate, IFacebook"), typeof(string) });
			
			Type InitCb = Type.GetType("Facebook.InitDelegate, IFacebook");
			MethodInfo fbCb = typeof(GameOps).GetMethod("onFBInitComplete",  BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			// Binds the private onFBInitComplete on this instance as the SDK's init delegate.
			Delegate cb = Delegate.CreateDelegate(InitCb, this, fbCb);
			if(FBInit != null){
				// The hide delegate and the string argument are passed as null.
				FBInit.Invoke(null, new object[]{ cb, null, null});
				debugMethodCalled("facebook_init");
			}
			else {
				error("Can't find FB.Init");
			}
		}

		
	}

	/// <summary>
	/// Gets a token from the game state supplied and saves it as first param for the callback function
	/// </summary>
	
	private void callGetToken (string gameStateJSON, getTokenCallback callback, int usesNum, int expiryDays) {
		StartCoroutine(getToken(gameStateJSON, callback, usesNum, expiryDays));
	}
	
	private IEnumerator getToken (string gameStateJSON, getTokenCallback callback, int usesNum, int expiryDays) {
		WWWForm request = new WWWForm();
		request.AddField( "domain", _domain);
		request.AddField( "game_state", gameStateJSON);
		request.AddField( "user_id", _userId);
		request.AddField( "expiry_days", expiryDays);
		request.AddField( "uses_num", usesNum);
		// Play time is sent with the token so that useToken can restore it on another device.
		request.AddField("elapsed_game_time", PlayerPrefs.GetInt("GameOps-ElapsedPlayTime"));
		WWW w = new WWW(apiURLPrefix + apiTokensLocation , request);
		yield return w;
		if (w.error == null) {
			log(" got token successfuly: " + w.text);
			JSONObject res = JSONObject.Parse(w.text);
			if(res.ContainsKey("error_msg")){
				error("Error caught:" + res["error_msg"].Str);	
				res.Remove("error_msg");
			}
			// When the response has no token, the callback is never invoked.
			if(!res.ContainsKey("token"))
				yield break;
			string source_url = string.Empty;
			// The page URL is available only in the web player; elsewhere the event carries an
			// empty url.
			if(Application.isWebPlayer)
				source_url = Application.absoluteURL;
			// The token_generated event is sent before the caller's callback runs.
			reportEvent("token_generated", "url", source_url  );
			callback(res["token"].Str);
			
		}
		else {
			error("Error getToken: " + w.error);			
		}		
	}
	
	private void callUseToken (string token, useTokenCallback callback) {
		StartCoroutine(useToken(token, callback));
	}
	
	private IEnumerator useToken (string token, useTokenCallback callback ) {
		log("Fetching game state for token: " + token);
		// The token is appended as a path segment, and the domain goes in the query string.
		WWW w = new WWW(apiURLPrefix + apiTokensLocation  + token + "?domain=" + _domain );
		yield return w;
		if (w.error == null) {
			log("Fetched game state: " +  w.text);
			JSONObject res = JSONObject.Parse(w.text);
			if( res.ContainsKey("elapsed_game_time") ){
				// Replaces the base play time with the token's value, so play time continues from
				// it. For example, a token holding 1000 with 60 seconds into this session makes
				// updateGameTime store 1060.
				_elapsedGameTimeAtInit = (int)res["elapsed_game_time"].Number;
			}
			updateGameTime();
			persistData();			
            reportEvent("token_used", "previous_uuid", res["user_id"].Str);
			if(res.ContainsKey("game_state")){
				// The callback runs only when the response carries game_state.
				callback(res["game_state"].Str);
			}
			else {
				error("Token Dosen't Exists");
			}
		}
		else {
			error("Error useToken: " + w.error);			
		}		
	}

	
	/// <summary>
	/// Called when iap is made
	/// </summary>
	private void itemPurchased(string itemName, double amount, double price, string currency, string receipt, string signature, params object[] list){
		JSONObject progress;
		// A running purchase count kept in the game state. For example, items_count 2 plus amount
		// 1.5 gives 3.5.
		if(_gameStateGameOpsData.ContainsKey("purchases")){
			progress = _gameStateGameOpsData["purchases"].Obj;
		}
		else {
			progress = new JSONObject();
		}
		if(!progress.ContainsKey("items_count")){
			progress["items_count"] = 0d;
		}
		progress["items_count"] = progress["items_count"].Number + amount;
		_gameStateGameOpsData.Add("purchases", progress);
		PlayerPrefs.SetString("GameOps-GameState", _gameStateGameOpsData.ToString());
		
		// Flat key/value pairs, in the format that prepareEventObject expects.
		object[] reportEventObj = new object[] { "item_name", itemName, "amount", amount, "price", price, "currency", currency };
		
		JSONObject auth_data = new JSONObject();
		auth_data.Add("receipt", new JSONValue(receipt));
		// Android adds a market and a signature, iOS adds only a market, and other platforms send
		// no auth_data.
		if(_platform == "Android") {
			auth_data.Add("market", new JSONValue("gplay"));
			auth_data.Add("signature", new JSONValue(signature));
			object[] market = new object[] { "auth_data", auth_data };
			reportEventObj = reportEventObj.Concat(market).ToArray();
		}
		else if (_platform == "iOS") {
			auth_data.Add("market", new JSONValue("appstore"));
			object[] market = new object[] { "auth_data", auth_data };
			reportEventObj = reportEventObj.Concat(market).ToArray();
		}
		// The caller's pairs are placed before the built-in ones.
		if(list != null)
			reportEventObj = list.Concat(reportEventObj).ToArray();
		
		
		reportEvent("IAP", reportEventObj);
	}

	/// <summary>
	/// Called when level starts
	/// </summary>
	private void levelStarted(int levelNumber, params object[] list){
		_levelStartTime = getTimestamp();
		// Repeats are kept, so levels_count in sessionEnd counts every start.
		_levelsNumbers.Add(levelNumber);
		
		JSONObject progress;
		if(_gameStateGameOpsData.ContainsKey("progress")){
			progress = _gameStateGameOpsData["progress"].Obj;
		}
		else {
			progress = new JSONObject();
		}
		// top_level only ever rises. For example, with top_level 5, starting level 3 leaves 5 and
		// starting level 7 sets 7.
		if(!progress.ContainsKey("top_level") || progress["top_level"].Number < levelNumber){
			progress.Add("top_level", (double)levelNumber);
		}
		_gameStateGameOpsData.Add("progress", progress);
		PlayerPrefs.SetString("GameOps-GameState", _gameStateGameOpsData.ToString());
		
		object[] reportEventObj = new object[] { "level", levelNumber };
		if(list != null)
			reportEventObj = list.Concat(reportEventObj).ToArray();
		
		reportEvent("level_started", reportEventObj);
	}

	/// <summary>
	/// Called when level ends
	/// </summary>
	private void levelEnded(int levelNumber, bool won, params object[] list){
		// Stays -1 when there is no running levelStarted, including a second levelEnded for the
		// same start.
		int levelDuration = -1;
		if(_levelStartTime != 0){
			levelDuration = getTimestamp() - _levelStartTime;
			// Reset, so the next levelEnded without a new start reports -1.
			_levelStartTime = 0;
		}
		if(won){
			_levelsWon++;
		}
		// won is sent as the string "true" or "false".
		object[] reportEventObj = new object[] { "level", levelNumber, "level_duration", levelDuration, "won", won.ToString().ToLower() };
		if(list != null)
			reportEventObj = list.Concat(reportEventObj).ToArray();
		
		reportEvent("level_ended", reportEventObj);
		// With _lastLevelNumber left at its default, only winning level 0 triggers
		// game_completion.
		if(won && levelNumber == _lastLevelNumber){
			reportEvent("game_completion");
		}
	}

	/// <summary>
	/// Called when session ends
	/// </summary>
	private void sessionEnd(params object[] list){
		// Measured from init, not from the last pause, so each pause reports the whole session so
		// far.
		int elapsedSeconds = getTimestamp() - _sessionStartTime;
		int levelsCount = _levelsNumbers.Count;
		double wonPercent = 0;
		if(levelsCount > 0){
			// For example, 3 levels won out of 4 started gives 75.
			wonPercent = ((double)_levelsWon/(double)levelsCount)*100;
		}
		string levelsNumbers = String.Empty;
		// Distinct keeps first-seen order: starts 1, 2, 2, 3 give "1,2,3", while levels_count
		// stays 4.
		foreach(int levelNumber in _levelsNumbers.Distinct().ToArray()){
			levelsNumbers += levelNumber + ",";
		}
		if(levelsNumbers.Length > 0)
			levelsNumbers = levelsNumbers.Substring(0, levelsNumbers.Length - 1);

		//update game time for session end
		updateGameTime();
		object[] reportEventObj = new object[] {  "session_duration", elapsedSeconds, "levels_count", levelsCount, "levels_numbers", levelsNumbers, "won_percent", wonPercent, "levels_won", _levelsWon};
		if(list != null)
			reportEventObj = list.Concat(reportEventObj).ToArray();

		// The event is built now but only stored; it is sent after the next successful config
		// load. Each call replaces any event stored earlier.
		JSONObject sessionEndEvent = prepareEventObject("session_end", reportEventObj);

		log("writing session end event to local storage");
		PlayerPrefs.SetString("GameOps-SessionEndEvent", sessionEndEvent.ToString());
	}

	private void debugMethodCalled (string method) {
		if(_isDebugMode){
			reportEvent("method_called", "method", method);
		}
	}
	
	/// <summary>
	/// Prepare a json object representing an event
	/// </summary>
	private JSONObject prepareEventObject (string eventType, params object[] list) {
		JSONObject eventJsonObj = new JSONObject ();
		
		//add common event parameters
		eventJsonObj.Add ("event_type", eventType);
		// Local time with an hour offset followed by a literal "00", such as "+0200" on a UTC+2
		// clock.
		eventJsonObj.Add("date", DateTime.Now.ToString("yyyy-MM-dd H:mm:ss zz00"));
		eventJsonObj.Add("elapsed_play_time", (double)PlayerPrefs.GetInt("GameOps-ElapsedPlayTime") );
		eventJsonObj.Add("session_id", _sessionId);
		eventJsonObj.Add("game_ops_version", gameOpsVersion);
		eventJsonObj.Add("game_version", _gameVersion);
		if(_firstSession) {
			eventJsonObj.Add("first_session", true);
		}
		if(_experimentId != null){
			eventJsonObj.Add("experiment_id", _experimentId);
		}
		if(_alternativeId != null){
			eventJsonObj.Add("alternative_id", _alternativeId);
		}
		// The list is read as key/value pairs. Ints become doubles, and values that are not
		// string, int, double or JSONObject (bool or float, for example) are skipped.
		for(int i=0; i<list.Length; i+=2){
			if(list[i + 1].GetType() == typeof(string))//param value is string
				eventJsonObj.Add((string)list[i], list[i+1].ToString());
			else if(list[i + 1].GetType() == typeof(int))//param value is int
				eventJsonObj.Add((string)list[i], (double)(int)list[i+1]);
			else if(list[i + 1].GetType() == typeof(double)){//param value is double
				eventJsonObj.Add((string)list[i], (double)list[i+1]);
			}
			else if(list[i + 1].GetType() == typeof(JSONObject)){//param value is JSONObject
				eventJsonObj.Add((string)list[i], (JSONObject)list[i+1]);
			}
		}
		return eventJsonObj;
	}

	/// <summary>
	/// Report Game Event
	/// </summary>
	private void reportEvent (string eventType, params object[] list) {
		
		//if GameOps hasn't initialized yet, defer this call for later
		if(_status == GameOps.GameOpsStatus.INITIALIZING){
			log("GameOps is in the process of initialized, deferring event report of type " + eventType + " call for later");
			// The lambda captures eventType and list, so the replay reports the same data, but
			// with the date and play time of when it is sent.
			_deferredReportEvents.Add(() => {reportEvent(eventType, list);});
			return;
		}
		
		JSONObject eventJsonObj = prepareEventObject(eventType, list);
		
		// A single event is wrapped in an array so it has the same shape as a resent batch.
		JSONArray events = new JSONArray();
		events.Add(eventJsonObj);
		
		reportEvents(events);
	}

	
	/// <summary>
	/// Report Game Events
	/// </summary>
	private void reportEvents(JSONArray events, reportEventCallback callback = null){
		JSONObject eventsObj = new JSONObject();
		// Envelope fields are added here at send time, which is why buffered events keep only the
		// inner event objects.
		eventsObj.Add("uuid", _userId);
		eventsObj.Add("domain", _domain);
		eventsObj.Add("platform", _platform);
		eventsObj.Add("install_date", _gameOpsData["installDate"] );
		eventsObj.Add("original_version", _gameOpsData["originalVersion"] );
		eventsObj.Add("events", events);

		StartCoroutine(sendEventsJson(eventsObj, callback));
	}


	
	/// <summary>
	/// Send Events data JSON String to the backend
	/// </summary>
	private IEnumerator sendEventsJson (JSONObject events, reportEventCallback callback) {
		WWWForm request = new WWWForm();
		// The whole envelope is sent as one "data" form field.
		request.AddField( "data" ,  events.ToString());
		string url = apiURLPrefix + apiEventsLocation;
		WWW w = new WWW( url , request);
		yield return w;
		if (w.error != null) {
			error("Error reporting events:" + w.error);
			// When the error text contains a 500 status, the events are dropped; any other failure
			// buffers them.
			if(w.error.IndexOf("500 Internal Server Error") == -1){//pending events are only persisted in case of non inner server errors
				// The first failure creates the buffer and starts persistEvents every 3 seconds;
				// the repeat keeps running for the life of the component.
				if(_eventsBuffer == null){
					_eventsBuffer = new JSONArray();
					InvokeRepeating("persistEvents", 3f, 3f);
				}
				foreach(JSONValue eventObj in events.GetArray("events")){
					_eventsBuffer.Add(eventObj.Obj);
				}

				log("Added " + events.GetArray("events").Length + " events to the events buffer");
			}
		}
		else{
			// After a success, stored pending events are resent. That send's own success calls
			// this again, which returns once the key has been deleted.
			resendPendingEvents();
		}
		// The callback runs after both success and failure.
		if(callback != null)
			callback(w);
	}

	/// <summary>
	/// Save Pending Events to file
	/// </summary>
	private void persistEvents () {
		if(_eventsBuffer == null || _eventsBuffer.Length == 0){
			log("persistEvents: No buffered events, returning..");
			return;
		}
		

		JSONArray pendingEvents;
		if(PlayerPrefs.HasKey("GameOps-Events")){
			log("persistEvents: Loading pending events from file");
			string pendingEventsStr = PlayerPrefs.GetString("GameOps-Events");
			log(pendingEventsStr);
			// Once the stored string is over the cap, the buffer is discarded and the stored
			// events are left unchanged.
			if(pendingEventsStr.Length > MAX_SAVED_EVENTS_SIZE){
				log("Pending events reached max sized limit, ignoring buffered events");
				_eventsBuffer.Clear();
				return;
			}
			pendingEvents = JSONArray.Parse ( pendingEventsStr );
		}
		else{
			log("persistEvents: No pending events found on file");
			pendingEvents = new JSONArray();
		}
		
		int flushedCount = 0;
		foreach(JSONValue eventObj in _eventsBuffer){
			pendingEvents.Add(eventObj);
			flushedCount++;
		}
		
		log("Flushed " + flushedCount + " events to disk");
		log(pendingEvents.Length + " events pending in total");
		
		// Stored events plus buffered events are written back as one array, and the buffer is
		// emptied.
		PlayerPrefs.SetString("GameOps-Events", pendingEvents.ToString());
		_eventsBuffer.Clear();
	}

	/// <summary>
	/// Resend Pending Events from local storage and clear them on success
	/// </summary>
	private void resendPendingEvents () {
		if(!PlayerPrefs.HasKey("GameOps-Events")){
			log("persistEvents: No pending events, returning..");
			return;
		}
		

		JSONArray pendingEvents = JSONArray.Parse ( PlayerPrefs.GetString("GameOps-Events") );
		reportEvents(pendingEvents);
		// The key is deleted as soon as the send starts, not after it succeeds; a failed send
		// brings the events back through _eventsBuffer unless the error was a 500.
		PlayerPrefs.DeleteKey("GameOps-Events");
	}

	/// <summary>
	/// Gets integer unix timestamp
	/// </summary>
	private int getTimestamp () {
		TimeSpan timeSpan = DateTime.UtcNow - new System.DateTime(1970, 1, 1);
		// Whole seconds since the Unix epoch, truncated.
		int unixTimestamp = (int)timeSpan.TotalSeconds;
		return unixTimestamp;
	}
		
	/// <summary>
	/// updates game time in prefs
	/// </summary>
	private void updateGameTime () {
		int elapsedSeconds = getTimestamp() - _sessionStartTime;
		// Writes a total rather than adding to one, so repeated calls do not double count. For
		// example, 1000 saved seconds with 45 seconds into the session stores 1045.
		PlayerPrefs.SetInt("GameOps-ElapsedPlayTime", _elapsedGameTimeAtInit + elapsedSeconds);
	}

	/// <summary>
	/// Set the last level number
	/// </summary>
	private void setLastLevelNumber(int lastLevelNumber){
		_lastLevelNumber = lastLevelNumber;
	}
	
	/// <summary>
	/// Call game ops backend to change user email
	/// </summary>
	private void callSetUserEmail (string email) {
		StartCoroutine(setUserEmail(email));
	}
	
	private IEnumerator setUserEmail (string email) {
		JSONObject gameOpsData;
		// Reads and updates the stored copy directly, so the email is saved even before init has
		// loaded _gameOpsData.
		if(PlayerPrefs.HasKey("GameOps")){
			gameOpsData = JSONObject.Parse(PlayerPrefs.GetString("GameOps"));
		}
		else{
			gameOpsData = new JSONObject();
		}
		gameOpsData.Add("userEmail", email);
		PlayerPrefs.SetString("GameOps", gameOpsData.ToString());
		// Mirrored in memory so that a later persistData, which writes _gameOpsData, keeps the
		// email.
		if(_gameOpsData != null)
			_gameOpsData.Add("userEmail", email);

		
		WWWForm request = new WWWForm();
		request.AddField( "domain", _domain);
		request.AddField( "user_id", _userId);
		request.AddField( "email", email);
		string url = apiURLPrefix + apiSetUserEmailLocation;
		WWW w = new WWW( url, request);
		yield return w;
		if (w.error == null) {
			JSONObject res = JSONObject.Parse(w.text );
			if(res.ContainsKey("error_msg")){
				error("Error caught: " + res["error_msg"].Str);
			}
		}
		else {
			error("Error user_set_email: " + w.error);		
		}
	}
	
	/// <summary>
	/// Save GameOps data to file
	/// </summary>
	private void persistData () {
		// Serializes the whole in-memory data set over the "GameOps" key.
		PlayerPrefs.SetString("GameOps", _gameOpsData.ToString());
	}
	
	
	/// <summary>
	/// Called when FB has initialized
	/// </summary>
	private void onFBInitComplete () {
		log("FB Init onFBInitComplete");
		Type FBTC = Type.GetType("FB");
		MethodInfo FBpublishInstall = FBTC.GetMethod("PublishInstall");
		// PublishInstall is invoked with a single null argument.
		FBpublishInstall.Invoke(null, new object[1]);
		debugMethodCalled("facebook_publish_install");
	}
	
	/// <summary>
	/// FB Login
	/// </summary>
	private void fbLogin(string permissions = "") {
		Type FBTC = Type.GetType("FB");
		if(FBTC != null){
			Type fbDel = Type.GetType("Facebook.FacebookDelegate, IFacebook");
			MethodInfo cbMethod = typeof(GameOps).GetMethod("fbAuthCallback",  BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			// Binds the private fbAuthCallback on this instance as the login result delegate.
			Delegate fbCb = Delegate.CreateDelegate(fbDel, this, cbMethod);
			MethodInfo FBLogin = FBTC.GetMethod("Login");
			FBLogin.Invoke(null, new object[]{ permissions, fbCb});
			debugMethodCalled("facebook_login");
		}
	}
	
	/// <summary>
	/// FB LogOut
	/// </summary>
	private void fblogout() {
		Type FBTC = Type.GetType("FB");
		if(FBTC != null){
			MethodInfo FBLogout = FBTC.GetMethod("Logout");
			FBLogout.Invoke(null, new object[]{});
		}
	}		
	
	/// <summary>
	/// Callback method for FB login
	/// </summary>
	private void fbAuthCallback (object result) {
		Type FBResults = Type.GetType("FBResult, IFacebook");
		Type FBTC = Type.GetType("FB");
		if(FBResults != null){
			PropertyInfo FBErrorPropInfo = FBResults.GetProperty("Error");
			PropertyInfo FBTextPropInfo = FBResults.GetProperty("Text");
			PropertyInfo FBIsLoggedInPropInfo = FBTC.GetProperty("IsLoggedIn");
			log("FBResult: " + (string)FBTextPropInfo.GetValue(result, null));
			// A non-null Error is logged; otherwise the SDK's IsLoggedIn decides between cancelled
			// and logged in.
			if(FBErrorPropInfo.GetValue(result,null) != null) {
				error("Error Response from FB:\n" );
			}  else if(! (bool)FBIsLoggedInPropInfo.GetValue(null, null) ) {
				log("Login FB cancelled by Player");
			} else if((bool)FBIsLoggedInPropInfo.GetValue(null, null) ) {
				log("Logged in FB successfully: " + (string)FBTextPropInfo.GetValue(result, null));
			};
		}
	}

	/// <summary>
	/// Logs the specified message to console as a regular log
	/// </summary>
	private void log (string msg) {
		// Logging happens only in debug builds; release builds print nothing.
		if(Debug.isDebugBuild)
			Debug.Log("[GameOps]: " + msg);
	}

	/// <summary>
	/// Logs the specified message to console as an error
	/// </summary>
	private void error (string msg) {
		if(Debug.isDebugBuild)
			Debug.LogError("[GameOps]: " + msg);
	}

	/// <summary>
	/// hook for when the application is suspended for swtiching between app
	/// </summary>
	private void OnApplicationPause (bool paused) {
		// Only pausing stores a session end event; resuming does nothing. The stored event is sent
		// after the next successful config load.
		if(paused){
			SessionEnd();
		}
	}

}
