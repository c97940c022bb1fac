// Plays Unity's part for the game: builds the scene and prefabs the game's scripts expect, wires
// each component's fields as the scene file would, and binds each button to the method NGUI's
// click binding calls. Nothing is drawn: Player.Show prints the screen as text.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Build runs inside Engine.LoadScene and fills buttons, which maps each button object's name to
/// its action; Player.Tap and Player.Show look buttons up by that name.
/// </summary>
public static class GameScene
{
	/// <summary>Each button's name, which is the name of the method a tap on it calls.</summary>
	public static Dictionary<string, Action> buttons = new Dictionary<string, Action>();

	/// <summary>Starts the game on a phone in portrait, and lets it settle for half a second.</summary>
	public static void Launch()
	{
		// With a 480 by 800 screen, Player.OnScreen treats a world position as shown within 240 to
		// either side and 400 up or down, so the Calculator at (1500, 1500) and the Confirm dialog
		// at x 1500 start out of sight.
		Screen.SetResolution(480, 800, true);
		Screen.orientation = ScreenOrientation.Portrait;
		Engine.LoadScene(Build);
		// Half a second at 1/30 s per frame rounds to 15 frames.
		Player.Wait(0.5f);
	}

	/// <summary>
	/// x and y are local, because Transform.position adds each parent's offset; a child at (0, 0)
	/// under StartGame at (0, -150) sits at (0, -150).
	/// </summary>
	static GameObject Make(string name, GameObject parent, float x, float y)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// content becomes a label's text or a sprite's name, and is ignored for any other widget, such
	/// as UITexture.
	/// </summary>
	static T Widget<T>(string name, GameObject parent, float x, float y, string content = "") where T : UIWidget
	{
		var widget = Make(name, parent, x, y).AddComponent<T>();
		var label = widget as UILabel;
		if (label != null) label.text = content;
		var sprite = widget as UISprite;
		if (sprite != null) sprite.spriteName = content;
		return widget;
	}

	/// <summary>
	/// The object takes the method's name, so GameObject.Find and the buttons entry both use that
	/// name; a second button with the same name replaces the first one's action.
	/// </summary>
	static GameObject Button(string method, GameObject parent, float x, float y, Action click)
	{
		buttons[method] = click;
		return Widget<UISprite>(method, parent, x, y, "btn_" + method).gameObject;
	}

