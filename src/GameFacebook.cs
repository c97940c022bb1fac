/*
 * Handles Facebook login, publish permissions, profile lookup and score or level sharing through
 * the Prime31 plugin, with one static instance set in Awake. Actions that need a session or
 * publish permission store their arguments in the temp fields and nextAction, start a login, and
 * are replayed by OnNextAction when the session-opened event reaches LoginSuccess.
 * currentPermissions caches the permission list between checks and is cleared on logout and
 * whenever publish permissions are requested. Each share-dialog success and each wall-post
 * completion raises the ads counter multiplier, so sharing makes automatic interstitials rarer.
 */
using UnityEngine;
using System.Collections.Generic;

using Prime31;

public class GameFacebook : MonoBehaviour
{
	const string FB_APP_ID = "YOUR_FACEBOOK_APP_ID";

	const string GAME_URL = "http://www.calririo.com/photobrain/";
	const string ICON_URL = "http://www.calririo.com/photobrain/logo.png";
	const string IMAGE_URL = "http://www.calririo.com/photobrain/brains/images/";

	//Post Score
	const string POST_URL = "http://www.calririo.com/photobrain/";
	const string POST_DESC = "Play Photo Brain in iOS and Android for the fun memory challenges.";
	const string POST_CAPTION = "www.calririo.com/photobrain";
	const string POST_ICON_URL = "http://www.calririo.com/photobrain/";

	public static GameFacebook instance;

	public bool debugMode = false;

	/// <summary>
	/// Reads the plugin's session state on every access.
	/// </summary>
	public bool loggedIn {
		get {
			return FacebookCombo.isSessionValid();
		}
	}

	/// <summary>
	/// Deferred action to run after the next successful login; None means nothing is pending.
	/// </summary>
	NextAction nextAction = NextAction.None;
	enum NextAction
	{
		None,
		PostScore,
		PostToWall,
		RequestPermission
	};

	/// <summary>
	/// Arguments saved for the deferred action; PostScore uses only the integer.
	/// </summary>
	int tmpActionInteger = 0;
	string tmpActionString;

	/// <summary>
	/// Null means the next permission check reads the session list afresh.
	/// </summary>
	List<object> currentPermissions = null;

	void Awake() {
		instance = this;	
		Facebook.instance.debugRequests = false;
	}



	// Use this for initialization
	void OnEnable()
	{
		FacebookManager.sessionOpenedEvent += LoginSuccess;
		FacebookManager.shareDialogSucceededEvent += OnShareDialogSuccess;
	}

	void Start ()
	{
		FacebookCombo.init();
	}

	void OnDisable()
	{
		// Unsubscribing keeps a disabled object from receiving session and share events.
		FacebookManager.sessionOpenedEvent -= LoginSuccess;
		FacebookManager.shareDialogSucceededEvent -= OnShareDialogSuccess;
	}

	#region General
	void OnNextAction()
	{
		if (debugMode) {
			Debug.Log( "GameFacebook:OnNextAction - nextAction: " + nextAction );
		}

		// Replays the saved action with its stored arguments, then clears it so it runs once.
		if (nextAction == NextAction.PostScore) {
			SaveScore(tmpActionInteger);
		}
		else if (nextAction == NextAction.PostToWall) {
			PostScoreToWall(tmpActionInteger, tmpActionString);
		}
		else if(nextAction == NextAction.RequestPermission) {
			RequestPublishPermissions();
		}

		nextAction = NextAction.None;
	}

	public void Login() //Read Permissions
	{
		if (debugMode) {
			Debug.Log( "GameFacebook:Login()" );
		}

		// Asks for read permissions only; publishing needs a separate request.
		string[] permissions = new string[] { "email", "user_friends" };
		FacebookCombo.loginWithReadPermissions(permissions);
	}

	void LoginSuccess()
	{
		if (debugMode) {
			Debug.Log( "GameFacebook:LoginSuccess()" );
		}

		bool hasPermission = CheckPublishPermissions();

		// Without publish permission, CheckPublishPermissions has already asked for it, and
		// nextAction stays pending for a later login.
		if (hasPermission) {
			GetInfo();

			if (nextAction != NextAction.None) {
				OnNextAction();
			}
		}
	}

