// Stand-in for Prime31 Etcetera (Android local notifications) and Prime31.Utils: no Android here, the scheduled notifications are kept in a list and printed.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Prime31
{
	public class AndroidNotificationConfiguration
	{
		public long secondsFromNow;
		public string title, subtitle, tickerText, smallIcon, largeIcon;
		public int notificationId;

		public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
		{
			this.secondsFromNow = secondsFromNow;
			this.title = title;
			this.subtitle = subtitle;
			this.tickerText = tickerText;
		}
	}

	public static class EtceteraAndroid
	{
		public static List<AndroidNotificationConfiguration> scheduledNotifications = new List<AndroidNotificationConfiguration>();
		static int lastId;

		public static int scheduleNotification(AndroidNotificationConfiguration config)
		{
			config.notificationId = ++lastId;
			scheduledNotifications.Add(config);
			Debug.Log("[notification] #" + config.notificationId + " in " + config.secondsFromNow + "s: " + config.title + " - " + config.subtitle);
			return config.notificationId;
		}

		public static void cancelNotification(int notificationId)
		{
			scheduledNotifications.RemoveAll(n => n.notificationId == notificationId);
			Debug.Log("[notification] cancel #" + notificationId);
		}

		public static void cancelAllNotifications()
		{
			scheduledNotifications.Clear();
			Debug.Log("[notification] cancel all");
		}
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(JsonConvert.SerializeObject(obj));
		}
	}
}