	static void Build()
	{
		// Refilled on every build, so a reloaded scene does not keep actions bound to the previous
		// scene's components.
		buttons = new Dictionary<string, Action>();
		Make("ButtonClicks", null, 0, 0).AddComponent<ButtonClicks>();
		var camera = Make("Main Camera", null, 0, 0);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		BuildPrefabs();

		var managers = Make("GameManager", null, 0, 0);
		managers.AddComponent<GameManager>();
		managers.AddComponent<ScoreManager>();
		// AddComponent wakes a behaviour only while Engine.loading is false, so during loading a
		// field set right after it, like isBannerAdEnabled, is in place before Awake, as a scene
		// file's value would be.
		managers.AddComponent<AdsManager>().isBannerAdEnabled = true;
		managers.AddComponent<GameCenterPlayGamesManager>();
		managers.AddComponent<NotificationLocalManager>();
		var facebook = Make("Facebook", null, 0, 0).AddComponent<GameFacebook>();
		// Starts empty; Player.Show lists each child the game puts under it as a piece.
		Make("GameStage", null, 0, 0);

		var ui = Make("UI", null, 0, 0);
		var front = ui.AddComponent<UIFrontpage>();
		var switcher = ui.AddComponent<UIGameModeSwitcher>();
		var menu = Make("MainMenu", null, 0, 0);
		switcher.backgroundSprite = Widget<UISprite>("Background", menu, 0, 0, "bg");
		switcher.levelBackgroundSprite = Widget<UISprite>("LevelBackground", menu, 0, 250, "level_bg");
		// The chained assignment gives both scripts one label, so text that either script writes
		// is what Show reads through front.
		front.levelLabel = switcher.levelLabel = Widget<UILabel>("LevelLabel", menu, 0, 250);
		front.brainSprite = Widget<UISprite>("BrainSprite", menu, 0, 150);
		front.brainLabel = switcher.brainLabel = Widget<UILabel>("BrainLabel", menu, 0, 60);
		front.topestLevelLabel = switcher.topestLevelLabel = Widget<UILabel>("TopestLevelLabel", menu, 0, 20);
		var start = Button("StartGame", menu, 0, -150, front.StartGame);
		front.startGameLabel = switcher.startGameLabel = Widget<UILabel>("StartGameLabel", start, 0, 0);
		switcher.rankButtonGO = Button("ShowRank", menu, -110, -303.5f, front.ShowRank);
		switcher.shareButtonGO = Button("ShowFacebookShare", menu, 110, -303.5f, front.ShowFacebookShare);
		switcher.gameModeButtonSprite = Button("SwitchMode", menu, 170, 340, switcher.SwitchMode).GetComponent<UISprite>();
		switcher.gameModeButtonSprite.spriteName = "extremeOff";
		Button("Login", menu, -170, -370, facebook.Login);
		Button("Logout", menu, -60, -370, facebook.Logout);

		var hint = Make("Hint", null, 0, 330);
		hint.AddComponent<Animation>();
		var uiHint = hint.AddComponent<UIHint>();
		uiHint.colorBandSprite = Widget<UISprite>("ColorBand", hint, 0, 0, "band");
		uiHint.hintLabel = Widget<UILabel>("HintLabel", hint, 0, 0);
		uiHint.answerSprite = Widget<UISprite>("AnswerSprite", hint, 60, 0);
		front.hintRemoverGO = Button("HideHint", null, 0, 380, front.HideHint);
		// GameObject.Find skips inactive objects, so tapping HideHint reports that it is not on
		// the screen, and Show leaves it out, until something activates it.
		front.hintRemoverGO.SetActive(false);
		front.timerGO = Make("Timer", null, 0, 370);
		front.timerGO.AddComponent<UILabel>();
		front.timerGO.AddComponent<TimeManager>();
		Button("DoDebugWin", null, 200, -390, front.DoDebugWin);

		var calculator = Make("Calculator", null, 1500, 1500);
		Widget<UILabel>("CalculaorDisplay", calculator, 0, -60);
		for (int i = 0; i < 10; i++)
		{
			// Keys 1 to 9 form columns at x -100, 0 and 100 and rows at y -130, -200 and -270; key
			// 5 gives (4 % 3 * 100 - 100, -130 - 4 / 3 * 70) = (0, -200), and 0 sits alone at (0,
			// -340).
			var key = Widget<UILabel>("Calc" + i, calculator, i == 0 ? 0 : (i - 1) % 3 * 100 - 100, i == 0 ? -340 : -130 - (i - 1) / 3 * 70, "" + i).gameObject;
			key.tag = "Button";
			// These keys are not in buttons, so a tap on one only lifts the finger at its
			// position, and ButtonClicks calls nothing.
			key.AddComponent<Collider>().size = new Vector3(90, 60, 1);
		}

		var dialog = Make("Confirm", null, 1500, 0);
		var confirm = dialog.AddComponent<UIConfirm>();
		confirm.titleLabel = Widget<UILabel>("Title", dialog, 0, 100);
		confirm.subtitleLabel = Widget<UILabel>("Subtitle", dialog, 0, 40);
		confirm.shareBonusLabel = Widget<UILabel>("ShareBonus", dialog, 0, -20, "Share to see fewer ads");
		confirm.okButtonGO = Button("ConfirmYes", dialog, -80, -100, confirm.ConfirmYes);
		confirm.fbButtonGO = Button("ShareToFacebook", dialog, -80, -100, confirm.ShareToFacebook);
		confirm.fbButtonSprite = confirm.fbButtonGO.GetComponent<UISprite>();
		confirm.noButtonGO = Button("ConfirmNo", dialog, 80, -100, confirm.ConfirmNo);

		var popup = Make("HouseAd", null, 0, 0);
		var houseAd = popup.AddComponent<UIHouseAd>();
		houseAd.imageTexture = Widget<UITexture>("Image", popup, 0, 0);
		Button("OnYesButtonClick", popup, 0, -250, houseAd.OnYesButtonClick);
		houseAd.noButtonTF = Button("OnNoButtonClick", popup, 180, 330, houseAd.OnNoButtonClick).transform;
		// The manager lives on its own root object, so hiding the popup below does not deactivate
		// it.
		houseAd.houseAdsManager = Make("HouseAdsManager", null, 0, 0).AddComponent<HouseAdsManager>();
		houseAd.houseAdsManager.uiHouseAd = houseAd;
		popup.SetActive(false);
	}

	/// <summary>
	/// Each template is registered with Resources; Instantiate copies it with its children and
	/// field values, appends (Clone) to the root's name and wakes its behaviours.
	/// </summary>
	static void BuildPrefabs()
	{
		var card = new GameObject("PokerCard") { tag = "Card" };
		card.AddComponent<UISprite>();
		card.AddComponent<Collider>();
		Resources.Register("PokerCard", card);

		var button = new GameObject("Button");
		var cover = Widget<UISprite>("NumberCover", button, 0, 0, "cover").gameObject;
		cover.tag = "Covers";
		// Player.Describe reports a piece as covered while this enabled sprite tagged Covers is
		// among its parts.
		cover.AddComponent<Collider>().size = new Vector3(48, 48, 1);
		Widget<UILabel>("Number", button, 0, 0);
		Resources.Register("Button", button);

		var mm = new GameObject("M&M") { tag = "DisplayOnly" };
		mm.AddComponent<UISprite>();
		Resources.Register("M&M", mm);

		var note = new GameObject("NumberNote") { tag = "DisplayOnly" };
		Widget<UILabel>("Text", note, 0, 0);
		Resources.Register("NumberNote", note);
	}
}

/// <summary>
/// NGUI's click binding: a tapped button's method is called during the frame, from an Update, as
/// NGUI's camera calls it.
/// </summary>
public class ButtonClicks : MonoBehaviour
{
	/// <summary>
	/// One slot: Update takes the click and clears the slot before calling it, so an action that
	/// queues another click runs that click next frame instead of looping.
	/// </summary>
	public static Action pending;

	void Update()
	{
		var click = pending;
		pending = null;
		if (click != null) click();
	}
}
