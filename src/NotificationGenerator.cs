/*
 * Schedules local notifications when the app loses focus and cancels all of them when it starts or
 * regains focus. Scheduling is skipped entirely if the player turned notifications off, the skip
 * flag is set, or a level is being played. Otherwise it may add a chest-ready alert and always
 * adds a next-day and a three-day reminder.
 */
using System;
using UnityEngine;

public class NotificationGenerator : MonoBehaviour
{
	private void Awake()
	{
		// Clears anything left from a previous session before new alerts are scheduled on the next
		// focus loss.
		PluginManager.CancelAllNotifications();
	}

	private void OnApplicationFocus(bool focus)
	{
		if (!focus)
		{
			if (!SaveManager.Data.allowLocalNotifications)
			{
				return;
			}
			if (SaveManager.Data.skipSchedulingThisTime)
			{
				return;
			}
			if (Constants.Instance.playerIsInLevel)
			{
				return;
			}
			
			var timeChestStarted = SaveManager.Data.chestData.timeChestStartedOpening;
			// A chest alert needs both a recorded opening start time and at least one chest; the
			// first chest's type picks the normal or special opening time.
			if (!String.IsNullOrEmpty(timeChestStarted) && SaveManager.Data.chestData.availableChests.Count > 0)
			{
				int timeRemainingChest = TimeKeeper.Instance.SecondsRemaining(
					timeChestStarted,
					SaveManager.Data.chestData.availableChests[0].chestType == ChestType.Normal.ToString() ? Constants.Config.chestData.normalChestSecondsToOpen : Constants.Config.chestData.specialChestSecondsToOpen
				);
				// A chest that has already finished opening gets no alert.
				if (timeRemainingChest > 0)
				{
					PluginManager.SendNotification(
						new TimeSpan(0, 0, timeRemainingChest),
						String.Empty,
						Loc.Get(218),
						new Color32(255, 68, 68, 255),
						true,
						true,
						true,
						"app_icon",
						"boing",
						this,
						"Returned to game to open chest"
					);
				}
			}

			//first free coin daily notification
			var serverNow   = TimeKeeper.Instance.GetLegitServerNowTime();
			// Keeps the current minute and second but moves the hour to 22 on the next day; e.g.
			// at 15:40:10 the alert fires at 22:40:10 tomorrow, 31 hours later.
			var notificationTime   = serverNow.AddDays(1);
			notificationTime = new DateTime(notificationTime.Year, notificationTime.Month, notificationTime.Day, 22, notificationTime.Minute, notificationTime.Second);
			var delay       = notificationTime - serverNow;
			PluginManager.SendNotification(
				delay,
				String.Empty,
				Loc.Get(219),
				new Color32(255, 68, 68, 255),
				true,
				true,
				true,
				"app_icon",
				"boing",
				this,
				"Returned to game for daily reward"
			);

			//72h notification - returning player
			notificationTime   = serverNow.AddDays(3);
			// Same rule three days ahead at hour 13; from 15:40:10 the delay is 70 hours.
			notificationTime = new DateTime(notificationTime.Year, notificationTime.Month, notificationTime.Day, 13, notificationTime.Minute, notificationTime.Second);
			delay           = notificationTime - serverNow;
			PluginManager.SendNotification(
				delay,
				String.Empty,
				Loc.Get(220),
				new Color32(255, 68, 68, 255),
				true,
				true,
				true,
				"app_icon",
				"boing",
				this,
				"Returned to game for 72 hour notif"
			);
		}
		else
		{
			// Regaining focus removes every pending alert, including the ones just scheduled on
			// losing focus.
			PluginManager.CancelAllNotifications();
		}
	}

	public void OnAction(string identifier)
	{
	}
}
