/*
 * Wraps the Facebook SDK's static FB calls in a scene singleton that handles initialisation, login
 * and logout, fetching the user's name and profile picture, and posting a feed story with a
 * formatted score. Initialize must run first: Login and Logout do nothing until the FB.Init
 * callback sets isInit. A successful login starts the profile-picture coroutine, may request the
 * user's name, and raises OnLogin. Results reach other code through the public delegates, and
 * lastResponse keeps a text summary that is written to the log.
 */
using UnityEngine;
using System.Collections;

public class FacebookManager : MonoBehaviour
{
	private bool isInit = false;
	private Texture2D fbProfileTexture;

	public delegate void LoginDelegate();
	public LoginDelegate OnLogin;
	public delegate void LogoutDelegate();
	public delegate void ProfileImageLoadedDelegate();
	public ProfileImageLoadedDelegate OnProfileImageLoaded;
	public LoginDelegate OnLogout;

	public delegate void OnGetUserNameDelegate(string username);
	public OnGetUserNameDelegate OnGetUserName;
	private string facebookUsername;

	private string lastResponse = string.Empty;

	private static FacebookManager instance = null;
	
	/// <summary>
	/// Finds the GameObject named "FacebookManager" and caches its component. It returns null while
	/// no such object exists and looks again on the next access.
	/// </summary>
	public static FacebookManager Instance 
	{
		get
		{
			if(instance == null)
			{
				GameObject tmpObj = GameObject.Find("FacebookManager");
				if (tmpObj != null)
				{
					instance = tmpObj.GetComponent<FacebookManager>();
				}
			}
			
			return instance;
		}
	}

	public bool IsInitialized
	{
		get { return isInit;}
	}

	/// <summary>
	/// Reports false until the init callback has run, so FB.IsLoggedIn is only read after FB.Init
	/// has completed.
	/// </summary>
	public bool IsLoggedIn
	{
		get
		{
			if(isInit == false)
			{
				return false;
			}

			return FB.IsLoggedIn;
		}
	}

	public Texture2D FBProfileTexture
	{
		get { return fbProfileTexture;}
	}

	/// <summary>
	/// Returns null before init or login. Otherwise it returns the name stored by OnUsername, which
	/// stays null until that request answers.
	/// </summary>
	public string FacebookUsername
	{
		get
		{
			if(IsInitialized == false)
			{
				return null;
			}

			if(IsLoggedIn == false)
			{
				return null;
			}

			return facebookUsername;
		}
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// Because isInit only changes in OnInitComplete, each call made before that callback runs
	/// calls FB.Init again.
	/// </summary>
	public void Initialize()
	{
		if(isInit == false)
		{
			CallFBInit();
		}
	}

	public void Login()
	{
		if(isInit == true)
		{
			CallFBLogin();
		}
	}

	public void Logout()
	{
		if(isInit == true && FB.IsLoggedIn == true)
		{
			CallFBLogout();
		}
	}

	#region FBCalls
	void CallFBInit()
	{
		FB.Init(OnInitComplete, OnHideUnity);
	}
	
	private void OnInitComplete()
	{
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		// This is the only place isInit is set, and it gates Login, Logout, IsLoggedIn and
		// FacebookUsername.
		isInit = true;
	}
	
	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}

	void CallFBLogin()
	{
		FB.Login("email,publish_actions", LoginCallback);
	}
	
	/// <summary>
	/// An error takes precedence. With no error but no session, the login counts as cancelled. Only
	/// the success branch loads the profile, requests the name and raises OnLogin.
	/// </summary>
	void LoginCallback(FBResult result)
	{
		if (result.Error != null)
		{
			lastResponse = "Error Response:\n" + result.Error;
		}
		else if (!FB.IsLoggedIn)
		{
			lastResponse = "Login cancelled by Player";
		}
		else
		{
			lastResponse = "Login was successful!";
			
			StartCoroutine("RefreshProfileImage");

			// The name is only requested while something is subscribed to OnGetUserName, so
			// without a subscriber facebookUsername is never set.
			if(OnGetUserName != null)
			{
				FB.API("me?fields=name", Facebook.HttpMethod.GET, OnUsername);
			}

			OnLogin();
		}
		
		Debug.Log(lastResponse);
	}

