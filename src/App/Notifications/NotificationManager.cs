/*
 * Keeps an in-memory list of scheduled local notifications. SendWithAppIcon appends one entry due
 * at the current local time plus the delay, and CancelAll empties the whole list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App.Notifications
{
	/// <summary>
	/// 기기 로컬 알림 예약. 기기 알림 창이 없는 곳에서는 예약 목록만 가진다.
	/// </summary>
	public static class NotificationManager
	{
		public class Notification
		{
			public DateTime time;
			public string title;
			public string message;
			public Color color;
			public NotificationIcon icon;
		}

		private static List<Notification> pending = new List<Notification>();

		public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
		{
			Notification notification = new Notification();
			// Local clock time, so a 30-minute delay requested at 12:00 is due at 12:30; entries
			// are appended unsorted, and duplicates are kept.
			notification.time = DateTime.Now + delay;
			notification.title = title;
			notification.message = message;
			notification.color = smallIconColor;
			notification.icon = smallIcon;
			pending.Add(notification);
		}

		public static void CancelAll()
		{
			pending.Clear();
		}
	}
}
