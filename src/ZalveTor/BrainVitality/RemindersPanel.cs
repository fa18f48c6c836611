/*
 * Manages the reminders list. On first activation it rebuilds a row for each stored notification
 * and reschedules it. OnAddReminder adds a row from the radial hour and minute pickers and the
 * am/pm toggle, and OnDeleteReminder cancels a reminder and removes it from both the store and the
 * grid.
 */
using UnityEngine;

namespace ZalveTor.BrainVitality
{
	public class RemindersPanel : BasePanel 
	{
		public RadialTimeButton hours;
		public RadialTimeButton minutes;
		public GameObject timeMenuPrefab;
		public UIGrid timesGrid;
		public UILabel ampmLabel;
		private bool isInitialized = false;
		
		private bool isAm = true;
		public string alertBody = "Enter your Brain Vitality Index.";
		
		protected override void OnActivate()
		{
			if(!this.isInitialized)
			{
				isInitialized = true;
				//cycle through the stored notifications and create a notification entry for each,
				// rescheduling each notification and storing its new ID.
				
				DataManager manager = DataManager.Instance;
				
				// Each entry's old notification is cancelled and Initialize schedules a new one,
				// whose ID is copied back into the stored entry. The rows are not added through
				// AddLocalNotification, so the stored list gains no duplicates.
				foreach (NotificationData data in manager.notifications)
				{
					//cancel currently registered notification.
					EtceteraAndroid.cancelNotification(data.notificationID);
										
					var go = GameObject.Instantiate(timeMenuPrefab) as GameObject;
					if(go)
					{
						go.SetActive(true);
						go.transform.parent = timesGrid.transform;
						go.transform.localScale = Vector3.one;
						timesGrid.AddChild(go.transform);
						timesGrid.Reposition();
						Reminder remind = go.GetComponent<Reminder>();
						remind.Initialize(data.hour, data.minute, data.isAm);
						data.notificationID = remind.nofificationData.notificationID;
					}				
				}
				
				// Saved once after the loop so the new IDs persist.
				manager.SaveData();
			}
		}
		
		public void OnAddReminder()
		{
			var go = GameObject.Instantiate(timeMenuPrefab) as GameObject;
			if(go)
			{
				go.SetActive(true);
				go.transform.parent = timesGrid.transform;
				go.transform.localScale = Vector3.one;
				timesGrid.AddChild(go.transform);
				timesGrid.Reposition();
				Reminder remind = go.GetComponent<Reminder>();
				remind.Initialize(hours.Time, minutes.Time, isAm);
				// Appends the new entry to DataManager and saves it.
				remind.AddLocalNotification(alertBody);
			}
		}
		
		public void OnAmPmButtonPressed()
		{
			isAm = !isAm;
			
			if(isAm)
			{
				ampmLabel.text = "  [b]am[/b][666666] >";
			}
			else 
			{
				ampmLabel.text = "[666666]< [-][b]pm[/b]  ";
			}
		}
		
		public void OnDeleteReminder(GameObject go)
		{
			if(go == null) return;
			
			Reminder reminder = go.GetComponent<Reminder>();
			if(reminder != null)
			{
				reminder.RemoveLocalNotification();

				DataManager manager = DataManager.Instance;
				
				// Only the first entry with the same ID is removed; the break leaves the loop
				// right after the removal, before the enumerator moves on over the changed
				// collection.
				foreach (NotificationData data in manager.notifications)
				{
					if (data.notificationID == reminder.nofificationData.notificationID )
					{
						manager.notifications.Remove(data);
						break;
					}
				}

				manager.SaveData();
				var list = timesGrid.GetChildList();
				list.Remove(reminder.transform);
				NGUITools.Destroy(reminder.gameObject);
				timesGrid.Reposition();
			}
		}
	}
}
