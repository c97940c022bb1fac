// Stand-in for the phone's native services that the game's EtceteraComboManager and
// NotificationLocalManager reach (the toast, the store-review prompt, local notifications): it
// prints what the phone would show and keeps the scheduled notifications. Not a device.
using System;
using System.Collections.Generic;

public static class Phone
{
	public static List<KeyValuePair<DateTime, string>> scheduledNotifications = new List<KeyValuePair<DateTime, string>>();

	public static void ShowToast(string text, bool isLong) { Console.WriteLine("[toast] " + text); }

	public static void AskForReview(string title, string message) { Console.WriteLine("[review prompt] " + title + " - " + message); }

	public static void ScheduleNotification(DateTime when, string title, string body)
	{
		scheduledNotifications.Add(new KeyValuePair<DateTime, string>(when, title + " - " + body));
		Console.WriteLine("[notification scheduled] " + when.ToString("yyyy-MM-dd HH:mm") + " " + title + " - " + body);
	}

	public static void CancelAllNotifications()
	{
		scheduledNotifications.Clear();
		Console.WriteLine("[notifications cancelled]");
	}
}
