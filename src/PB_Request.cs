/*
 * Wraps one server request. The constructor stores the callbacks and builds the request from a
 * hashtable through PrepareRequest. It then either queues the request with the manager, keeping
 * the returned index, or marks it pending and starts it at once. If preparation leaves it invalid,
 * the failure callback receives an error response instead. Pause handling records how long the app
 * stayed paused while the request was executing.
 */
using System;
using System.Collections;
using UnityEngine;
using LitJson;

public partial class PB_Request
{
	private PlayblazerRequest request;
	protected PlayblazerManager.OnRequestSuccess OnSuccess;
	protected PlayblazerManager.OnRequestFailure OnFailure;

	public string url;
	public WWWForm form;
	private string extraInfo;
	private PB_requestState status;
	private bool bIsValid;
	public int index = -1;
	private bool bIsCanceled;
	private float startTime;
	private float timeTaken;
	private float timeWhenPaused;
	private float pauseDelay;

	public PB_Request( PlayblazerRequest req, Hashtable reqData, PlayblazerManager.OnRequestSuccess onSuccess, PlayblazerManager.OnRequestFailure onFailure, bool bStartNow = false )
	{
		PlayblazerManager.PB_DebugLog( "PB_Request := " + req.ToString() );
		
		request = PlayblazerRequest.PB_NONE;
		OnSuccess = null;
		OnFailure = null;
		url = null;
		form = null;
		index = -1;
		bIsValid = false;
		bIsCanceled = false;
		extraInfo = null;

		startTime = 0;
		timeTaken = 0;
		timeWhenPaused = 0;
		pauseDelay = 0;

		// With null reqData the object stays at PB_NONE, invalid and unqueued, and neither
		// callback fires.
		if( reqData != null )
		{
			request = req;
			
			if( onSuccess != null ) { OnSuccess = onSuccess; }
			if( onFailure != null ) { OnFailure = onFailure; }
			
			PrepareRequest( reqData );
									
			if( bIsValid )
			{
				// A request that starts immediately keeps index at -1, since only queuing assigns
				// one.
				if( !bStartNow ) 
				{
					index = PlayblazerManager.AddRequest( this );
				}
				else 
				{
					setStatus( PB_requestState.PENDING );
					PlayblazerManager.GetInstance().StartRequest( this );
				}
			}
			else
			{
				Hashtable res = getUserDetailsNotPresentErrorResponse( request );
				if( OnFailure != null ) OnFailure( res );
			}
		}
	}

	////////////////////////////////// Delegates
	
	public void addPauseDelegate() 
	{
		PlayblazerManager.onApplicationPause += new Action<bool>( OnApplicationPause );
	}
	
	public void removePauseDelegate() 
	{
		// Removing a new delegate for the same instance method works because delegate equality
		// compares target and method.
		PlayblazerManager.onApplicationPause -= new Action<bool>( OnApplicationPause ); 
	}
	
	public void OnApplicationPause( bool pause ) 
	{
		// A pause that begins before the request reaches EXECUTING is never measured.
		if( !bIsCanceled && status == PB_requestState.EXECUTING ) 
		{
			if( pause ) 
			{ 
				timeWhenPaused = Time.realtimeSinceStartup; 
				pauseDelay = 0; 
			}
			else if( timeWhenPaused != 0 ) 
			{ 
				// Example: paused at 10.0s and resumed at 13.5s gives a pauseDelay of 3.5. A
				// resume with no recorded pause leaves pauseDelay unchanged.
				pauseDelay = Time.realtimeSinceStartup - timeWhenPaused; 
				timeWhenPaused = 0; 				
				PlayblazerManager.PB_IMP_DebugLog( "------********------- pauseDelay " + pauseDelay );
			}
		}
	}
}
