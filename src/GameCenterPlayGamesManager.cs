/*
 * Connects the game to Google Play Games through the Prime31 plugin and copies leaderboard results
 * into ScoreManager. Start subscribes to GPGManager events and tries a silent sign-in. The first
 * successful authentication triggers downloads of both leaderboards' top scores and of the
 * player's own score on each board. The result callbacks turn each GPGScore into a
 * LeaderboardScore, hand it to ScoreManager by matching its leaderboard id, and then refresh
 * UIFrontpage. The static flag _isAuthenticatedLoaded gates every score and achievement
 * submission.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Handle communication with Game Center and Play Games
/// Not to be confused with GPGManager and GameCenterManager
/// </summary>
public class GameCenterPlayGamesManager : MonoBehaviour {

	/// <summary>
	/// Incoming scores are compared against these ids to decide whether they update the classic or
	/// the extreme values.
	/// </summary>
	private const string LEADERBOARD_CLASSIC_ID = "YOUR_CLASSIC_LEADERBOARD_ID";
	private const string LEADERBOARD_EXTREME_ID = "YOUR_EXTREME_LEADERBOARD_ID";

	/// <summary>
	/// Found lazily with FindObjectOfType and then cached; the static handlers read
	/// instance.debugMode, so a GameCenterPlayGamesManager must exist in the scene.
	/// </summary>
	private static GameCenterPlayGamesManager _instance;
	/// <summary>
	/// Set once, on the first authentication event, and never cleared here, so later authentication
	/// events are ignored and reporting stays enabled for the rest of the session.
	/// </summary>
	private static bool _isAuthenticatedLoaded = false;

	public  bool debugMode;

	private static GameCenterPlayGamesManager instance {
		get {
			if( _instance == null )
				_instance = FindObjectOfType<GameCenterPlayGamesManager>();
			return _instance;
		}
	}

	// Achievement
	private static readonly string[] ACHIEVEMENT_ID_BRAINS = {
		"YOUR_BRAIN_ACHIEVEMENT_ID_25", // 25
		"YOUR_BRAIN_ACHIEVEMENT_ID_50", // 50
		"YOUR_BRAIN_ACHIEVEMENT_ID_75", // 75
		"YOUR_BRAIN_ACHIEVEMENT_ID_100", // 100
		"YOUR_BRAIN_ACHIEVEMENT_ID_150", // 150
		"YOUR_BRAIN_ACHIEVEMENT_ID_200", // 200
		"YOUR_BRAIN_ACHIEVEMENT_ID_300", // 300
		"YOUR_BRAIN_ACHIEVEMENT_ID_400", // 400
		"YOUR_BRAIN_ACHIEVEMENT_ID_500", // 500
		"YOUR_BRAIN_ACHIEVEMENT_ID_750", // 750
		"YOUR_BRAIN_ACHIEVEMENT_ID_1000", // 1000
	};

	/// <summary>
	/// The GPGManager events are static, so OnDestroy must remove these same handlers to keep them
	/// from outliving this object.
	/// </summary>
	void Start() {
		GPGManager.authenticationSucceededEvent += PlayerAuthenticated;
		GPGManager.loadScoresSucceededEvent += ScoresLoaded;
		GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent += CurrentPlayerScoreLoaded;
		PlayGameServices.attemptSilentAuthentication();
	}

	void OnDestroy() {
		GPGManager.authenticationSucceededEvent -= PlayerAuthenticated;
		GPGManager.loadScoresSucceededEvent -= ScoresLoaded;
		GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent -= CurrentPlayerScoreLoaded;
	}

	private static void PlayerAuthenticated( string param ) {
		if( instance.debugMode )
			Debug.Log( string.Format( "GameCenterPlayGamesManager:PlayerAuthenticated({0}) - _isAuthenticatedLoaded:{1}", param, _isAuthenticatedLoaded ) );
		// Repeat authentication callbacks return here, so the leaderboards are not downloaded a
		// second time.
		if( _isAuthenticatedLoaded )
			return;

		// The flag is set inside DoPlayerAuthenticated before any request goes out; each own-score
		// request below later arrives through CurrentPlayerScoreLoaded.
		DoPlayerAuthenticated();
		PlayGameServices.loadCurrentPlayerLeaderboardScore( LEADERBOARD_CLASSIC_ID, GPGLeaderboardTimeScope.AllTime, false );
		PlayGameServices.loadCurrentPlayerLeaderboardScore( LEADERBOARD_EXTREME_ID, GPGLeaderboardTimeScope.AllTime, false );
	}

	private static void DoPlayerAuthenticated() {
		_isAuthenticatedLoaded = true;
		DownloadLeaderboard();
	}
	
	private static void ScoresLoaded( List<GPGScore> scores ) {
		if( instance.debugMode ) {
			Debug.Log( string.Format( "GameCenterPlayGameManager:ScoresLoaded({0})", scores.Count ) );
    		Utils.logObject( scores );
		}
		DoScoresLoaded( GPGScores2LeaderboardScores( scores ) );
	}

    /// <summary>
    /// Only the first entry is treated as the board's top score, and its leaderboardId picks the
    /// field to update; for an unknown id nothing changes, but scores are still written and the
    /// menu is still refreshed.
    /// </summary>
    private static void DoScoresLoaded( List<LeaderboardScore> topLeaderboardScores ) {
		if( topLeaderboardScores == null || topLeaderboardScores.Count < 1)
			return;

		var topLeaderboardScore = topLeaderboardScores[ 0 ];
		if( topLeaderboardScore.leaderboardId == LEADERBOARD_CLASSIC_ID )
			ScoreManager.topestScoreClassic = topLeaderboardScore.score;
		else if( topLeaderboardScore.leaderboardId == LEADERBOARD_EXTREME_ID )
			ScoreManager.topestScoreExtreme = topLeaderboardScore.score;
		ScoreManager.WriteTopScores();
		UIFrontpage.UpdateMenu();        
	}

	private static void CurrentPlayerScoreLoaded( GPGScore score ) {
		if( instance.debugMode ) {
			Debug.Log( "GameCenterPlayGamesManager:CurrentPlayerScoreLoaded()" );
    		Utils.logObject( score );
		}
    	DoCurrentPlayerScoreLoaded( new LeaderboardScore( score ) );
	}

    /// <summary>
    /// Both branches replace the whole local entry with the server's entry, name and rank included.
    /// </summary>
    private static void DoCurrentPlayerScoreLoaded( LeaderboardScore myServerLeaderboardScore ) {
		if( myServerLeaderboardScore.leaderboardId == LEADERBOARD_CLASSIC_ID )
			ScoreManager.SetMyLeaderboardScoreClassic( myServerLeaderboardScore );
		else if( myServerLeaderboardScore.leaderboardId == LEADERBOARD_EXTREME_ID )
			ScoreManager.SetMyLeaderboardScoreExtreme( myServerLeaderboardScore );        
		// Runs even after a classic update, recomputing the extreme resume level from the current
		// extreme best.
		ScoreManager.ResetCurrentExtremeLevel();
        UIFrontpage.UpdateMenu();        
    }
    
	public static void DownloadLeaderboard() {
		if( instance.debugMode )
			Debug.Log( "GameCenterPlayGamesManager:DownloadLeaderboard()" );
		PlayGameServices.loadScoresForLeaderboard( LEADERBOARD_CLASSIC_ID, TimeScope2GPGLeaderboardTimeScope( TimeScope.AllTime ), false, false );
		PlayGameServices.loadScoresForLeaderboard( LEADERBOARD_EXTREME_ID, TimeScope2GPGLeaderboardTimeScope( TimeScope.AllTime ), false, false );
	}

	public static void ShowClassicLeaderboard() {
		ShowLeaderboard( LEADERBOARD_CLASSIC_ID );
	}

	public static void ShowExtremeLeaderboard() {
		ShowLeaderboard( LEADERBOARD_EXTREME_ID );
	}

	/// <summary>
	/// The top scores are downloaded again after the board is opened so that the cached top values
	/// are refreshed.
	/// </summary>
	private static void ShowLeaderboard( string leaderboardId ) {
		PlayGameServices.showLeaderboard( leaderboardId );
		DownloadLeaderboard();
	}

	public static void ShowAchievements() {
		PlayGameServices.showAchievements();
	}

	public static void ShowCustomNotificationBanner( string title, string message, float duration ) {
	}

	public static void ReportClassicScore( long score ) {
		ReportScore( LEADERBOARD_CLASSIC_ID, score );
	}

	public static void ReportExtremeScore( long score ) {
		ReportScore( LEADERBOARD_EXTREME_ID, score );
	}

	/// <summary>
	/// Scores reported before authentication are dropped, not queued.
	/// </summary>
	private static void ReportScore( string leaderboardId, long score ) {
		if( !_isAuthenticatedLoaded ) 
			return;
		PlayGameServices.submitScore( leaderboardId, score, string.Empty );
	}

	/// <summary>
	/// Index i of GameManager.BRAIN_UPGRADE_LEVELS pairs with ACHIEVEMENT_ID_BRAINS[i], so the id
	/// array needs at least as many entries. Every threshold already reached is unlocked again on
	/// each call; if the thresholds were 25, 50, 75…, level 60 would unlock the first two.
	/// </summary>
	public static void ReportBrainAchievements( int level ) {
		if( !_isAuthenticatedLoaded ) 
			return;
		if( instance.debugMode )
			Debug.Log( "GameCenterPlayGamesManager:ReportBrainAchievements(" + level + ")" );

		var count = GameManager.BRAIN_UPGRADE_LEVELS.Length;
		for( int i = 0; i < count; i ++ ) {
			if( level >= GameManager.BRAIN_UPGRADE_LEVELS[ i ] )
				PlayGameServices.unlockAchievement( ACHIEVEMENT_ID_BRAINS[ i ], true );
		}
	}

	/// <summary>
	/// Converts each item one by one, keeping the server's order so that index 0 stays the top
	/// entry.
	/// </summary>
	private static List<LeaderboardScore> GPGScores2LeaderboardScores( List<GPGScore> scores ) {
		var list = new List<LeaderboardScore>();
		foreach (var item in scores) {
			list.Add( new LeaderboardScore( item ) );
		}
		return list;
	}
	
	/// <summary>
	/// Maps the enum by shifting its integer value up by one, so TimeScope.AllTime (2) becomes 3;
	/// this depends on the two enums keeping that offset.
	/// </summary>
	private static GPGLeaderboardTimeScope TimeScope2GPGLeaderboardTimeScope( TimeScope timeScope ) {
		return (GPGLeaderboardTimeScope)( (int)timeScope + 1 );
	}
}
