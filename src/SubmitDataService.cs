/*
 * Posts one score with the caller's token to the SubmitData endpoint; its form keys are the
 * lowercase token and score, exactly as written.
 */
using UnityEngine;
using System;
using System.Collections;

public class SubmitDataService : AbstractService
{
	public SubmitDataService(MonoBehaviour mh) : base(mh)
	{
		SetupServiceUrl(BVIService.SubmitDataServiceUrl);
	}
	
	public void SubmitScore(string token, float score, Action<ServiceResult> action = null)
	{
		RegisterCallbackAction(action);
		
		var data = new Hashtable{
			{"token", token},
			{"score", score}
		};
		RequestService(data);
	}
}
