using System;
using UnityEngine;

/// <summary>
/// Lets the game set its local reminders as the player leaves: the event is raised when the app is
/// paused or quits.
/// </summary>
public class NotificationLocalManager : MonoBehaviour
{
	public static event Action scheduleNotificationsEvent;

	void OnApplicationPause( bool isPaused )
	{
		if( isPaused )
			RaiseScheduleNotifications();
	}

	void OnApplicationQuit()
	{
		RaiseScheduleNotifications();
	}

	static void RaiseScheduleNotifications()
	{
		if( scheduleNotificationsEvent != null )
			scheduleNotificationsEvent();
	}

	/// <summary>
	/// Schedules one notification at the given hour on each of the next days, the first at the next
	/// time that hour comes. With cancelScheduled, those scheduled before are dropped first.
	/// </summary>
	public static void ScheduleFixedTimeNotifications( string title, string body, int hour, bool cancelScheduled, int days )
	{
		if( cancelScheduled )
			Phone.CancelAllNotifications();

		DateTime first = DateTime.Now.Date.AddHours( hour );
		if( first <= DateTime.Now )
			first = first.AddDays( 1 );
		for( int i = 0; i < days; i++ )
			Phone.ScheduleNotification( first.AddDays( i ), title, body );
	}
}
