/*
 * Posts a new account's user name and password to the SignUp endpoint and passes the outcome,
 * decoded by the base class, to the optional callback.
 */
using UnityEngine;
using System;
using System.Collections;

public class SignupService : AbstractService
{
	public SignupService(MonoBehaviour mh) : base(mh)
	{
		SetupServiceUrl(BVIService.SignUpServiceUrl);
	}
	
	public void Signup(string username, string password, Action<ServiceResult> action = null)
	{
		RegisterCallbackAction(action);
		
		var data = new Hashtable{
			{"UserName", username},
			{"Password", password}
		};
		RequestService(data);
	}
}
