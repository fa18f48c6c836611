/*
 * Saves settings, a username and a notification through DataManager, rebuilds the managers to load
 * them from the same folder, and checks an emptied save file.
 */
using UnityEngine;
using Xunit;
using ZalveTor.BrainVitality;

public class SaveFileTests
{
	[Fact]
	public void SettingsUsernameAndNotificationsSurviveANewScene()
	{
		string folder = Scene.NewFolder();
		Scene.Clear();
		// A new folder means the reload reads only what this test saved.
		Example.Scenes.Setup(BVIServer.Server.FreePort(), folder);
		DataManager data = NewScene();
		data.Settings = new ApplicationSettings { RememberEmail = true, RememberedEmail = "me@mail.example", RememberPassword = true, RememberedPassword = "secret" };
		data.SetUsername("Custom Name");
		data.notifications.Add(new NotificationData { notificationID = 7, hour = 3, minute = 15, isAm = false });
		data.SaveData();
		// Settle lets the save finish before the next scene loads the file.
		Example.Shell.Settle();

		data = NewScene();
		Assert.Equal("me@mail.example", data.Settings.RememberedEmail);
		// The remembered password comes back as this stored value, not the text that was given.
		Assert.Equal("5eb65d433a752f20d1da4eb86c784c8a", data.Settings.RememberedPassword);
		Assert.Equal("Custom Name", data.GetUsername());
		NotificationData n = Assert.Single(data.notifications);
		Assert.Equal(new object[] { 7, 3, 15, false }, new object[] { n.notificationID, n.hour, n.minute, n.isAm });
		// Documents sits beside the base directory: base /a/b/ trims to /a/b, whose parent gives
		// /a/Documents.
		Assert.Equal(System.IO.Path.GetDirectoryName(System.AppContext.BaseDirectory.TrimEnd('/')) + "/Documents", DataManager.GetIPhoneDocumentsPath());

		// An empty file, as an interrupted save leaves it, starts afresh.
		System.IO.File.WriteAllBytes(System.IO.Path.Combine(folder, "BVIData3.dat"), new byte[0]);
		Assert.Equal("Username", NewScene().GetUsername());
	}

	/// <summary>A scene with only the managers, which load the save file.</summary>
	static DataManager NewScene()
	{
		Player.Clear();
		new GameObject("FacebookManager").AddComponent<FacebookManager>();
		new GameObject("DataManager").AddComponent<DataManager>();
		return DataManager.Instance;
	}
}
