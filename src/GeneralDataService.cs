/*
 * Fetches global data with a form-less GET to the GeneralData endpoint and hands the outcome to
 * the optional callback.
 */
using UnityEngine;
using System;

public class GeneralDataService : AbstractService
{	
	public GeneralDataService(MonoBehaviour monoBehaviour) : base(monoBehaviour)
	{
		SetupServiceUrl(BVIService.GeneralDataServiceUrl);
	}

	public void FetchGlobalData(Action<ServiceResult> action = null)
	{
		RegisterCallbackAction(action);
		
		RequestService();
	}
}
