/*
 * Opens the reminders panel when its button is clicked.
 */
using UnityEngine;

namespace ZalveTor.BrainVitality
{
	public class RemindersButton : MonoBehaviour {

		
		public void OnButtonClicked()
		{
			GameManager.Instance.SwitchPanel("Panel Reminders");
		}
	}
}
