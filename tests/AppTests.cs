/*
 * Drives the "app" scene as a user would, through Scene.Do scripts of taps, key presses, drags and
 * typed text. Each test then checks the active panels, label texts, saved settings and the console
 * log kept in Scene.Log. After calls that reach the web service, the tests call
 * Example.Shell.Settle before reading results. Scene.Open returns a folder, and passing that
 * folder to a later Scene.Open reopens the app on the same data. That is how tests check that
 * names, options, pictures and reminders persist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BigGustave;
using UnityEngine;
using Xunit;
using ZalveTor.BrainVitality;

public class AppTests
{
	static GameManager Game { get { return GameManager.Instance; } }

	[Fact]
	public void StartsOnSplashAndNavigates()
	{
		Scene.Open("app");
		Assert.Equal(new[] { "Panel Splash" }, Scene.ActivePanels());
		Assert.False(Scene.Get<Transform>("Top Menu").gameObject.activeSelf);
		Assert.Equal(3, DataManager.Instance.LifestyleOptions.Count);
		// The heading list may hold null entries; the predicate counts only the ten non-null ones.
		Assert.Equal(10, DataManager.Instance.FeelingHeadings.Count(f => f != null));
		Assert.Equal("http://www.product-site.example", FacebookManager.Instance.FeedLink);

		Scene.Do("tap \"Signup Button\" OnButtonClicked");
		Assert.Equal(new[] { "Panel Signup" }, Scene.ActivePanels());
		Scene.Do("key Escape", "tap \"Login Button\" OnButtonClicked");
		Assert.Equal(new[] { "Panel Login" }, Scene.ActivePanels());
		// The menu button toggles the sidebar: the first tap adds "Sidebar" to the active panels
		// and the second removes it.
		Scene.Do("tap GameManager OnMenuButton");
		Assert.Equal(new[] { "Panel Login", "Sidebar" }, Scene.ActivePanels());
		Scene.Do("tap GameManager OnMenuButton");
		Assert.Equal(new[] { "Panel Login" }, Scene.ActivePanels());

		string[] buttons = { "Profile Button", "Update VI Button", "History Button" };
		string[] indicators = { "Profile Indicator", "Home Indicator", "Graph Indicator" };
		// Each bottom button must show the top menu and light exactly one indicator, the one at
		// the same index. Assert.Single fails if none or several are enabled.
		for (int i = 0; i < buttons.Length; i++)
		{
			Scene.Do("tap \"" + buttons[i] + "\" OnButtonClicked");
			Assert.True(Scene.Get<Transform>("Top Menu").gameObject.activeSelf);
			Assert.Equal(indicators[i], Assert.Single(indicators, name => Scene.Get<UISprite>(name).enabled));
		}
		// History was the last button in the loop, so its panel is the only one shown.
		Assert.Equal(new[] { "Panel History" }, Scene.ActivePanels());
		Scene.Do("tap GameManager Logout");
		Assert.Equal(new[] { "Panel Splash" }, Scene.ActivePanels());
		Assert.False(Scene.Get<Transform>("Top Menu").gameObject.activeSelf);
		// The flag is checked false first, so the Escape press on the splash panel is what sets
		// it.
		Assert.False(Application.quitRequested);
		Scene.Do("key Escape");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void SignUpChecksItsFieldsAndRemembersTheUser()
	{
		Scene.Open("app");
		// Each key is the error expected for the email, password and repeated password given. The
		// cases are an address without '@', an empty password, and two passwords that differ.
		var cases = new Dictionary<string, string[]>
		{
			["Enter your email address"] = new[] { "not-an-email", "pw", "pw" },
			["Enter a password"] = new[] { "a@mail.example", "", "" },
			["Passwords do not match"] = new[] { "a@mail.example", "pw", "px" },
		};
		foreach (var c in cases)
		{
			Scene.SignUp(c.Value[0], c.Value[1], c.Value[2]);
			Assert.Equal(c.Key, Scene.Text("Signup Error"));
			Assert.Equal(new[] { "Panel Signup" }, Scene.ActivePanels());
		}

		// A fresh GUID makes an address no earlier run used, so this sign-up is not refused as
		// taken.
		string email = "new" + Guid.NewGuid().ToString("N") + "@mail.example";
		Scene.Do("tap \"Signup Button\" OnButtonClicked", "type \"Email Input\" " + email, "type \"Password Input\" secret",
			"type \"Password Check Input\" secret", "tap \"Remember Email\" OnClick", "tap \"Remember Password\" OnClick",
			"tap \"Panel Signup\" OnSignupButtonPressed");
		Assert.Equal(new[] { "Panel Index Update" }, Scene.ActivePanels());
		Assert.Equal(email, DataManager.Instance.Settings.RememberedEmail);
		// The remembered password is not the typed "secret" but this fixed 32-character hex
		// string.
		Assert.Equal("5eb65d433a752f20d1da4eb86c784c8a", DataManager.Instance.Settings.RememberedPassword);

		// Signing up again with the same address must fail and keep the signup panel.
		Scene.SignUp(email);
		Assert.Equal("The user name is already taken", Scene.Text("Signup Error"));
		Assert.Equal(new[] { "Panel Signup" }, Scene.ActivePanels());
	}

	[Fact]
	public void LogInReportsSuccessOrTheFailure()
	{
		Scene.Open("app");
		string email = "login" + Guid.NewGuid().ToString("N") + "@mail.example";
		DataManager.Instance.Signup(email, "pw");
		Example.Shell.Settle();
		var results = new List<string>();
		// The callback is set after the sign-up, so only the logins and the fetch below add
		// entries, in call order.
		DataManager.Instance.onDataManagerLogin = (success, message) => results.Add(success + " " + message);
		DataManager.Instance.Login(email, "pw");
		Example.Shell.Settle();
		DataManager.Instance.Login(email, "wrong");
		Example.Shell.Settle();
		// Concatenating a null list adds nothing, while a real List would print its type name. The
		// expected "False " therefore means a failed fetch with no list.
		DataManager.Instance.onFetchUserData = (list, success) => results.Add(success + " " + list);
		DataManager.Instance.GetUserData(DateTime.Now, DataManager.Mode.DAY);
		Example.Shell.Settle();
		// An answer that is not JSON, such as an error page, fails like a lost connection.
		string loginUrl = BVIService.LoginServiceUrl;
		// A PNG answer is not JSON, so the login should fail with the connection message. The
		// static URL is restored straight after the call so that later tests use the real address.
		BVIService.LoginServiceUrl = "/Images/recommendation.png";
		DataManager.Instance.Login(email, "pw");
		BVIService.LoginServiceUrl = loginUrl;
		Example.Shell.Settle();
		Assert.Equal(new[] { "True ", "False Wrong user name or password", "False ", "False An error occurred while connecting to the server." +
			" Please ensure you have a WiFi or phone signal and try again." }, results);
	}

	[Fact]
	public void RatingAndSubmittingShowsTheShareScreen()
	{
		Scene.Open("app");
		Scene.SignUp();
		// Submitting stays disabled until a drag has set a score.
		Assert.False(Scene.Get<UIButton>("Submit Button").isEnabled);
		Scene.Do("tap \"Feeling Handle\" OnDrag -100,-90");
		Assert.Equal("1.0", Scene.Text("Feeling Score"));
		Scene.Do("tap \"Feeling Handle\" OnDrag 100,-100");
		Assert.Equal("3.2", Scene.Text("Feeling Score"));
		Assert.Equal("I am feeling low", Scene.Text("Feeling Label"));
		Assert.True(Scene.Get<UIButton>("Submit Button").isEnabled);

		Scene.Do("tap \"Submit Button\" OnPress false");
		Assert.Equal(new[] { "Panel Share" }, Scene.ActivePanels());
		Assert.Equal("3.2", Scene.Text("Share Score"));
		Assert.Equal("Take a break and go for a short walk.", Scene.Text("Recommendation"));
		UITexture image = Scene.Get<UITexture>("Recommendation Image");
		Assert.True(image.gameObject.activeSelf);
		Assert.Equal(8, image.mainTexture.width);
		// With one score submitted, the average shown equals that score.
		Assert.Equal("3.2", Scene.Text("Share Average"));

		// This shows a connection error, leaves the panel and submits again. The header and score
		// must show again, so the error state does not stick.
		Scene.Do("tap \"Panel Share\" ShowConnectionError", "tap \"Update VI Button\" OnButtonClicked", "tap \"Submit Button\" OnPress false");
		Assert.True(Scene.Get<Transform>("Share Header").gameObject.activeSelf);
		Assert.True(Scene.Get<Transform>("Share Score").gameObject.activeSelf);
	}

	[Fact]
	public void SharingTweetsAndPostsTheScore()
	{
		Scene.Open("app");
		Scene.SubmitScore();
		Scene.Do("tap \"Panel Share\" OnTwitterButtonPressed", "tap \"Panel Share\" OnFacebookButtonPressed");
		string log = Scene.Log.ToString();
		// The tweet text is form-encoded: '@' becomes %40 and spaces become '+'. The score 3.2
		// comes from Scene.SubmitScore.
		Assert.Contains("OpenURL: http://twitter.com/intent/tweet?text=%40sample_account+My+current+Brain+Vitality+Index+is+3.2&lang=en", log);
		Assert.Contains("FB.Feed: to 100000000000001, link http://www.product-site.example, name Brain Vitality Index, caption My current Brain Vitality Index is 3.2,", log);
	}

	[Fact]
	public void ProfileShowsAverageFacebookAndKeepsTheName()
	{
		string folder = Scene.Open("app");
		Scene.SubmitScore();
		Game.SwitchPanel("Panel Profile");
		Assert.Equal("3.2", Scene.Text("Todays Score"));
		Example.Shell.Settle();

		// The first tap logs in, so both login labels read "Facebook Logout" and the name becomes
		// the test user's. The second tap logs out and brings back the "Username" placeholder.
		Scene.Do("tap \"Panel Profile\" OnFacebookButtonPressed");
		Assert.Equal("Facebook Logout", Scene.Text("Facebook Login Button"));
		Assert.Equal("Facebook Logout", Scene.Text("Sidebar Facebook Label"));
		Assert.Equal(FB.TestUserName, Scene.Text("Username"));
		Scene.Do("tap \"Panel Profile\" OnFacebookButtonPressed");
		Assert.Equal("Facebook Login", Scene.Text("Facebook Login Button"));
		Assert.Equal("Username", Scene.Text("Username"));

		// The submitted name must survive reopening the app on the same folder.
		Scene.Do("type \"Username Input\" \"Custom Name\"", "tap \"Panel Profile\" OnUsernameSubmit");
		Scene.Open("app", folder);
		Game.SwitchPanel("Panel Profile");
		Assert.Equal("Custom Name", Scene.Text("Username"));
	}

	[Fact]
	public void PhotoBecomesASquareProfilePicture()
	{
		string folder = Scene.Open("app");
		Game.SwitchPanel("Panel Profile");
		foreach (bool portrait in new[] { false, true })
		{
			// A landscape 400×300 image (portrait swaps the sizes) is green only where |2x + 1 −
			// 400| < 300, that is columns 50 to 349. The green part is the centred 300×300 square.
			// Any crop that strays off centre would include black, and AssertGreenSquare would
			// fail.
			int width = portrait ? 300 : 400, height = portrait ? 400 : 300;
			PngBuilder png = PngBuilder.Create(width, height, false);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
					png.SetPixel(0, (byte)(Math.Abs((portrait ? y : x) * 2 + 1 - (portrait ? height : width)) < 300 ? 255 : 0), 0, x, y);
			// The image is written into the app's folder before tapping the profile image button,
			// which the test expects to read it.
			File.WriteAllBytes(Path.Combine(folder, "photo.jpg"), png.Save());
			Scene.Do("tap \"Panel Profile\" OnProfileImageButtonPressed");
			AssertGreenSquare(Scene.Get<UITexture>("Profile Picture").mainTexture);
		}

		// Reopening on the same folder must load the saved square picture.
		Scene.Open("app", folder);
		AssertGreenSquare(DataManager.Instance.GetProfileImage());
	}

	static void AssertGreenSquare(Texture texture)
	{
		Texture2D square = Assert.IsType<Texture2D>(texture);
		// The picture must be 30×30 and green in every pixel, which only a crop inside the centred
		// square gives.
		Assert.Equal(new[] { 30, 30 }, new[] { square.width, square.height });
		Assert.All(square.GetPixels32(), p => Assert.Equal(255, p.g));
	}

	[Fact]
	public void HistoryReportsScoresAndAverages()
	{
		Scene.Open("app");
		Scene.SignUp();
		DataManager data = DataManager.Instance;
		data.SubmitScore(7f);
		Example.Shell.Settle();
		data.SubmitScore(8f);
		Example.Shell.Settle();
		var lists = new List<List<VIDatum>>();
		// Every fetch must succeed; the lists are kept in day, month and year order for the checks
		// below.
		data.onFetchUserData = (list, success) => { Assert.True(success); lists.Add(list); };
		foreach (DataManager.Mode mode in new[] { DataManager.Mode.DAY, DataManager.Mode.MONTH, DataManager.Mode.YEAR })
		{
			data.GetUserData(DateTime.Now, mode);
			Example.Shell.Settle();
		}
		// The day view lists both scores. Month and year views give a single entry for today
		// holding their average, (7 + 8) / 2 = 7.5.
		Assert.Equal(new[] { 7f, 8f }, lists[0].Select(d => d.score));
		Assert.Equal(7.5f, data.DailyAverage);
		foreach (List<VIDatum> days in lists.Skip(1))
		{
			VIDatum today = Assert.Single(days);
			Assert.Equal(7.5f, today.score);
			Assert.Equal(DateTime.Now.Date, today.dateTime);
		}
	}

	[Fact]
	public void LifestyleOptionsToggleAndStaySaved()
	{
		string folder = Scene.Open("app");
		// Each tap toggles the option, so three taps leave Exercise on. SaveData then stores it
		// for the reopen below, while Meditation, never tapped, stays off.
		Scene.Do("tap GameManager OnLifestyleButtonPressed \"Option Exercise\"");
		Assert.True(DataManager.Instance.IsProfileOptionEnabled("Exercise"));
		Scene.Do("tap GameManager OnLifestyleButtonPressed \"Option Exercise\"");
		Assert.False(DataManager.Instance.IsProfileOptionEnabled("Exercise"));
		Scene.Do("tap GameManager OnLifestyleButtonPressed \"Option Exercise\"");
		DataManager.Instance.SaveData();

		Scene.Open("app", folder);
		Assert.True(DataManager.Instance.IsProfileOptionEnabled("Exercise"));
		Assert.False(DataManager.Instance.IsProfileOptionEnabled("Meditation"));
	}

	[Fact]
	public void RemindersAreAddedListedAgainAndDeleted()
	{
		string folder = Scene.Open("app");
		// Only one AM/PM tap is made, turning the dial's default am into pm; with the hour and
		// minute drags this gives 03:15 pm.
		Scene.Do("tap \"Reminders Button\" OnButtonClicked", "tap \"Hours Handle\" OnDrag 100,-100", "tap \"Minutes Handle\" OnDrag 100,-107",
			"tap \"Panel Reminders\" OnAmPmButtonPressed", "tap \"Panel Reminders\" OnAddReminder");
		Assert.Equal("03:15 pm", Scene.Text("Reminder(Clone)"));
		Assert.Contains("scheduleNotification", Scene.Log.ToString());

		Scene.Open("app", folder);
		Scene.Do("tap \"Reminders Button\" OnButtonClicked");
		Assert.Equal("03:15 pm", Scene.Text("Reminder(Clone)"));
		Assert.Contains("scheduleNotification", Scene.Log.ToString());
		// Reopening must list the one saved reminder; its id is kept to check that deleting
		// cancels that notification.
		int id = Assert.Single(DataManager.Instance.notifications).notificationID;

		// Deleting must cancel the notification, remove the listed item and, after another reopen,
		// leave no saved reminders.
		Scene.Do("tap \"Panel Reminders\" OnDeleteReminder \"Reminder(Clone)\"");
		Assert.Contains("cancelNotification " + id, Scene.Log.ToString());
		Assert.DoesNotContain(Player.Objects, go => go.name == "Reminder(Clone)");
		Scene.Open("app", folder);
		Assert.Empty(DataManager.Instance.notifications);

		// 12:00 am, the untouched dial, has passed today, so it is due tomorrow.
		Scene.Do("tap \"Reminders Button\" OnButtonClicked", "tap \"Panel Reminders\" OnAddReminder");
		// The pattern takes the first "in N s" figure in the log and allows a minus sign. A
		// negative delay still parses and then fails the range check.
		long seconds = long.Parse(System.Text.RegularExpressions.Regex.Match(Scene.Log.ToString(), @"in (-?\d+) s").Groups[1].Value);
		// The delay must be between zero and one day, 86,400 seconds.
		Assert.InRange(seconds, 0, 24 * 60 * 60);
	}

	[Fact]
	public void WebpageOpensInTheWebView()
	{
		Scene.Open("app");
		Scene.Do("tap GameManager GoToWebpage");
		// Opening the webpage must log the web view call with the site address.
		Assert.Contains("showWebView: http://www.product-site.example", Scene.Log.ToString());
	}
}
