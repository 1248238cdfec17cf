/*
 * Keeps a static reference to the component, set in Start, so that static callers such as
 * TriggerTestNotification can reach the instance. The string constants are channel identifiers,
 * and SetNotification takes one of them as its first argument.
 */
using System;
using UnityEngine;
public class AndroidCustomNotificationsManager : MonoBehaviour
{
	/// <summary>
	/// Assigned only in Start, so GetInstance returns null before any instance has started, and a
	/// later instance's Start replaces an earlier one.
	/// </summary>
	private static AndroidCustomNotificationsManager _Instance;
	public const string ANDROID_NOTIF_CHANNEL_GENERAL_INFO = "channel_general_info";
	public const string ANDROID_NOTIF_CHANNEL_ACTION_REMINDER = "channel_action_reminder";
	public const string ANDROID_NOTIF_CHANNEL_WEEKLY_BOX_REMINDER = "channel_weekly_box_reminder";
	public const string ANDROID_NOTIF_CHANNEL_PARTY_REMINDER = "channel_party_reminder";
	// Start is called before the first frame update
	void Start()
	{
		_Instance = this;
	}

	private static AndroidCustomNotificationsManager GetInstance()
	{
		return _Instance;
	}
	public void SetupAllNotifications()
	{
		DateTime dateTimeForNotification = CommonUtility.add7DaysIfLocalDateTimeIsPast(CommonUtility.convertFromFRTZToLocalTZ(CommonUtility.SetTimeInDateTime(CommonUtility.GetNextWeekdayIncludingToday(DateTime.Today, DayOfWeek.Sunday), 11, 44)));


	}
	public static void TriggerTestNotification()
	{

		// Fires ten seconds from now on the party reminder channel, passing null as the repeat
		// interval instead of the default of 7.
		GetInstance().SetNotification(AndroidCustomNotificationsManager.ANDROID_NOTIF_CHANNEL_PARTY_REMINDER, "Test Notification", "Text Description Notification", DateTime.Now.AddSeconds(10), null);
	}
	public int SetNotification(string ANDROID_NOTIF_CHANNEL_TYPE, string Title, string Text, DateTime FireTime, int? daysRepeatInterval = 7)
	{
		return 0;
	}



}
