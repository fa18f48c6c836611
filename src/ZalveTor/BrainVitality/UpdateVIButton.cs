/*
 * Tells the GameManager to show the panel named "Panel Index Update" when the button handler is
 * called.
 */
namespace ZalveTor.BrainVitality {

	using UnityEngine;
	
	public class UpdateVIButton : MonoBehaviour {
		public void OnButtonClicked () {
			GameManager.Instance.SwitchPanel("Panel Index Update");
		}
	}
}
