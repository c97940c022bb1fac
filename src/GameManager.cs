/*
 * Holds shared game state in static fields and drives the level loop. CreateLevel picks a
 * mini-game component from the level number and attaches it to this object. The mini-game reports
 * back through LevelUp and AddFailedCount, and WaitAndCreateLevel chains the next level after a
 * delay. The static allowInput flag gates CreateLevel, so only one level is built until a caller
 * reopens it. Awake must run before any static call that uses instance, and it also stores the
 * aspect ratio the mini-games use for layout. The remaining helpers map a level to a brain rank,
 * sprite name or percentile for display and sharing.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {
	
	public static GameManager instance;
	
	public const int LEVEL_UNLOCK_EXTREME = 25;
	
	public const int LEVEL_BACKWARD_CONTINUE_EXTREME = 5;
	
	/// <summary>
	/// Ascending level thresholds; index j here pairs with BRAIN_NAMES[j], so both arrays must keep
	/// the same length and order.
	/// </summary>
	public static readonly int[] BRAIN_UPGRADE_LEVELS = new int[]{ 
		1,10,20,30,40,50,60,80,100,120,150 			
	};
	private static readonly string[] BRAIN_NAMES = new string[]{ 
		"Flower Brain", "Wooden Brain", "Fine Wood Brain", "Stone Brain", "Iron Brain", "Copper Brain", 
		"Silver Brain","Golden Brain", "Platinum Brain", "Uranium Brain", "Anti Matter"
	};
	
	/// <summary>
	/// Look-phase time per difficulty, cycled by difficulty % 3 in CreateLevel.
	/// </summary>
	private static readonly float[] SECONDS_ALLOWED = new float[]{ 2.5f, 1.5f, 0.35f};
	
	/// <summary>
	/// Component type names added by string in CreateLevel; each must be a MemoryGame subclass, and
	/// their order decides which game a level gets.
	/// </summary>
	private static readonly string[] MEMORY_GAMES_SCRIPT_NAMES = new string[]{ "WrongCard", "NumberSequence", "HowManyMMs", "CallMeMaybe"};

	
	private const string PREF_REDUCE_AD = "ReducedAd";
	public static float screenRatio;
	
	private const int LEVEL_ASK_REVIEW = 50;
	private const int LEVEL_ASK_SHARE = 40;
	
	public static GameMode gameMode = GameMode.Classic;

	public static bool allowInput = true;
	public static bool isInGame = false;
	public static bool isFirstExtremeLevel = false;
	
	// Use this for initialization
	void Awake () {
		instance = this;
		
		// Width over height, e.g. 1920x1080 gives about 1.78; the 1.0f forces float division.
		screenRatio = 1.0f * Screen.width / Screen.height;
		
		NotificationLocalManager.scheduleNotificationsEvent += ScheduleNotifications;		
		EtceteraComboManager.ScheduleAskForReview();
	}	
	
	void OnDestroy () {
		NotificationLocalManager.scheduleNotificationsEvent -= ScheduleNotifications;
	}
	
	public string notificationMsgBody {
		get{
			// Three tiers by classic score: below 50, 50 to 74, and 75 or more.
			if(ScoreManager.myScoreClassic >= LEVEL_ASK_REVIEW&&ScoreManager.myScoreClassic < 75){
				return "Only few challengers reach level 75.";
			}
			if(ScoreManager.myScoreClassic>=75){
				return "You are in the top 10%! Don't give up!";
			}
			return "Most challengers achieve level 50.";
		}
	}
	
	void ScheduleNotifications(){
		NotificationLocalManager.ScheduleFixedTimeNotifications(
			"Will challenger return?", 
			notificationMsgBody,
			20,
			true,
			7
		);
	}
	
	void Update() {
		if(Input.GetKeyUp(KeyCode.Escape)){
			OnEscapeKeyUp();
		}
	}
	
	private float lastEscapeDownTime = float.NegativeInfinity;
	/// <summary>
	/// The first press only shows a toast and stamps the time; a second press within 5 unscaled
	/// seconds quits. Starting at negative infinity means the first press can never quit.
	/// </summary>
	void OnEscapeKeyUp(){
		if(Time.unscaledTime - lastEscapeDownTime<=5.0f){
			Application.Quit();
		}
		else{
			EtceteraComboManager.ShowToast("press again to quit", true);
			lastEscapeDownTime = Time.unscaledTime;
		}
	}
	
	
	/// <summary>
	/// Level and score reporting happen in every mode; achievements and the share and review
	/// prompts happen only in Classic. Each prompt tests for the exact level, so it fires only on
	/// reaching that level.
	/// </summary>
	public static void LevelUp(){		
		GameAnalyticsManager.CompletedLevel();
		
		ScoreManager.level++;
		ScoreManager.ReportScore();

		if(gameMode != GameMode.Classic){
			return;
		}
		GameCenterPlayGamesManager.ReportBrainAchievements(ScoreManager.level);
		
		// ask for sharing
		if(ScoreManager.level == LEVEL_ASK_SHARE){
			UIFrontpage.instance.ShowFacebookShare();
			GameAnalyticsManager.AskedShare();
		}
		// ask for review
		if(ScoreManager.level == LEVEL_ASK_REVIEW){
			EtceteraComboManager.AskForReview();
		}
		
	}
	
	private static int failedCount = 0;
	public static void AddFailedCount(){
		failedCount++;
		GameAnalyticsManager.FailedLevel(failedCount);
	}
	
	public static void WaitAndCreateLevel(float waitSeconds){
		instance.StartCoroutine(instance.WaitAndCreateLevelCoroutine(waitSeconds));
	}
	IEnumerator WaitAndCreateLevelCoroutine(float waitSeconds){
		yield return new WaitForSeconds(waitSeconds);
		CreateLevel();
	}
	/// <summary>
	/// Returns without doing anything while allowInput is false, and it sets that flag at the end,
	/// so a second call cannot stack two games until the flag is reopened. Example: level 5 gives
	/// index 5 % 4 = 1, NumberSequence, with difficulty 5 / 4 = 1 and 1.5 seconds. Level 12 gives
	/// difficulty 3, which wraps back to 2.5 seconds.
	/// </summary>
	public static void CreateLevel() {
		if (!allowInput) {
			return;
		}
		isInGame = true;
		Debug.Log(string.Format("GameManager:CreateLevel - level={0}",ScoreManager.level));
		string gameScriptName = MEMORY_GAMES_SCRIPT_NAMES[ScoreManager.level % MEMORY_GAMES_SCRIPT_NAMES.Length];
		MemoryGame game = instance.gameObject.AddComponent(gameScriptName) as MemoryGame;
		game.difficulty = ScoreManager.level / MEMORY_GAMES_SCRIPT_NAMES.Length;

		game.secondsAllowed = SECONDS_ALLOWED[game.difficulty % 3];
		
		// On the first extreme level after a reset, the countdown starts from scratch;
		// isFirstExtremeLevel is set again when an extreme run is lost.
		if(gameMode == GameMode.Extreme){
			UIFrontpage.ToggleTimer(true);
			if(isFirstExtremeLevel){
				TimeManager.Restart();
				isFirstExtremeLevel = false;
				AdsManager.IncrementInterstitialAdCounter();
			}
		}		
		
		allowInput = false;		
	}
	

	
	public void ShowGameOver(bool showhint = true){
		if(showhint){
			UIHint.SetHint("Game Over");
			UIHint.PlayAnimation(true);
		}
		// Clears every object spawned on the stage before returning to the main menu.
		Transform stage = GameObject.Find("GameStage").transform;
		foreach(Transform item in stage){
			Destroy(item.gameObject);
		}	
		UIFrontpage.ToggleMenu("MainMenu", true);			
	}
	
	public static void ShareToFacebook(){
		string message = string.Format("I have a {0} and I have better memory than {1}% of players on this planet.",Level2BrainName(ScoreManager.level).ToLower(),Level2Percentage(ScoreManager.level));
		GameFacebook.PostScoreWithShareDialog(ScoreManager.level, message);
		GameAnalyticsManager.SharedManually();
	}
   	
	
	
	/// <summary>
	/// Log-scaled percentile plus up to one random point, clamped to 0.1..99.9 and printed with one
	/// decimal. In Classic, level 10 gives 1 / 2.177 * 100 = 45.9, so 45.9 to 46.9, and level 150
	/// reaches the 99.9 cap. The extreme divisor 1.477 reaches the cap at level 30.
	/// </summary>
	public static string Level2Percentage(int level){
		if(gameMode == GameMode.Classic)
			return Mathf.Clamp(Mathf.Log(level, 10)/2.177f*100+Random.value,0.1f,99.9f).ToString("f1");
		return Mathf.Clamp(Mathf.Log(level, 10)/1.477f*100 + Random.value,0.1f,99.9f).ToString("f1");
	}
    /// <summary>
    /// Scans the thresholds from highest down and returns the first one reached; level 35 stops at
    /// 30, index 3, "Stone Brain". Levels below 1 fall through to the first name.
    /// </summary>
    public static string Level2BrainName(int i){
		for(int j = BRAIN_UPGRADE_LEVELS.Length-1; j >= 0; j--){
			if(i >= BRAIN_UPGRADE_LEVELS[j]){
				return BRAIN_NAMES[Mathf.Clamp(j,0, BRAIN_UPGRADE_LEVELS.Length-1)];
			}
		}
		return BRAIN_NAMES[0];
	}
	public static int Level2Index(int i){
		for(int j = BRAIN_UPGRADE_LEVELS.Length-1; j >= 0; j--){
			if(i >= BRAIN_UPGRADE_LEVELS[j]){
				return Mathf.Clamp(j,0, BRAIN_UPGRADE_LEVELS.Length-1);
			}
		}		
		return 0;
	}
	/// <summary>
	/// Level 35 gives index 3, so "lv4".
	/// </summary>
	public static string Level2SpriteName(int i){
		return "lv"+(Level2Index(i)+1);
	}
  
}
