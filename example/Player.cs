// The player's side of the example: typed commands become taps, keys and frames, and the screen is
// printed as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Player
{
	public const float FRAME = 1f / 30;

	public static string Run(string line)
	{
		// Splits at the first space only, so in "tap Start Game" the argument is "Start Game"; an
		// empty line gives no words and falls through to the usage text. A command that ran
		// returns null.
		var words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		var arg = words.Length > 1 ? words[1] : string.Empty;
		float seconds;
		KeyCode key;
		switch (words.Length == 0 ? string.Empty : words[0])
		{
		case "show":
			return Show();
		case "tap":
			return Tap(arg);
		case "key":
			// Enum.TryParse is case-sensitive here and also accepts a number, so Escape and 27
			// both work but escape does not.
			if (!Enum.TryParse(arg, out key)) return "no key " + arg;
			Key(key);
			return null;
		case "wait":
			// InvariantCulture keeps the decimal point a dot whatever the machine's locale.
			if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return "wait takes seconds";
			Wait(seconds);
			return null;
		default:
			return "commands: show, tap NAME, key Escape, wait SECONDS";
		}
	}

	/// <summary>Runs frames of 1/30 s for that long, or until the game quits.</summary>
	public static void Wait(float seconds)
	{
		// The frame count is rounded: 0.5 s gives 15 frames, 0.01 s gives none, and 0.05 s gives
		// 1.5, which Math.Round takes to the even 2.
		for (int i = 0; i < Math.Round(seconds / FRAME) && !Engine.quitRequested; i++) Engine.RunFrame(FRAME);
	}

	public static void Key(KeyCode key)
	{
		Input.SetKeyUp(key);
		Engine.RunFrame(FRAME);
	}

	static bool OnScreen(GameObject go)
	{
		if (go == null) return false;
		var p = go.transform.position;
		// The bounds are inclusive and use the world position, so on a 480-wide screen x = 240
		// still counts.
		return Math.Abs(p.x) <= Screen.width / 2f && Math.Abs(p.y) <= Screen.height / 2f;
	}

	/// <summary>The finger lifts at the named object for one frame; a button also calls its method.</summary>
	public static string Tap(string name)
	{
		var go = GameObject.Find(name);
		if (!OnScreen(go)) return name + " is not on the screen";
		Input.SetMouseButtonUp(go.transform.position);
		// TryGetValue writes straight into pending, and a name that is not a button leaves it
		// null, so a plain tap also drops any click still waiting.
		GameScene.buttons.TryGetValue(name, out ButtonClicks.pending);
		Engine.RunFrame(FRAME);
		return null;
	}

	public static string Show()
	{
		var screen = new List<string>();
		var front = UIFrontpage.instance;
		if (OnScreen(GameObject.Find("MainMenu")))
			screen.Add(string.Format("menu: level {0}, {1} ({2}), {3}, start: {4}, theme: {5}", front.levelLabel.text, front.brainLabel.text,
				front.brainSprite.spriteName, front.topestLevelLabel.text, front.startGameLabel.text, UIGameModeSwitcher.instance.backgroundSprite.spriteName));
		var hint = UIHint.instance;
		// The hint counts as shown only while its Animation is playing hintIn.
		if (hint.GetComponent<Animation>().playing == "hintIn")
			screen.Add("hint: " + hint.hintLabel.text + (hint.answerSprite.enabled ? " [" + hint.answerSprite.spriteName + "]" : string.Empty));
		var confirm = UIConfirm.instance;
		if (OnScreen(confirm.gameObject))
			screen.Add("confirm: " + confirm.titleLabel.text + " / " + confirm.subtitleLabel.text + (confirm.shareBonusLabel.enabled ? " / " + confirm.shareBonusLabel.text : string.Empty));
		var timer = front.timerGO.GetComponent<UILabel>();
		if (front.timerGO.activeInHierarchy && timer.text != string.Empty) screen.Add("timer: " + timer.text);
		if (OnScreen(GameObject.Find("Calculator"))) screen.Add("calculator: " + GameObject.Find("CalculaorDisplay").GetComponent<UILabel>().text);
		// Find skips inactive objects, so the house ad appears only while its popup is active.
		var houseAd = GameObject.Find("HouseAd");
		if (houseAd != null)
		{
			var image = houseAd.GetComponent<UIHouseAd>().imageTexture.mainTexture;
			screen.Add(string.Format("house ad: image {0}x{1}", image.width, image.height));
		}
		foreach (Transform piece in GameObject.Find("GameStage").transform)
		{
			var seen = Describe(piece.gameObject);
			if (seen != null) screen.Add(string.Format("  {0} [{1}] {2}", piece.name, piece.tag, seen));
		}
		// Only buttons whose objects are active and within the screen bounds are listed.
		screen.Add("buttons: " + string.Join(" ", GameScene.buttons.Keys.Where(b => OnScreen(GameObject.Find(b)))));
		return string.Join("\n", screen);
	}

	/// <summary>What is visible of a piece: a cover hides what is under it, a disabled widget shows nothing.</summary>
	static string Describe(GameObject piece)
	{
		var parts = new List<string>();
		// The piece itself comes first, then its direct children; grandchildren are not examined.
		foreach (var go in new[] { piece.transform }.Concat(piece.transform.Cast<Transform>()).Select(t => t.gameObject))
		{
			var sprite = go.GetComponent<UISprite>();
			// An enabled cover returns at once and drops anything already gathered, so nothing
			// under it shows.
			if (go.tag == "Covers" && sprite.enabled) return "covered";
			if (sprite != null && sprite.enabled) parts.Add(sprite.spriteName);
			var label = go.GetComponent<UILabel>();
			if (label != null && label.enabled && label.text != string.Empty) parts.Add(label.text);
		}
		// null keeps a piece with nothing visible out of Show's list.
		return parts.Count == 0 ? null : string.Join(", ", parts);
	}
}
