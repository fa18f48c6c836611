/*
 * Backs one row of the reminder list. Initialize shows the chosen 12-hour time, converts it to
 * today's or tomorrow's 24-hour time and schedules an Android notification for it, keeping the
 * returned ID in nofificationData. AddLocalNotification then stores that data in DataManager, and
 * RemoveLocalNotification cancels the scheduled notification by its ID.
 */
using UnityEngine;

namespace ZalveTor.BrainVitality
{
	public class Reminder : MonoBehaviour 
	{
		public UILabel label;
		public System.DateTime notifTime;
		[HideInInspector]
		public NotificationData nofificationData = new NotificationData();
		
		public void Initialize(int hour, int minute, bool isAM)
		{
			Debug.Log( string.Format("Initializing notification list entry: {0:00}:{1:00} {2}", hour, minute, isAM));
			string ampm;
			if (isAM)
			{
				ampm = "am";
			}
			else
			{
				ampm= "pm";
			}
			if(label)
			{
				// Hour 0 is shown as 12.
				if (hour == 0)
				{
					label.text = string.Format("12:{0:00} {1}", minute, ampm);
				}
				else 
				{
					label.text = string.Format("{0:00}:{1:00} {2}", hour, minute, ampm);
				}
			}
			
			// Stores the 12-hour value as passed, before the conversion below.
			nofificationData.hour = hour;
			
			// 12-hour to 24-hour: 12 am gives 0, 12 pm gives 12, 3 pm gives 15.
			if (hour == 12)
			{
				hour = 0;
			}
			
			if (!isAM)
			{
				hour += 12;
			}
			
			System.DateTime currentTime = System.DateTime.Now;
			notifTime = new System.DateTime(currentTime.Year, currentTime.Month, currentTime.Day, hour, minute, 0);		
			// A time already past today is the same time tomorrow.
			if (notifTime < currentTime)
			{
				notifTime = notifTime.AddDays(1);
			}
			nofificationData.minute = minute;
			nofificationData.isAm = isAM;
			
			// Delay in seconds until the time, e.g. 90 minutes ahead gives 5400.
			System.TimeSpan t = notifTime - currentTime;
			nofificationData.notificationID = EtceteraAndroid.scheduleNotification(System.Convert.ToInt64( t.TotalSeconds ), 
						  								"Brain Vitality Index", 
						  								"Time to check your BVI", 
						  								"How are you feeling now? Update your Brain Vitality Index.", 
						  								"");
		}
		
		public void AddLocalNotification(string alertBody)
		{						
			Debug.Log( string.Format("Setting notification for {0}", notifTime.ToString()));			
			DataManager.Instance.notifications.Add(nofificationData);
			DataManager.Instance.SaveData();
		}
		
		public void RemoveLocalNotification()
		{
			Debug.Log(string.Format("Removing notification for {0}", notifTime.ToString()));
			EtceteraAndroid.cancelNotification(nofificationData.notificationID);
		}
	}
}
