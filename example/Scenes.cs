// The project's scenes, built in code: only the objects and references that the scripts look up
// or bind, each object with a unique name. Engine scenes and art are not written.
using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using ZalveTor.BrainVitality;

namespace Example
{
	public static class Scenes
	{
		/// <summary>Points the services at the server on this machine and the save file at the folder.</summary>
		public static void Setup(int port, string dataFolder)
		{
			BVIService.Schema = "http";
			BVIService.Host = "127.0.0.1:" + port;
			// CreateDirectory also returns a folder that already exists, and FullName makes the
			// save path absolute, so a relative folder name is resolved once against the working
			// directory.
			Application.persistentDataPath = Directory.CreateDirectory(dataFolder).FullName;
		}

		/// <summary>
		/// Main calls this outside its try, so an unknown scene name ends the program with the
		/// ArgumentException.
		/// </summary>
		public static void Build(string scene)
		{
			if (scene == "app") App();
			else if (scene == "services") Services();
			else if (scene == "lines") Lines();
			else throw new ArgumentException("Unknown scene " + scene + ": app, services or lines");
		}

		/// <summary>
		/// The parent may be any component, a Transform included. The position is set after
		/// parenting, so x and y are local to the parent.
		/// </summary>
		static GameObject Make(string name, Component parent = null, float x = 0, float y = 0)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.parent = parent.transform;
			go.transform.localPosition = new Vector3(x, y, 0);
			return go;
		}

		static T Add<T>(string name, Component parent, float x = 0, float y = 0) where T : Component
		{
			return Make(name, parent, x, y).AddComponent<T>();
		}

		/// <summary>
		/// Every panel object gets a UIPanel: GoTo reads it from the target, and Show hides a
		/// panel's subtree when it is disabled.
		/// </summary>
		static T Panel<T>(string name) where T : BasePanel
		{
			GameObject go = Make(name);
			go.AddComponent<UIPanel>();
			return go.AddComponent<T>();
		}

		static T Touchable<T>(string name, Component parent) where T : Component
		{
			T widget = Add<T>(name, parent);
			widget.gameObject.AddComponent<Collider>();
			return widget;
		}

		/// <summary>
		/// The UILabel goes on the same object as the UIInput, not on a child.
		/// </summary>
		static UIInput Input(string name, Component parent)
		{
			UIInput input = Touchable<UIInput>(name, parent);
			input.gameObject.AddComponent<UILabel>();
			return input;
		}

		/// <summary>
		/// The target must have been built by Panel, since the button reads the target's UIPanel.
		/// </summary>
		static void GoTo(string name, Component parent, BasePanel target)
		{
			Touchable<UIButton>(name, parent).gameObject.AddComponent<ButtonGoToPanel>().panel = target.GetComponent<UIPanel>();
		}

		static RadialTimeButton TimeDial(string name, Component parent, float x)
		{
			// The handle sits 100 units above the dial it turns around, and all four parts share
			// the same x. The suffixes keep names unique, for example Hours Handle and Minutes
			// Handle.
			RadialTimeButton handle = Add<RadialTimeButton>(name + " Handle", parent, x, 100);
			handle.rotateAround = Make(name + " Dial", parent, x, 0).transform;
			handle.radialFillSprite = Add<UISprite>(name + " Fill", parent, x);
			handle.label = Add<UILabel>(name + " Label", parent, x);
			return handle;
		}

