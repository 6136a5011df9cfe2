/*
 * Starts the download as soon as the request is built, on PlayblazerManager's coroutine runner. It
 * answers at most one of its two callbacks, passing itself, so the caller can read listIndex to
 * find the list row the picture belongs to.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Downloads a profile picture and calls back with the texture or the failure.
/// </summary>
public class PB_PicRequest
{
	public int listIndex = -1;
	public string url;

	private Action<PB_PicRequest, Texture2D> OnSuccess;
	private Action<PB_PicRequest> OnFailure;

	public PB_PicRequest(int index, string picUrl, Action<PB_PicRequest, Texture2D> onSuccess, Action<PB_PicRequest> onFailure)
	{
		listIndex = index;
		url = picUrl;
		OnSuccess = onSuccess;
		OnFailure = onFailure;

		PlayblazerManager.GetInstance().StartCoroutine(Download());
	}

	IEnumerator Download()
	{
		WWW www = new WWW(url);
		yield return www;

		if (www.error == null)
		{
			if (OnSuccess != null) OnSuccess(this, www.texture);
		}
		else
		{
			PlayblazerManager.PB_DebugLog("PB_PicRequest failed " + url + " " + www.error);
			if (OnFailure != null) OnFailure(this);
		}
	}
}
