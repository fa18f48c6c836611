/*
 * Logs a user in, reusing the cached token for the same credentials while it is under 50 seconds
 * old. The token, its time and the last credentials are static, so every instance shares them.
 * Otherwise Login posts the name, password and UTC offset, and the overridden response handler
 * caches the returned Context as the new token before calling back.
 */
using UnityEngine;
using System;
using System.Collections;

public class LoginService : AbstractService
{
	public LoginService(MonoBehaviour mh) : base(mh)
	{
		SetupServiceUrl(BVIService.LoginServiceUrl);
	}
	private static string loginToken = null;
	private static string lastUsername = string.Empty;
	private static string lastPassword = string.Empty;
	private const double tokenLifetimeSeconds = 50.0;
	private static DateTime loginTokenTime;
	
	public void Login(string username, string password, Action<ServiceResult> action = null)
	{
		// Returns without a request or callback when either value is null or empty.
		if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
		{
			return;
		}
		
		if (loginToken != null && !String.IsNullOrEmpty(loginToken) && username.CompareTo(lastUsername) == 0 && password.CompareTo(lastPassword) == 0)
		{
			// Age is measured from when the last answer arrived; at 50 seconds or more a new
			// request is made.
			TimeSpan ts = DateTime.Now - loginTokenTime;
			if (ts.TotalSeconds < tokenLifetimeSeconds)
			{	
				var statResult = new ServiceResult {Success = true, Describe = String.Empty, Context = loginToken};
				Debug.Log("Reusing login token");
				if (action != null) action(statResult);
				return;
			}
		}
		lastUsername = username;
		lastPassword = password;
		
		TimeZone localZone = TimeZone.CurrentTimeZone;
		TimeSpan currentOffset = localZone.GetUtcOffset(DateTime.Now);
		// Offset in hours with fractions, e.g. +5:30 gives (5*60+30)/60 = 5.5 and -3:30 gives
		// -3.5.
		float currentTimeZone = ((currentOffset.Hours * 60) + currentOffset.Minutes) / 60f;
		
		RegisterCallbackAction(action);
		
		var data = new Hashtable{
			{"UserName", username},
			{"Password", password},
			{"Timezone", currentTimeZone}		
		};
		
		Debug.Log("Setting Current Local Timezone To: " + data["Timezone"]);
		
		RequestService(data);
		
	}
	
	protected override void onHttpResponse(WWW www)
	{
		if(_callbackAction != null)
		{
			Hashtable result = NGUIJson.jsonDecode(www.text) as Hashtable;
			if (result == null)
			{
				// Not a JSON object, e.g. an error page: reported as a failed connection.
				onHttpError("Unreadable answer from " + www.url);
				return;
			}
			bool success = (bool)result["Success"];
			string describe = string.Empty;
			// A missing or null Describe or Context becomes an empty string instead of throwing on
			// ToString.
			if (result["Describe"] != null) describe = result["Describe"].ToString();
			string context = string.Empty;
			if (result["Context"] != null) context = result["Context"].ToString();
			var statResult = new ServiceResult {Success = success, Describe = describe, Context = context };
			
			loginToken = statResult.Context.ToString();
			loginTokenTime = DateTime.Now;
			
			_callbackAction(statResult);
		}
	}
	
}
