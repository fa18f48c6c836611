// Stand-in for the Facebook SDK, a sign-in service that is not rebuilt: a plain stand-in with one
// test user, signed in at once; a feed post is printed.
using System;

public class FBResult
{
	public string Error;
	public string Text;
}

public static class FB
{
	public const string TestUserName = "Stand-in Test User";
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = string.Empty;

	public static void Init(Action onInitComplete, Action<bool> onHideUnity = null) { onInitComplete(); }

	public static void Login(string scope, Action<FBResult> callback)
	{
		IsLoggedIn = true;
		UserId = "100000000000001";
		callback(new FBResult { Text = "{\"user_id\":\"" + UserId + "\"}" });
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = string.Empty;
	}

	public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback)
	{
		if (IsLoggedIn && query == "me?fields=name") callback(new FBResult { Text = "{\"name\":\"" + TestUserName + "\"}" });
		else callback(new FBResult { Error = "Unsupported request: " + query });
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "")
	{
		Console.WriteLine("FB.Feed: to {0}, link {1}, name {2}, caption {3}, description {4}, picture {5}", toId, link, linkName, linkCaption, linkDescription, picture);
	}
}

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }

	namespace MiniJSON
	{
		public static class Json
		{
			/// <summary>The same conversion as NGUIJson: objects come as a Hashtable, an IDictionary.</summary>
			public static object Deserialize(string json) { return NGUIJson.jsonDecode(json); }
		}
	}
}
