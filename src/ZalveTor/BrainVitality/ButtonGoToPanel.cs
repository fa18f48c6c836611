/*
 * On click, passes the assigned panel's GameObject name to GameManager.Instance.SwitchPanel; a
 * null panel does nothing.
 */
using UnityEngine;

namespace ZalveTor.BrainVitality
{
    public class ButtonGoToPanel : MonoBehaviour
    {

        public UIPanel panel;
       
		public void OnButtonClicked()
		{     
            if(panel != null)
			    GameManager.Instance.SwitchPanel(panel.gameObject.name);
		}

    }
}
