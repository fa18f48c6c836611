/*
 * Runs the app's panel navigation. GameManager keeps a list of BasePanel objects and the index of
 * the current panel. It switches panels by GameObject name, hides the top menu on the entry
 * screens, and moves a highlight among three tab indicators. It also opens and closes a sidebar
 * panel over the current one, and keeps lifestyle toggle buttons in step with DataManager's
 * per-dataset flags. Start sets currentPanel and deactivates every panel except the first one
 * shown, so it must run before SwitchPanel or OnMenuButton.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZalveTor.BrainVitality
{
	/// <summary>
	/// Pairs a UI button with the dataset name that serves as its key in DataManager.
	/// </summary>
	[System.Serializable]
	public class ProfileOption
	{
		public UIButton optionButton;
		public string datasetName;
		
		public ProfileOption()
		{
			optionButton = null;
			datasetName = string.Empty;
		}
	}

	public class GameManager : MonoBehaviour
	{
		public Camera uiCamera;
		public GameObject topMenu;
		public List<BasePanel> applicationPanels = new List<BasePanel>();
		public List<ProfileOption> profileOptions = new List<ProfileOption>();
		public int initialPanel;
		public string menuPanelName = "Sidebar";
		public UISprite profileIndicator;
		public UISprite homeIndicator;
		public UISprite graphIndicator;
		private int currentPanel;

		private static GameManager instance = null;
		
		/// <summary>
		/// Cached scene lookup by the name "GameManager", the same pattern as
		/// FacebookManager.Instance.
		/// </summary>
		public static GameManager Instance 
		{
			get
			{
				if(instance == null)
				{
					GameObject tmpObj = GameObject.Find("GameManager");
					if (tmpObj != null)
					{
						instance = tmpObj.GetComponent<GameManager>();
					}
				}
				
				return instance;
			}
		}
		
		void Start()
		{
			currentPanel = initialPanel;
			
			// An out-of-range start index falls back to 0. For example, initialPanel 5 with three
			// panels shows panel 0.
			if(currentPanel >= applicationPanels.Count)
			{
				currentPanel = 0;
			}

			foreach(BasePanel bp in applicationPanels)
			{
				bp.Deactivate();
			}

			applicationPanels[currentPanel].Activate();
			topMenu.SetActive(false);

			// Stored selections become toggles marked to start active, so the buttons reflect
			// saved choices.
			foreach(ProfileOption option in profileOptions)
			{
				if(DataManager.Instance.IsProfileOptionEnabled(option.datasetName))
				{
					UIToggle optionToggle = option.optionButton.gameObject.GetComponent<UIToggle>();
					if(optionToggle != null)
					{
						optionToggle.startsActive = true;
					}
				}
			}
		}
		
		void Update()
		{
			// Escape, which is also the Android back key, quits from the splash panel and
			// otherwise returns to it.
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(applicationPanels[currentPanel].name.CompareTo("Panel Splash") == 0)
				{
					Application.Quit();
				}
				else
				{
					SwitchPanel("Panel Splash");
				}
			}
		}
		
		public void SwitchPanel(string panelName)
		{
			// Global data is requested before any switch if it has not loaded yet.
			if(DataManager.Instance.GlobalDataLoaded == false)
			{
				DataManager.Instance.GetGlobalData();
			}

			// If no panel has the requested name, the current panel stays active, but the menu and
			// indicator steps below still run.
			for(int cnt = 0; cnt < applicationPanels.Count; cnt++)
			{
				if(string.Compare(applicationPanels[cnt].gameObject.name,panelName) == 0)
				{
					applicationPanels[currentPanel].Deactivate();
					applicationPanels[cnt].Activate();
					currentPanel = cnt;
					break;
				}
			}

			// Checks the panel that is actually current, while the indicator checks below use the
			// requested name.
			if(applicationPanels[currentPanel].name.CompareTo("Panel Login") == 0 ||
			   applicationPanels[currentPanel].name.CompareTo("Panel Signup") == 0 ||
			   applicationPanels[currentPanel].name.CompareTo("Panel Splash") == 0)
			{
				topMenu.SetActive(false);
			}
			else
			{
				topMenu.SetActive(true);
			}

			// Only these three names move the indicator highlight. Any other name leaves the
			// indicators as they were.
			if(panelName.CompareTo("Panel Profile") == 0)
			{
				profileIndicator.enabled = true;
				homeIndicator.enabled = false;
				graphIndicator.enabled = false;
			}
			if(panelName.CompareTo("Panel Index Update") == 0)
			{
				profileIndicator.enabled = false;
				homeIndicator.enabled = true;
				graphIndicator.enabled = false;
			}
			if(panelName.CompareTo("Panel History") == 0)
			{
				profileIndicator.enabled = false;
				homeIndicator.enabled = false;
				graphIndicator.enabled = true;
			}
		}
		
		/// <summary>
		/// Opens or closes the sidebar over the current panel without changing currentPanel. The
		/// current panel's input is disabled while the sidebar is open.
		/// </summary>
		public void OnMenuButton()
		{
			for(int cnt = 0; cnt < applicationPanels.Count; cnt++)
			{	
				if(string.Compare(applicationPanels[cnt].gameObject.name,menuPanelName) == 0)
				{
					if(applicationPanels[cnt].IsActive == true)
					{
						applicationPanels[cnt].Deactivate();
						applicationPanels[currentPanel].EnableInput();
					}
					else
					{
						applicationPanels[cnt].Activate();
						applicationPanels[currentPanel].DisableInput();
					}

					break;
				}
			}
		}

		/// <summary>
		/// Flips the stored flag of every option whose button is the sender.
		/// </summary>
		public void OnLifestyleButtonPressed(UIButton sender)
		{
			foreach(ProfileOption option in profileOptions)
			{
				if(option.optionButton == sender)
				{
					bool selectionStatus = DataManager.Instance.IsProfileOptionEnabled(option.datasetName);
					DataManager.Instance.SetProfileOption(option.datasetName, !selectionStatus);
				}
			}
		}

		/// <summary>
		/// Only navigates back to the splash panel and does not log out of Facebook.
		/// </summary>
		public void Logout()
		{
			SwitchPanel("Panel Splash");
		}

		public void GoToWebpage()
		{
			EtceteraAndroid.showWebView("http://www.product-site.example");
		}
	}
}
