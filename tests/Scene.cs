using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using ZalveTor.BrainVitality;

// The engine stand-in's scene is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds a scene through the start, on the server, and drives it with the start's commands.</summary>
static class Scene
{
	static readonly BVIServer.Server server = new BVIServer.Server();
	static readonly int port = server.Start();
	public static StringWriter Log = new StringWriter();

	public static string NewFolder() { return Path.Combine(Path.GetTempPath(), "bvi-test-" + Guid.NewGuid().ToString("N")); }

	public static void Clear()
	{
		if (GameObject.Find("GameManager")) GameManager.Instance.SwitchPanel("Panel Splash");
		Player.Clear();
		FB.Logout();
		Application.quitRequested = false;
		Log = new StringWriter();
		Console.SetOut(Log);
	}

	/// <summary>Opens a scene on a new data folder, or on the given one.</summary>
	public static string Open(string scene, string folder = null)
	{
		Clear();
		folder = folder ?? NewFolder();
		Scenes.Setup(port, folder);
		Scenes.Build(scene);
		Player.RunFrame();
		Shell.Settle();
		return folder;
	}

	public static void Do(params string[] commands) { foreach (string c in commands) Shell.Run(c); }

	public static T Get<T>(string name) where T : Component { return Player.Objects.First(go => go.name == name).GetComponent<T>(); }

	public static string Text(string name) { return Get<UILabel>(name).text; }

	public static string[] ActivePanels() { return GameManager.Instance.applicationPanels.Where(p => p.IsActive).Select(p => p.name).ToArray(); }

	/// <summary>Signs up a new user on Panel Signup and returns its email.</summary>
	public static string SignUp(string email = null, string password = "pw", string check = "pw")
	{
		email = email ?? "user" + Guid.NewGuid().ToString("N") + "@mail.example";
		Do("tap \"Signup Button\" OnButtonClicked", "type \"Email Input\" \"" + email + "\"", "type \"Password Input\" \"" + password + "\"",
			"type \"Password Check Input\" \"" + check + "\"", "tap \"Panel Signup\" OnSignupButtonPressed");
		return email;
	}

	/// <summary>Signs up, rates 3.2 on the feeling dial and submits it.</summary>
	public static void SubmitScore()
	{
		SignUp();
		Do("tap \"Feeling Handle\" OnDrag 100,-100", "tap \"Submit Button\" OnPress false");
	}
}
