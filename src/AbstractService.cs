/*
 * Base for the web service clients: a subclass sets its endpoint with SetupServiceUrl, stores the
 * caller's callback, then calls RequestService, which runs an HttpServiceHandler coroutine on the
 * host MonoBehaviour. The handler reports back through onHttpResponse, which turns the JSON body
 * into a ServiceResult, or through onHttpError, which builds a failed one.
 */
using UnityEngine;
using System;
using System.Collections;

public class AbstractService
{
	private MonoBehaviour _monoBehaviour;
	private string _serviceUrl;
	
	/// <summary>
	/// Each instance holds one callback; a later request replaces it, so any answer still pending
	/// goes to the newest callback.
	/// </summary>
	protected Action<ServiceResult> _callbackAction;
	
	public AbstractService(MonoBehaviour monoBehaviour)
	{
		_monoBehaviour = monoBehaviour;
	}
	
	protected void SetupServiceUrl(string relativeUrl)
	{
		_serviceUrl = string.Format("{0}://{1}{2}", BVIService.Schema, BVIService.Host, relativeUrl);
	}
	
	/// <summary>
	/// A null form sends a GET; otherwise each entry's key and value are sent as their ToString
	/// text in a POST.
	/// </summary>
	protected void RequestService(Hashtable form = null)
	{
		HttpServiceHandler handler = new HttpServiceHandler();
		handler.OnHttpResonse += onHttpResponse;
		handler.OnHttpError += onHttpError;
		if(form != null)
		{
			WWWForm wwwForm = new WWWForm();
			foreach(var k in form.Keys)
			{
				wwwForm.AddField(k.ToString(), form[k].ToString());
			}
			_monoBehaviour.StartCoroutine(handler.Post(_serviceUrl, wwwForm));
		}
		else 
			_monoBehaviour.StartCoroutine(handler.Get(_serviceUrl));
	}
	
	protected virtual void onHttpResponse(WWW www)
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
			
			ServiceResult statResult = new ServiceResult{
				Success = (bool)result["Success"], 
				Describe = result["Describe"].ToString(),
				Context = result["Context"]
			};

			_callbackAction(statResult);
		}
	}
	
	protected virtual void onHttpError(string error)
	{
		Debug.Log("Network error:" + error);
		
		if(_callbackAction != null)
		{
			ServiceResult statResult = new ServiceResult{
				Success = false, 
				Describe = "An error occurred while connecting to the server. Please ensure you have a WiFi or phone signal and try again.",
				Context = null
			};
		
			_callbackAction(statResult);
		}
	}
	
	protected void RegisterCallbackAction(Action<ServiceResult> action)
	{
		_callbackAction = action;
	}
}
