/*
 * Controls the front page. UpdateMenu fills the level, brain and start labels from ScoreManager
 * according to the current GameManager mode. The event handlers route to leaderboards, the share
 * confirm, hints and level creation. ToggleMenu shows or hides a named panel by moving it.
 */
using UnityEngine;

public class UIFrontpage : MonoBehaviour {
	public static UIFrontpage instance;

	public UILabel brainLabel, topestLevelLabel, levelLabel, startGameLabel;
	public UISprite brainSprite;
	public GameObject hintRemoverGO;
	public GameObject timerGO;

	void Awake() {
		instance = this;
	}

	void Start() {
		UpdateMenu();
	}

	public static void UpdateMenu() {
		instance.topestLevelLabel.text = string.Format("Worlds Highest Level: {0}", ScoreManager.topestScore);
		// Classic shows ScoreManager.level and Extreme shows myScoreExtreme; the brain name, the
		// level number and the sprite all follow this value.
		int displayLevel = GameManager.gameMode == GameMode.Classic ? ScoreManager.level : ScoreManager.myScoreExtreme;
		instance.brainLabel.text = GameManager.Level2BrainName(displayLevel);
		instance.levelLabel.text = "" + displayLevel;
		// In Extreme mode the button text still uses ScoreManager.level, not the displayed Extreme
		// score.
		instance.startGameLabel.text = GameManager.gameMode == GameMode.Classic ? "Next Level" : "Continue from Level " + ScoreManager.level;

		instance.brainSprite.spriteName = GameManager.Level2SpriteName(displayLevel);
		// The brain sprite changes with the level, so it is resized to its new sprite's native
		// size.
		instance.brainSprite.MakePixelPerfect();
	}

	#region events

	public void ShowRank() {
		if (GameManager.gameMode == GameMode.Classic) {
			GameCenterPlayGamesManager.ShowClassicLeaderboard();
		} else {
			GameCenterPlayGamesManager.ShowExtremeLeaderboard();
		}
	}

	public void ShowFacebookShare() {
		// Opens the confirm in its default Share mode, with the text always built from the Classic
		// level.
		UIConfirm.Show("Level " + ScoreManager.level,
			string.Format("You have a {0} and you have better memory than {1}% of players on this planet.",
				GameManager.Level2BrainName(ScoreManager.level),
				GameManager.Level2Percentage(ScoreManager.level)),
			GameManager.ShareToFacebook);
	}

	public void OnPostLevelToWallSuccess() {
		UIConfirm.ShowNotice(string.Empty, "Posed", 2);
	}

	public void HideHint() {
		MemoryGame.current.StopShowHintCoroutine();
	}

	public void StartGame() {
		GameManager.CreateLevel();
	}

	// Debug use only
	public void DoDebugWin() {
		// Runs only while a game is in progress.
		if (MemoryGame.current != null)
			MemoryGame.current.DoDebugWin();
	}

	#endregion

	#region show/hide action

	public static void ToggleHintRemover(bool isShown = true) {
		instance.hintRemoverGO.SetActive(isShown);
	}

	/// <summary>
	/// GameObject.Find searches by name each time and finds only active objects, so a panel hidden
	/// by deactivation cannot be found here; hidden panels are moved to (1500,1500,1500) instead.
	/// </summary>
	public static Transform ToggleMenu(string goName, bool isShown = true) {
		if (goName == "MainMenu" && isShown) {
			// Showing the main menu re-enables input, leaves the in-game state and hides the
			// Extreme timer.
			GameManager.allowInput = true;
			GameManager.isInGame = false;

			if (GameManager.gameMode == GameMode.Extreme) ToggleTimer(false);
		}

		var transform = GameObject.Find(goName).transform;
		transform.localPosition = isShown ? Vector3.zero : Vector3.one * 1500f;
		return transform;
	}

	/// <summary>
	/// Toggles the timer.
	/// </summary>
	/// <param name="isShown">If set to <c>true</c> is shown.</param>
	public static void ToggleTimer(bool isShown) {
		instance.timerGO.SetActive(isShown);
	}

	#endregion
}