	public void Logout()
	{
		if (debugMode) {
			Debug.Log( "GameFacebook:Logout" );
		}

		FacebookCombo.logout();
		currentPermissions = null;
		// Clears the stored FacebookID preference to an empty string.
		PlayerPrefs.SetString("FacebookID", string.Empty);
	}
	#endregion

	#region Publish Permissions
	public bool CheckPublishPermissions( bool requestIfNeeded = true)
	{
		if (debugMode) {
			Debug.Log( "GameFacebook:CheckPermissions(" + requestIfNeeded + ")" );
		}

		// Check if there's a session
		if (!loggedIn) {
			// With no session it returns false without requesting anything, even when
			// requestIfNeeded is true.
			return false;
		}

		bool hasPublishPermission = false;
		List<object> permissions = FacebookCombo.getSessionPermissions();

		if (debugMode) {
			Utils.logObject(permissions);
		}

		if (currentPermissions != null)
		{
			if (debugMode) {
				Debug.Log( "GameFacebook:CheckPermissions - use stored permissions!");
			}

			// A cached list overrides the one just read from the session.
			permissions = currentPermissions;
		}

		if (permissions != null && permissions.Count > 0)
		{
			if (debugMode) {
				Utils.logObject(permissions);
			}

			// Stores a copy, so later changes to the session list do not alter the cache.
			currentPermissions = new List<object>(permissions);

			foreach (string permission in permissions)
			{
				// Only the exact string "publish_actions" counts; an empty or null list leaves the
				// result false.
				if (permission == "publish_actions")
				{
					hasPublishPermission = true;
				}			
			}
		}

		if (requestIfNeeded && !hasPublishPermission)
		{
			RequestPublishPermissions();
		}

		return hasPublishPermission;
	}

	public void RequestPublishPermissions() {
		if (debugMode) {
			Debug.Log( "GameFacebook:RequestPublishPermissions()" );
		}

		// Clearing the cache makes the next check read the permissions granted by this request.
		currentPermissions = null;

		string[] permissions = new string[] { "publish_actions" };
		FacebookCombo.loginWithPublishPermissions( permissions );
	}
	#endregion

	#region Login Validation
	public void ValidateAccount()
	{
		GetInfo();
	}
	#endregion


	#region Score
	public void SaveScore(int score)
	{
		if (debugMode) {
			Debug.Log( "GameFacebook:SaveScore(" + score + ")" );
		}

		if (!loggedIn) {
			Debug.Log("Not logged in, time to login");

			// The score waits in the temp field until LoginSuccess replays it.
			tmpActionInteger = score;
			nextAction = NextAction.PostScore;
			Login();
			return;
		}

		bool hasPermission = CheckPublishPermissions(true);

		if (!hasPermission) {
			Debug.Log("Not valid permissions in, request them!");

			// CheckPublishPermissions(true) has already sent the publish request; this only queues
			// the score.
			tmpActionInteger = score;

			nextAction = NextAction.PostScore;
		}
		else {
			Facebook.instance.postScore( score, OnPostScoreComplete );
		}
	}


	void OnPostScoreComplete( bool success )
	{
	}
	#endregion

	#region Post to Wall
	void OnPostGraphComplete(string error, object result)
	{
		if (debugMode) {
			Debug.Log( "GameFacebook:OnPostGraphComplete(" + error + "," + result + ")" );
		}

		if (error != null) {
			Debug.LogError( error );
		}
		else {
			Utils.logObject(result);
		}
	}
	#endregion

	#region Get Info
	public void GetInfo()
	{
		// Without a session it starts a login instead; the profile is fetched when a later
		// LoginSuccess with publish permission calls GetInfo again.
		if (!loggedIn) {
			Debug.Log("Not logged in, time to login");
			Login();
			return;
		}

		if (debugMode) {
			Debug.Log( "GameFacebook:GetInfo()" );
		}

		Facebook.instance.getMe(OnGetInfoComplete);
	}

