/*
 * Switches the menu between Classic and Extreme. ChangeMode sets GameManager.gameMode, refreshes
 * the front page and restyles the colors and buttons. At Start, CheckExtremeModeUnlocked shows the
 * mode button once the Classic score reaches the unlock level, along with a one-time popup
 * remembered in PlayerPrefs.
 */
using UnityEngine;

public class UIGameModeSwitcher : MonoBehaviour {
	public static UIGameModeSwitcher instance;

	public UISprite backgroundSprite, gameModeButtonSprite, levelBackgroundSprite;
	public UILabel brainLabel, topestLevelLabel, levelLabel, startGameLabel;
	public GameObject rankButtonGO, shareButtonGO;

	private const string PREF_EXTREME_NOTICE_SHOWN = "ExtremeMode";

	private static bool isExtremeNoticeShown {
		// Stored as 1 or 0; GetInt returns 0 for a missing key, so a fresh install reads false.
		get { return PlayerPrefs.GetInt(PREF_EXTREME_NOTICE_SHOWN) == 1; }
		set { PlayerPrefs.SetInt(PREF_EXTREME_NOTICE_SHOWN, (value ? 1 : 0)); }
	}

	void Awake() {
		instance = this;
	}

	void Start() {
		CheckExtremeModeUnlocked();
	}

	public void SwitchMode() {
		ChangeMode(GameManager.gameMode == GameMode.Classic ? GameMode.Extreme : GameMode.Classic);

		// An interstitial ad is requested on every manual switch, but not on the switch made from
		// the unlock popup.
		AdsManager.ShowInterstitialAd(true);
	}

	public static void ChangeMode(GameMode targetMode) {
		GameManager.gameMode = targetMode;
		UIFrontpage.UpdateMenu();
		UpdateMenuTheme(targetMode);
	}

	public static void UpdateMenuTheme(GameMode mode) {
		// UpdateMenu runs first so that the Extreme branch can overwrite the brain label text with
		// "Extreme".
		UIFrontpage.UpdateMenu();
		if (mode == GameMode.Classic) {
			instance.backgroundSprite.spriteName = "bg";
			instance.gameModeButtonSprite.spriteName = "extremeOff";
			instance.levelBackgroundSprite.color = new Color(217f/255, 85f/255, 72f/255);
			instance.brainLabel.color = new Color(94f/255, 101f/255, 90f/255);
			instance.topestLevelLabel.color = new Color(94f/255, 101f/255, 90f/255);
			instance.levelLabel.color = new Color(249f/255, 245f/255, 218f/255);
			instance.startGameLabel.color = new Color(94f/255, 101f/255, 90f/255);
			instance.shareButtonGO.SetActive(true);
			// Classic keeps the share button, so the rank button sits left at x -110; Extreme
			// hides the share button and centers the rank button at x 0.
			instance.rankButtonGO.transform.localPosition = new Vector3(-110f, -303.5f, 0f);
		}
		else {
			instance.backgroundSprite.spriteName = "extremeBG";
			instance.gameModeButtonSprite.spriteName = "extremeOn";
			instance.levelBackgroundSprite.color = new Color(253f/255, 213f/255, 113f/255);
			instance.brainLabel.color = new Color(186f/255, 196f/255, 179f/255);
			instance.brainLabel.text = "Extreme";
			instance.topestLevelLabel.color = new Color(186f/255, 196f/255, 179f/255);
			instance.levelLabel.color = new Color(41f/255, 37f/255, 37f/255);
			instance.startGameLabel.color = new Color(186f/255, 196f/255, 179f/255);
			instance.shareButtonGO.SetActive(false);
			instance.rankButtonGO.transform.localPosition = new Vector3(0f, -303.5f, 0f);

			// This is set every time the Extreme theme is applied, including on each switch back
			// to Extreme.
			GameManager.isFirstExtremeLevel = true;
		}
	}

	public static void CheckExtremeModeUnlocked() {
		// Compares only the Classic score, so Extreme progress never unlocks or relocks the
		// button.
		if (ScoreManager.myScoreClassic >= GameManager.LEVEL_UNLOCK_EXTREME) {
			if (!isExtremeNoticeShown) {
				UIConfirm.Show("Extreme Mode!", "Congratulations! You have unlock Extreme Mode.", SwitchToExtremeMode, ConfirmButton.Yes);
				// The flag is saved when the popup opens, not when it is confirmed, so dismissing
				// it with No still counts as shown.
				isExtremeNoticeShown = true;
			}

			instance.gameModeButtonSprite.gameObject.SetActive(true);
		}
		else {
			instance.gameModeButtonSprite.gameObject.SetActive(false);
		}
	}

	static void SwitchToExtremeMode() {
		ChangeMode(GameMode.Extreme);
	}
}