	void CallFBLogout()
	{
		FB.Logout();
		// OnLogout is raised straight after FB.Logout and does not wait for any result.
		OnLogout();
	}

	private IEnumerator RefreshProfileImage ()
	{
		Debug.Log("Refreshing Facebook profile image");

		if (FB.IsLoggedIn) 
		{
			WWW profileURL = new WWW ("https://graph.facebook.com/" + FB.UserId + "/picture?type=large");
			// Suspends the coroutine until the download finishes, so the image is decoded only
			// once its data has arrived.
			yield return profileURL;
			fbProfileTexture = new Texture2D (128, 128, TextureFormat.DXT1, false);
			profileURL.LoadImageIntoTexture (fbProfileTexture);

			Debug.Log("All Facebook profile pictures updated");

			// OnProfileImageLoaded fires only when a session existed when the coroutine started.
			OnProfileImageLoaded();
		}
	}

	void OnUsername(FBResult result)
	{
		// MiniJSON parses the Graph reply. If the reply is not a JSON object, the cast gives null
		// and the reply is ignored.
		System.Collections.IDictionary dict = Facebook.MiniJSON.Json.Deserialize(result.Text) as System.Collections.IDictionary;
		
		if(dict != null)
		{
			facebookUsername = dict["name"].ToString();

			OnGetUserName(facebookUsername);
		}
	}

	/// <summary>
	/// Posts to the user's own feed. The caption is fbMessage with bvi shown to one decimal place,
	/// so 7.26 becomes "...is 7.3".
	/// </summary>
	public void ShareCurrentBVI(float bvi)
	{
		if(isInit == false)
		{
			CallFBInit();
		}

		if(FB.IsLoggedIn == false)
		{
			// Without a session, the feed post waits inside the login callback and happens only if
			// that login produced a session.
			FB.Login("email,publish_actions", delegate(FBResult result) 
			                                 {
			                                         if (FB.IsLoggedIn)
			                                         {
			                                                     FeedLinkCaption = string.Format( fbMessage, bvi);
			                                                     FB.Feed(
			                                                         toId: FB.UserId,
			                                                         link: FeedLink,
			                                                         linkName: FeedLinkName,
			                                                         linkCaption: FeedLinkCaption,
			                                                         linkDescription: FeedLinkDescription,
			                                                         picture: FeedPicture
			                                                     );
			                                         }
			                                 }
			);

		}
		else
		{
			FeedLinkCaption = string.Format( fbMessage, bvi);
			FB.Feed(
				toId: FB.UserId,
				link: FeedLink,
				linkName: FeedLinkName,
				linkCaption: FeedLinkCaption,
				linkDescription: FeedLinkDescription,
				picture: FeedPicture
				);
		}
	}
	
	/// <summary>
	/// Composite format string whose {0:0.0} placeholder receives the score in ShareCurrentBVI.
	/// </summary>
	private string fbMessage = "My current Brain Vitality Index is {0:0.0}";

	[HideInInspector]
	public string FeedToId = string.Empty;
	public string FeedLink = string.Empty;
	public string FeedLinkName = string.Empty;
	[HideInInspector]
	public string FeedLinkCaption = string.Empty;
	public string FeedLinkDescription = string.Empty;
	public string FeedPicture = string.Empty;
	/// <summary>
	/// Only records a summary in lastResponse and ignores a null result.
	/// </summary>
	public void OnFBResult(FBResult result)
	{
		if (result == null)
		{
			return;
		}
		
		// Some platforms return the empty string instead of null.
		if (string.IsNullOrEmpty(result.Error))
		{
			lastResponse = "Success Response:\n";
		}
		else
		{
			lastResponse = "Error Response:\n" + result.Error;
		}
	}
	#endregion
}
