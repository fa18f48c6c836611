/*
 * Keeps its UIAnchor enabled only while the sidebar is active, and opens the lifestyle panel from
 * its button.
 */
namespace ZalveTor.BrainVitality
{
	public class SidebarPanel : BasePanel 
	{
		public UIAnchor anchor;
		
		protected override void Start()
		{
			base.Start();
			anchor.enabled = false;
		}
		
		protected override void OnActivate()
		{
			anchor.enabled = true;
		}
		
		protected override void OnDeactivate()
		{
			anchor.enabled = false;
		}
		
		public void OnLifestyleButtonClicked()
		{
			GameManager.Instance.SwitchPanel("Panel Lifestyle");
		}
	}
}
