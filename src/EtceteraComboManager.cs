using UnityEngine;

/// <summary>
/// Wraps the phone's native dialogs: the store-review prompt and the toast.
/// </summary>
public static class EtceteraComboManager
{
	private const string PREF_LAUNCH_COUNT = "LaunchCount";
	private const int LAUNCH_ASK_REVIEW = 5;

	/// <summary>
	/// Counts this launch and asks for a review on launch LAUNCH_ASK_REVIEW.
	/// </summary>
	public static void ScheduleAskForReview()
	{
		int launches = PlayerPrefs.GetInt( PREF_LAUNCH_COUNT, 0 ) + 1;
		PlayerPrefs.SetInt( PREF_LAUNCH_COUNT, launches );
		if( launches == LAUNCH_ASK_REVIEW )
			AskForReview();
	}

	public static void AskForReview()
	{
		Phone.AskForReview( "Enjoying the game?", "Please rate it in the store." );
	}

	public static void ShowToast( string text, bool isLong )
	{
		Phone.ShowToast( text, isLong );
	}
}