		public static void App()
		{
			Make("FacebookManager").AddComponent<FacebookManager>();
			Make("DataManager").AddComponent<DataManager>();
			GameManager game = Make("GameManager").AddComponent<GameManager>();
			// topMenu is also the parent of the indicators and top buttons. It is passed by its
			// transform because Make takes a Component.
			GameObject top = game.topMenu = Make("Top Menu");
			game.profileIndicator = Add<UISprite>("Profile Indicator", top.transform);
			game.homeIndicator = Add<UISprite>("Home Indicator", top.transform);
			game.graphIndicator = Add<UISprite>("Graph Indicator", top.transform);
			Touchable<UIButton>("Update VI Button", top.transform).gameObject.AddComponent<UpdateVIButton>();

			BasePanel splash = Panel<BasePanel>("Panel Splash"), login = Panel<BasePanel>("Panel Login");
			SignupPanel signup = Panel<SignupPanel>("Panel Signup");
			BasePanel update = Panel<BasePanel>("Panel Index Update");
			SharePanel share = Panel<SharePanel>("Panel Share");
			ProfilePanel profile = Panel<ProfilePanel>("Panel Profile");
			BasePanel history = Panel<BasePanel>("Panel History"), lifestyle = Panel<BasePanel>("Panel Lifestyle");
			RemindersPanel reminders = Panel<RemindersPanel>("Panel Reminders");
			SidebarPanel sidebar = Panel<SidebarPanel>("Sidebar");
			// Panel objects are roots rather than children of one object, so Show prints each one
			// at the top level.
			game.applicationPanels.AddRange(new BasePanel[] { splash, login, signup, update, share, profile, history, lifestyle, reminders, sidebar });

			GoTo("Signup Button", splash, signup);
			GoTo("Login Button", splash, login);
			GoTo("Profile Button", top.transform, profile);
			GoTo("History Button", top.transform, history);

			signup.userEmail = Input("Email Input", signup);
			signup.userPassword = Input("Password Input", signup);
			signup.userPasswordCheck = Input("Password Check Input", signup);
			signup.errorLabel = Add<UILabel>("Signup Error", signup);
			signup.dispalyOnLogin = update;
			signup.signupButton = Touchable<UIButton>("Signup Submit", signup);
			signup.cancelButton = Touchable<UIButton>("Signup Cancel", signup);
			signup.rememberEmail = Touchable<UIToggle>("Remember Email", signup);
			signup.rememberPassword = Touchable<UIToggle>("Remember Password", signup);
			signup.loadingAnimation = Add<UISprite>("Signup Loading", signup);

			// Only the handle is offset, 100 above the dial centre; the other feeling parts sit at
			// the panel's origin.
			RadialFeelingButton feeling = Add<RadialFeelingButton>("Feeling Handle", update, 0, 100);
			feeling.rotateAround = Make("Feeling Dial", update).transform;
			feeling.radialFillSprite = Add<UISprite>("Feeling Fill", update);
			feeling.label = Add<UILabel>("Feeling Score", update);
			feeling.faceIconAnimation = Add<UISpriteAnimation>("Feeling Face", update);
			feeling.feelingLabel = Add<UILabel>("Feeling Label", update);
			feeling.submitButton = Touchable<UIButton>("Submit Button", update);
			// The submit button's script gets the same RadialFeelingButton that was just wired up.
			feeling.submitButton.gameObject.AddComponent<SubmitScoreButton>().radialSlider = feeling;

			share.currentBVILabel = Add<UILabel>("Share Score", share);
			// score is the label's own object, so deactivating it also hides the current score
			// label.
			share.score = share.currentBVILabel.gameObject;
			share.averageBVILabel = Add<UILabel>("Share Average", share);
			share.recommendationLabel = Add<UILabel>("Recommendation", share);
			share.image = Add<UITexture>("Recommendation Image", share);
			share.loadingAnimation = Add<UISprite>("Share Loading", share);
			share.connectionError = Make("Connection Error", share);
			share.header = Make("Share Header", share);
			share.twitterButton = Touchable<UIButton>("Twitter Button", share).gameObject;
			share.fbButton = Touchable<UIButton>("Facebook Share Button", share).gameObject;

			profile.usernameLabel = Add<UILabel>("Username", profile);
			profile.usernameInput = Input("Username Input", profile);
			profile.profilePic = Add<UITexture>("Profile Picture", profile);
			// The picture is built in code at 128 by 128, since no art is loaded.
			profile.defaultProfilePic = new Texture2D(128, 128) { name = "Default Profile Picture" };
			profile.todaysScoreLabel = Add<UILabel>("Todays Score", profile);
			profile.todaysScoreRadialFill = Add<UISprite>("Todays Score Fill", profile);
			// Touchable<UILabel> puts the collider on the label itself. The starting text is set
			// here because a UILabel begins empty.
			profile.facebookLoginButtonLabel = Touchable<UILabel>("Facebook Login Button", profile);
			profile.facebookLoginButtonLabel.text = "Facebook Login";
			profile.sidebarFacebookLoginButtonLabel = Add<UILabel>("Sidebar Facebook Label", sidebar);

			// Reads the same data.json from the program folder that the server answers from, so
			// the lifestyle options match the server's ProfileItems. Two items with one ItemName
			// would give two objects with the same name.
			JsonNode data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
			foreach (JsonNode item in data["ProfileItems"].AsArray())
			{
				string name = (string)item["ItemName"];
				UIButton button = Touchable<UIButton>("Option " + name, lifestyle);
				// The toggle sits on the button's object, so tap "Option <name>" OnClick flips its
				// value.
				button.gameObject.AddComponent<UIToggle>();
				game.profileOptions.Add(new ProfileOption { optionButton = button, datasetName = name });
			}

			// The hours dial is placed at x -150 and the minutes dial at x 150. Only the hours
			// dial clears isMinutes; the minutes dial keeps the field's initial value.
			reminders.hours = TimeDial("Hours", reminders, -150);
			reminders.hours.isMinutes = false;
			reminders.minutes = TimeDial("Minutes", reminders, 150);
			reminders.timesGrid = Add<UIGrid>("Times Grid", reminders);
			reminders.ampmLabel = Add<UILabel>("AmPm Label", reminders);
			// In NGUI markup this shows am in bold, followed by a grey arrow.
			reminders.ampmLabel.text = "  [b]am[/b][666666] >";
			// The template is deactivated after its components are added, so Show skips it. Its
			// Reminder's label is the UILabel on the same object.
			GameObject prefab = reminders.timeMenuPrefab = Make("Reminder", reminders);
			prefab.AddComponent<Reminder>().label = prefab.AddComponent<UILabel>();
			prefab.SetActive(false);

			sidebar.anchor = sidebar.gameObject.AddComponent<UIAnchor>();
			Touchable<UIButton>("Reminders Button", sidebar).gameObject.AddComponent<RemindersButton>();
		}

