/*
 * Posts statistics queries to the Stat endpoint, each carrying the caller's token: readings
 * between two local times, daily averages for a year and month, and monthly averages for a year.
 */
using UnityEngine;
using System;
using System.Collections;

public class StatService : AbstractService
{
	public	StatService(MonoBehaviour monoBehviour) : base(monoBehviour)
	{
		SetupServiceUrl(BVIService.StatServiceUrl);
	}
	
	public void FetchDatum(string token, DateTime localStartTime, DateTime localEndTime, Action<ServiceResult> action = null)
	{
		RegisterCallbackAction(action);
		
		var data = new Hashtable{
			{"Token", token},
			{"Start", localStartTime.Ticks},
			{"End", localEndTime.Ticks}
		};
		RequestService(data);
	}
	
	public void FetchDailyAverage(string token, int year, int month = 0, Action<ServiceResult> action = null)
	{
		RegisterCallbackAction(action);
		
		var data = new Hashtable{
			{"Token", token},
			{"Year", year},
			{"Month", month}
		};
		RequestService(data);
	}
	
	public void FetchMonthlyAverage(string token, int year, Action<ServiceResult> action = null)
	{
		RegisterCallbackAction(action);
		
		var data = new Hashtable{
			{"Token", token},
			{"Year", year}
		};
		RequestService(data);
	}
}
