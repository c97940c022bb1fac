/*
 * Wraps GameAnalytics calls in static methods that tag each event with the current level from
 * ScoreManager and branch on the game mode from GameManager, and passes Facebook profile details
 * to the player's analytics profile.
 */
using UnityEngine;

using GameAnalyticsSDK;

/// <summary>
/// Sends gameplay events to GameAnalytics. Progression events are sent only in Classic mode; other
/// modes use separate design-event names.
/// </summary>
public class GameAnalyticsManager
{
	public static void EnterGameEvent()
	{
		// The level is sent as the event's numeric value.
		GameAnalytics.NewDesignEvent("StartGame", ScoreManager.level);
	}

	public static void AskedShare() {
		GameAnalytics.NewDesignEvent("Share:Ask", ScoreManager.level);
	}

	public static void SharedManually() {
		GameAnalytics.NewDesignEvent("Share:Self", ScoreManager.level);
	}
	
	public static void StartedLevel() {
		if (GameManager.gameMode == GameMode.Classic) {
			// The progression ID is the level number as a string, so level 3 reports "3".
			GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusStart, "" + ScoreManager.level);
		}
	}
	
	public static void CompletedLevel() {
		if (GameManager.gameMode == GameMode.Classic) {
			GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusComplete, "" + ScoreManager.level);
			// The value sent is the ReducedAdPostFB preference, 0 when unset, not the level.
			GameAnalytics.NewDesignEvent("Level:" + ScoreManager.level, PlayerPrefs.GetInt("ReducedAdPostFB", 0));
		}
		else {
			GameAnalytics.NewDesignEvent("ExtremeLevel:" + ScoreManager.level, PlayerPrefs.GetInt("ReducedAdPostFB", 0));
		}
	}

	public static void FailedLevel(int failedCount) {
		if (GameManager.gameMode == GameMode.Classic) {
			GameAnalytics.NewProgressionEvent(GA_Progression.GAProgressionStatus.GAProgressionStatusFail, "" + ScoreManager.level);
			// failedCount comes from the caller and becomes the event value.
			GameAnalytics.NewDesignEvent("FailedLevel:" + ScoreManager.level, failedCount);
		}
		else {
			GameAnalytics.NewDesignEvent("FailedExtremeLevel:" + ScoreManager.level, failedCount);
		}
	}
	
	public static void ShowRankEvent()
	{
		GameAnalytics.NewDesignEvent("ShowRank", ScoreManager.level);
	}

	public static void ResetEvent()
	{
		GameAnalytics.NewDesignEvent("Reset", ScoreManager.level);
	}
	
	// If the Facebook ID is connected, associate that ID with the player.
	public static void SetFacebookInfo( string fbId, string gender ){
		GameAnalytics.SetGender(GetGender(gender));
		GameAnalytics.SetFacebookId( fbId );
	}
	
	/// <summary>
	/// Only "male" maps to Male; "female", null and any other string fall through to Female.
	/// </summary>
	private static GA_Setup.GAGender GetGender(string gender){
		switch(gender){
		case "male":
			return GA_Setup.GAGender.Male;
		case "female":
		default:
			return GA_Setup.GAGender.Female;
		}
		
	}
}
