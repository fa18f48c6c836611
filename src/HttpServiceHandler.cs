/*
 * Runs one HTTP request as a coroutine and reports its outcome through two delegates. Get sends no
 * body and Post sends the encoded form, both with the app_version header. Each waits for the WWW
 * to finish, then ProcessHttpResult calls OnHttpError when the error text is non-empty and
 * OnHttpResonse otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HttpServiceHandler
{
	
	public delegate void ProcessHttpResponseDelegate(WWW www);
	public delegate void ProcessHttpErrorDelegate(string error);
	
	public ProcessHttpResponseDelegate OnHttpResonse;
	public ProcessHttpErrorDelegate OnHttpError;
	
	public IEnumerator Get(string url)
	{
        Debug.Log("start get[" + url + "]");
		
		WWW www = new WWW(url, null, CreateHeaders());
        yield return www;
        Debug.Log("End get[" + url + "]");
		
		ProcessHttpResult(www);
		
	}
	
	// principally used for POST
	public IEnumerator Post(string url, WWWForm form)
    {
        Debug.Log("start post[" + url + "]");

		// Passing body data makes WWW send a POST; Get passes null and so sends a GET.
		WWW www = new WWW(url, form.data, CreateHeaders());
        yield return www;
        Debug.Log("End post[" + url + "]");

		ProcessHttpResult(www);
    }

	private Hashtable CreateHeaders()
	{
		Hashtable headers = new Hashtable();
		headers.Add("app_version", BVIService.APP_VERSION);
		return headers;
	}
	
	private void ProcessHttpResult(WWW www)
	{
		if (!string.IsNullOrEmpty(www.error))
		{
			// request failed or a network error occurred
			Debug.Log("Http error in HttpServiceHandler:" + www.error);
			
			if(OnHttpError != null)
				OnHttpError(www.error);
		}
		else
        {
			// request successful
            Debug.Log("Http response in HttpServiceHandler:" + www.url);
			
			if(OnHttpResonse != null)
				OnHttpResonse(www);
		}
	}
}