	void OnGetInfoComplete(string error, FacebookMeResult result)
	{
		if (debugMode) {
			Debug.Log( "GameFacebook:OnGetInfoComplete(" + error + "," + result + ")" );
		}

		if (error != null) {
			Debug.LogError( "Error on getting info." );
			return;
		}

		if (result == null) {
			Debug.LogError( "No result returned.");
		}
		else
		{
			if (debugMode) {
				Debug.Log( "GameFacebook:OnGetInfoComplete - FacebookID: " + result.id + ", FacebookName: " + result.name);
			}

			// Only the ID and gender are passed on, to the analytics profile.
			GameAnalyticsManager.SetFacebookInfo( result.id, result.gender );
		}
	}
	#endregion


	#region Score Methods

	#region Post With Dialog
	public static void PostScoreWithShareDialog(int level, string desc) {
		if (instance.debugMode) {
			Debug.Log( string.Format("GameFacebook:PostScoreWithShareDialog({0}, {1})", level, desc) );				
		}
		
		// The image file name is the level's brain name lowercased with spaces turned into
		// underscores, so a name like Big Brain gives big_brain.png.
		Dictionary<string, object> options = new Dictionary<string, object>() {
			{ "title", "Level " + level },
			{ "contentURL", GAME_URL },
			{ "imageURL", IMAGE_URL + GameManager.Level2BrainName(level).ToLower().Replace(" ", "_") + ".png" },
			{ "description", desc }
		};

		FacebookCombo.showFacebookShareDialog( options );
	}
	
	void OnShareDialogSuccess(string s)
	{
		if (debugMode) {
			Debug.Log( string.Format("GameFacebook:OnShareDialogSuccess({0})", s) );				
		}

		// Each successful share raises the persisted multiplier by 1; going from 1 to 2 doubles
		// the counted games needed for an automatic interstitial.
		AdsManager.numGamesShowIntestitialAdMultiplier++;
	}
	#endregion
	#region Post To Wall
	public void PostScoreToWall(int level, string desc)
	{
		if (debugMode) {
			Debug.Log( string.Format("GameFacebook:PostScoreToWall({0}, {1})", level, desc ) );				
		}

		if (!loggedIn) {
			if (debugMode) {
				Debug.Log( "GameFacebook:PostScoreToWall - no yet logged in" );
			}

			// Both arguments are kept for the deferred wall post.
			tmpActionInteger = level;
			tmpActionString = desc;
			nextAction = NextAction.PostToWall;
			Login();
			return;
		}
		
		bool hasPermission = CheckPublishPermissions(true);
		
		if (!hasPermission) {
			if (debugMode) {
				Debug.Log( "GameFacebook:PostScoreToWall - no publish permission" );
			}

			tmpActionInteger = level;
			tmpActionString = desc;
			nextAction = NextAction.PostToWall;
		}
		else
		{
			Dictionary<string, object> options = new Dictionary<string, object>
			{
				{ "link", GAME_URL },
				{ "name", "Level " + level },
				{ "picture", IMAGE_URL + GameManager.Level2BrainName(level).ToLower().Replace(" ", "_") + ".png" },
				{ "caption", POST_CAPTION },
				{ "description", desc }
			};

			// Posts to the user's own feed through the Graph API, using the same image naming as
			// the share dialog.
			Facebook.instance.graphRequest("me/feed", HTTPVerb.POST, options, OnPostScoreToWallComplete);
		}
	}
	
	void OnPostScoreToWallComplete(string s, object obj)
	{
		if (debugMode) {
			Debug.Log( string.Format("GameFacebook:OnPostScoreToWallComplete({0})", s  ) );
			Utils.logObject(obj);
		}

		// The multiplier is raised on every completion callback, without looking at s or obj.
		AdsManager.numGamesShowIntestitialAdMultiplier++;
	}
	#endregion
	#endregion
}