		public static void Services()
		{
			Make("Service Broker").AddComponent<TestServiceBroker>();
			Make("Sign Up Test").AddComponent<TestSignUp>();
		}

		public static void Lines()
		{
			GameObject main = Make("Main Camera");
			// The camera must be placed before the ScreenToWorldPoint calls below, which go
			// through its transform.
			main.transform.position = new Vector3(0, 0, -10);
			Camera camera = main.AddComponent<Camera>();
			// The shader is made in code with only a name, since no assets are loaded.
			main.AddComponent<LinesGL>().shader = new Shader { name = "Lines" };
			main.AddComponent<EnableCameraDepthInForward>();

			GameObject second = Make("Viewport Camera");
			second.AddComponent<Camera>();
			UIViewport viewport = second.AddComponent<UIViewport>();
			// sourceCamera is the Main Camera, not the camera on this object.
			viewport.sourceCamera = camera;
			viewport.topLeft = Make("Viewport Top Left").transform;
			// Depth 10 from a camera at z -10 looking along +z puts both corners on the z = 0
			// plane. Screen y counts upward, so the top left at y 500 lies above the bottom right
			// at y 200, and x 100 lies left of x 300.
			viewport.topLeft.position = camera.ScreenToWorldPoint(new Vector3(100, 500, 10));
			viewport.bottomRight = Make("Viewport Bottom Right").transform;
			viewport.bottomRight.position = camera.ScreenToWorldPoint(new Vector3(300, 200, 10));
		}
	}
}
