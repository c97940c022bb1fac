/*
 * Offers static setters for the hint panel's label, color band and answer sprite. PlayAnimation
 * plays "hintIn" or "hintOut" after a short delay.
 */
using System.Collections;
using UnityEngine;

public class UIHint : MonoBehaviour {
	public static UIHint instance;

	public UILabel hintLabel;
	public UISprite colorBandSprite, answerSprite;

	private Animation _animation;

	void Awake() {
		instance = this;
		_animation = GetComponent<Animation>();
	}

	public static void PlayAnimation(bool isShown = true) {
		instance.StartCoroutine(instance.WaitAndPlayAnimationCoroutine(isShown));
	}

	IEnumerator WaitAndPlayAnimationCoroutine(bool isShown = true) {
		yield return new WaitForSeconds(0.1f); // wait until UICenterOnChild
		if (isShown) instance._animation.Play("hintIn");
		else instance._animation.Play("hintOut");
	}

	public static void SetHint(string txt) {
		instance.hintLabel.text = txt;
	}

	public static void SetColorBand(Color color) {
		instance.colorBandSprite.color = color;
	}

	public static void SetAnswer(bool isShown, string spriteName = "") {
		// The sprite name changes only when the sprite is shown, so hiding it keeps the previous
		// name.
		instance.answerSprite.enabled = isShown;
		if (isShown) {
			instance.answerSprite.spriteName = spriteName;
		}
	}
}
