/*
 * Drives a single popup that is shown and hidden by moving it, never by deactivating it. Show
 * opens a confirm with a Yes, Share or Connect button and stores a callback for ConfirmYes.
 * ShowLoading and ShowNotice run once-per-second countdown coroutines that share the static
 * confirmTimeout, and Hide clears that countdown. Every static call goes through instance, so
 * Awake must have run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum ConfirmButton { Yes, Share, Connect }

public class UIConfirm : MonoBehaviour {
	public static UIConfirm instance = null;

	/// <summary>
	/// Show stores this and ConfirmYes runs it; a later Show replaces it, and Hide does not clear
	/// it.
	/// </summary>
	private static EventDelegate.Callback okCallback;
	/// <summary>
	/// Seconds left in the running countdown, shared by the loading and notice loops; zero means
	/// there is no countdown.
	/// </summary>
	private static int confirmTimeout;

	public UILabel titleLabel, subtitleLabel, shareBonusLabel;
	public UISprite fbButtonSprite;
	public GameObject okButtonGO, fbButtonGO, noButtonGO;

	void Awake() {
		instance = this;
	}

	private static void Toggle(bool isShown = true) {
		// Moving the panel 1500 units right hides it while keeping its GameObject active, so
		// coroutines started on instance keep running.
		instance.transform.localPosition = isShown ? Vector3.zero : Vector3.right * 1500f;
	}

	public static void Show(string title, string subtitle, EventDelegate.Callback callBack, ConfirmButton confirmButton = ConfirmButton.Share) {
		Toggle();

		okCallback = callBack;
		instance.titleLabel.text = title;
		instance.subtitleLabel.text = subtitle;
		// The bonus label is shown only in Share mode.
		instance.shareBonusLabel.enabled = confirmButton == ConfirmButton.Share;

		switch (confirmButton) {
		case ConfirmButton.Yes:
			instance.okButtonGO.SetActive(true);
			instance.fbButtonGO.SetActive(false);
			break;
		case ConfirmButton.Share:
			instance.okButtonGO.SetActive(false);
			instance.fbButtonGO.SetActive(true);
			instance.fbButtonSprite.spriteName = "btn_share";
			break;
		case ConfirmButton.Connect:
			instance.okButtonGO.SetActive(false);
			instance.fbButtonGO.SetActive(true);
			instance.fbButtonSprite.spriteName = "btn_connect";
			break;
		}

		instance.noButtonGO.SetActive(true);
	}

	public static void ShowLoading(string title, string subtitle, int timeout = 0) {
		Toggle();

		instance.okButtonGO.SetActive(false);

		// A timeout of zero leaves any earlier confirmTimeout in place and also turns off the
		// failure notice.
		if (timeout > 0) confirmTimeout = timeout;

		instance.StartCoroutine(instance.ShowLoadingCoroutine(title, subtitle, timeout > 0));
	}

	IEnumerator ShowLoadingCoroutine(string title, string subtitle, bool showNoticeOnTimeout = true) {
		// Stops once the OK button is visible, which is how a following ShowNotice ends a running
		// loading loop; ShowLoading hides that button first, so the first pass is not blocked.
		if (okButtonGO.activeSelf)
			yield break;

		titleLabel.text = title;
		// With 3 seconds left, three dots are appended to the subtitle.
		subtitleLabel.text = subtitle + (confirmTimeout > 0 ? new string('.', Mathf.FloorToInt(confirmTimeout)) : string.Empty);
		shareBonusLabel.enabled = false;
		fbButtonGO.SetActive(false);
		noButtonGO.SetActive(false);
		okButtonGO.SetActive(false);

		if (confirmTimeout > 0) {
			yield return new WaitForSeconds(1f);
			// Each pass waits one second, decrements the count, and starts itself again as a new
			// coroutine. At zero it shows a 3-second failure notice when a timeout was given,
			// otherwise it hides.
			if (--confirmTimeout <= 0) {
				confirmTimeout = 0;
				if (showNoticeOnTimeout) ShowNotice(title, subtitle + " failed.", 3);
				else Hide();
				yield break;
			}
			StartCoroutine(ShowLoadingCoroutine(title, subtitle, showNoticeOnTimeout));
		}
	}

	public static void ShowNotice(string title, string subtitle, int timeout = 0) {
		Toggle();

		if (timeout > 0) confirmTimeout = timeout;

		instance.StartCoroutine(instance.ShowNoticeCoroutine(title, subtitle));
	}

	IEnumerator ShowNoticeCoroutine(string title, string subtitle) {
		titleLabel.text = title;
		// NGUI color markup shows the seconds left in red, for example " [FF0000](2)[-]".
		subtitleLabel.text = subtitle + (confirmTimeout > 0 ? " [FF0000](" + confirmTimeout + ")[-]" : string.Empty);
		shareBonusLabel.enabled = false;
		fbButtonGO.SetActive(false);
		noButtonGO.SetActive(false);
		okButtonGO.SetActive(true);

		if (confirmTimeout > 0) {
			yield return new WaitForSeconds(1f);
			// With a timeout of 2, the notice shows (2), then (1), and hides after two seconds.
			if (--confirmTimeout <= 0) {
				Hide();
				yield break;
			}
			StartCoroutine(ShowNoticeCoroutine(title, subtitle));
		}
	}

	#region events

	public void ConfirmYes() {
		// Hide runs before the callback, so a callback that opens another popup is not hidden
		// afterwards.
		Hide();
		if (okCallback == null) return;
		var eventDelegateList = new List<EventDelegate>();
		eventDelegateList.Add(new EventDelegate(okCallback));
		EventDelegate.Execute(eventDelegateList);
	}

	public void ConfirmNo() {
		Hide();
	}

	public void ShareToFacebook() {
		Hide();
		GameManager.ShareToFacebook();
	}

	#endregion

	public static void Hide() {
		// Clearing the count makes any countdown that is still waiting end at its next step
		// instead of starting again.
		confirmTimeout = 0;
		Toggle(false);
	}
}
