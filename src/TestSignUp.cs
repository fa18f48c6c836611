/*
 * When the object starts, calls the service layer: a global data fetch, then one frame later a
 * signup with a random user name, logging each reply. A second coroutine does signup and then
 * login by hand. It posts a form with WWW to endpoints built from host and reads the Success,
 * Describe and Context fields of each decoded JSON reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TestSignUp : MonoBehaviour {

	private string url_signup;
	private string url_login;
	private string url_syncdata;

	public string host = "service.example";

	// Use this for initialization
	IEnumerator Start () {
		System.TimeSpan ts = System.DateTime.Now - System.DateTime.UtcNow; 
		Debug.Log(ts);

		//-----Test 2--------------------------------
		GeneralDataService generalDataService = new GeneralDataService(this);
		generalDataService.FetchGlobalData(
			delegate(ServiceResult result){
				Debug.Log("FetchGlobalData:" + result.ToString());
			}
		);
		
		// The coroutine resumes on the next frame, so the signup request starts one frame after
		// the global data fetch was started.
		yield return null;
		//-----Test 1--------------------------------
		SignupService signupService = new SignupService(this);

		string username = "TestUser_" + Random.value;
		string password = "123456";
		
		signupService.Signup(username, password, 
							 delegate(ServiceResult result){
								Debug.Log("Signup a user:" + result.ToString());
							 }
		);
	}


	IEnumerator StartOld () {
		// The endpoint URLs are built from host each time this coroutine runs, so host must be set
		// before it starts.
		url_signup = "http://" + host + "/Plugins/BVI/SignUp.ashx";
		url_login = "http://" + host + "/Plugins/BVI/Login.ashx";
		url_syncdata = "http://" + host + "/Plugins/BVI/SyncData.ashx";
		
		WWWForm form = new WWWForm();
		string username = "TestUser_" + Random.value;
		string password = "123456";

		form.AddField("UserName", username);
		form.AddField("Password", password);
		
		WWW wSignUp = new WWW(url_signup, form);
		yield return wSignUp;
		
		if(!string.IsNullOrEmpty(wSignUp.error)){
			print(wSignUp.error);
		}
		else{
			print(wSignUp.text);
			Hashtable signupResult = NGUIJson.jsonDecode(wSignUp.text) as Hashtable;
			print(signupResult["Success"]);
			print(signupResult["Describe"]);
			
			// Unboxing with (bool) throws if the decoded Success entry is missing or is not a
			// boolean.
			bool succeed = (bool)signupResult["Success"];
			if(succeed){
				//start login
				WWW wLogin = new WWW(url_login, form);
				yield return wLogin;
				if(!string.IsNullOrEmpty(wLogin.error)){
					print(wLogin.error);
				}
				else{
					print(wLogin.text);
					Hashtable loginResult = NGUIJson.jsonDecode(wLogin.text) as Hashtable;
					print("Result of login as [" + username + "]");
					print(loginResult["Success"]);
					print(loginResult["Describe"]);
					
					bool loginSucceed = (bool)loginResult["Success"];
					if(loginSucceed)
					{
						// The as string cast leaves token null when Context is absent or is not a
						// string.
						string token = loginResult["Context"] as string;
						print("token:"+token);
					}
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
