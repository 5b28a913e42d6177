/*
 * Runs Unity WWW requests as coroutines for ServerCall and tracks whether one is in flight. The
 * form variants post the buffered calls and retry once on failure; a second failure in
 * DownloadText can raise ServerCall's connection alert, while DownloadTextSingle only logs it.
 */
using UnityEngine;
using System.Collections;

public class UrlReader : MonoBehaviour
{
	/// <summary>
	/// A single flag shared by all coroutines, so it turns false when any one of them finishes.
	/// </summary>
	public bool processing = false;

	public void readUrl(string url)
	{
		processing = true;
		StartCoroutine(DownloadText(url));
	}
	 
	public IEnumerator DownloadText(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		processing = false;
	}
	
	public void readUrl(string url, WWWForm form)
	{
		processing = true;
		StartCoroutine(DownloadText(url, form));
	}
	 
    public IEnumerator DownloadText(string url, WWWForm form)
	{
		
		
		Debug.LogWarning("Creating new Async WWW " + url);
		
		// Passing a form makes WWW send a POST.
		WWW www = new WWW(url, form);
		
		yield return www;
		
		if ( www.error != null )
		{
			Debug.Log("WWW error: " + www.error.ToString() + " from url: " + url + " Trying again...");		
			www = new WWW(url, form);	
			yield return www;
			// Failing twice means the server is out of reach: the scene shows the connection error.
			if ( www.error != null && ServerCall.showAlertIfConnectionError ) ServerCall.showAlert = true;
		}
		
		processing = false;
	}
	
	public void readUrlSingle(string url, WWWForm form)
	{
		processing = true;
		StartCoroutine(DownloadTextSingle(url, form));
	}
	
	public IEnumerator DownloadTextSingle(string url, WWWForm form)
	{
		// Create a download object
		WWW www = new WWW(url, form);

	    // Wait until the download is done
	    yield return www;
		
		if (www.text == string.Empty)
		{		
			Debug.Log("WWW error: " + www.error + ", Trying again...");			
			www = new WWW(url, form);
			yield return www;
		}
		
		if (www.text == string.Empty)
		{		
			Debug.Log("WWW error: " + www.error);			
		}
		
		
		processing = false;
	}
}
