/*
 * Tracks where a request is in its lifecycle and turns server replies into callbacks. setStatus
 * drives the state: entering EXECUTING registers a pause delegate and starts the real-time clock,
 * and entering DONE unregisters it and stores the elapsed time. finishedWithSuccess and
 * failedWithError hand OnSuccess or OnFailure a result, usually a Hashtable keyed by "request",
 * "status", "msg", "code" and "type". The static builders make those Hashtables for fixed error
 * kinds with code 0, while getStatusErrorResponse and getCommonResponse read them from JSON with
 * LitJson's token reader, falling back to a parsing error when the shape does not match.
 */
using UnityEngine;
using LitJson;
using System.Collections;

public partial class PB_Request 
{
	// 4 states
	// NONE - Not managed by ServerRequest
	// PENDING - Added to Pending Queue
	// EXECUTING - In this state, when web request respond with
	// error calls PB_RequestFailure from ServerRequest 
	// DONE - After request has completed, add to complete queue, call OnSuccess or OnFailure and then calls RemoveRequest
	public enum PB_requestState
	{
		NONE,			// ServerRequests doesn't knows about this request
		PENDING,		// added to pending queue ie waiting to be executed
		EXECUTING,		// execution in process
		DONE			// is complete and either successful of failed
	};

	//
	// SETTERS & GETTERS
	//

	public bool isValid()
	{
		return bIsValid;
	}

	/// <summary>
	/// Marks the request DONE directly rather than through setStatus, so timeTaken is not updated
	/// here; finishedWithSuccess then returns without calling either callback.
	/// </summary>
	public void cancelRequest()
	{
		status = PB_requestState.DONE;
		bIsCanceled = true;
		removePauseDelegate();
	}

	public bool isCanceled()
	{
		return bIsCanceled;
	}

	public int getIndex()
	{
		return index;
	}

	/// <summary>
	/// Any state other than NONE counts as managed, DONE included.
	/// </summary>
	public bool isManaged()
	{
		return (status != PB_requestState.NONE);
	}

	public PlayblazerRequest getRequestType()
	{
		return request;
	}

	public PB_requestState getStatus()
	{
		return status;
	}

	/// <summary>
	/// Side effects run only on a real change, so setting EXECUTING twice does not restart the
	/// clock; NONE and PENDING are just stored.
	/// </summary>
	public void setStatus( PB_requestState state )
	{
		if (state != status)
		{
			switch ( state )
			{
			case PB_requestState.EXECUTING:
			{
				addPauseDelegate();
				setStartTime();
			}
				break;
			case PB_requestState.DONE:
			{
				removePauseDelegate();
				timeTaken = GetTimeElapsed();
			}
				break;
			}
		}

		status = state;
	}

	public string getUrl()
	{
		return url;
	}

	public WWWForm getWWWForm()
	{
		return form;
	}

	public void setStartTime()
	{
		startTime = Time.realtimeSinceStartup;
		timeTaken = 0.0f;
	}
	
	public float GetTimeTaken()
	{
		return timeTaken;;
	}
	
	/// <summary>
	/// Returns 0 until setStartTime has run; it does not subtract pauseDelay.
	/// </summary>
	public float GetTimeElapsed()
	{
		if (startTime > 0.0f)
		{
			return Time.realtimeSinceStartup - startTime;
		}
		else
		{
			return 0.0f;
		}
	}
		
	/// <summary>
	/// True once the time since start, less pauseDelay, passes 45 seconds. The call then moves
	/// startTime forward by pauseDelay and zeroes it, so each pause is subtracted only once.
	/// Example: startTime 10, now 70, pauseDelay 20 gives 70-20-10 = 40, so false, and startTime
	/// becomes 30. A request never started (startTime 0) is never reported.
	/// </summary>
	public bool isTakingTimeToRespond()
	{
		const float checkTimeTaken = 45.0f;

		bool retVal = (startTime > 0.0f && Time.realtimeSinceStartup - pauseDelay - startTime > checkTimeTaken);
		startTime += pauseDelay;
		pauseDelay = 0.0f;

		return retVal;
	}

	/// <summary>
	/// Canceled requests get no callback. The parsed result picks the route: a Hashtable goes to
	/// OnSuccess only when its "status" is "ok" and to OnFailure otherwise, any other non-null
	/// object goes to OnSuccess, and null becomes a parsing-error Hashtable for OnFailure.
	/// </summary>
	public void finishedWithSuccess( string jsonString )
	{
		PlayblazerManager.PB_DebugLog("finishedWithSuccess");

		if (bIsCanceled == true)
		{
			return;
		}
		
		object retObject = ParseRequestResponse( jsonString );
		if (retObject != null)
		{
			if (retObject.GetType() == typeof(Hashtable))
			{
				Hashtable returnHashtable = retObject as Hashtable;
				string status = returnHashtable["status"].ToString();
				if (status == "ok")
				{
					if (OnSuccess != null)
					{
						OnSuccess( retObject );	
					}
				}
				else
				{
					if (OnFailure != null)
					{
						OnFailure( retObject );	
					}
				}
			}
			else
			{
				if (OnSuccess != null)
				{
					OnSuccess( retObject );	
				}
			}
		}
		else
		{
			Hashtable returnHashtable = getParsingErrorResponse( request );

			if (OnFailure != null)
			{
				OnFailure( returnHashtable );	
			}
		}
	}

	/// <summary>
	/// The jsonString argument is not read; every call reports a connection error with code 0 to
	/// OnFailure.
	/// </summary>
	public void failedWithError( string jsonString )
	{
		PlayblazerManager.PB_DebugLog("failedWithError");

		Hashtable returnHashtable = getConnectionErrorResponse( request );
	
		if (OnFailure != null)
		{
			OnFailure( returnHashtable );	
		}
	}
	
	//
	// Response 
	//

	public static Hashtable getConnectionErrorResponse( PlayblazerRequest request )
	{
		Hashtable hash = new Hashtable();
		hash.Add("request",request);
		hash.Add("status","error");
		
		string msg = "connection error";
		int code = 0;
		
		hash.Add("msg",msg);
		hash.Add("code",code);
		hash.Add("type", PlayblazerRequestError.PB_NETWORK_ERROR);
		return hash;
	}

	/// <summary>
	/// Expects the reader to sit on the "status" property name already. "ok" yields an ok
	/// Hashtable; "error" reads on, and only if the next token is an "error" property holding an
	/// object does it collect "message" and integer "code" and add the PB_REQUEST_RESPONSE_ERROR
	/// type. Any other status, or a status that is not a string, gives a parsing error.
	/// </summary>
	public Hashtable getStatusErrorResponse( JsonReader reader )
	{
		Hashtable hash = null;

		if (reader.Token.ToString() == "PropertyName" && reader.Value.ToString() == "status" )
		{
			Hashtable response = new Hashtable();
			response.Add("request",request);

			if (extraInfo != null)
			{
				response.Add("extraInfo",extraInfo);
			}

			reader.Read();

			if (reader.Token.ToString() == "String" && reader.Value != null)
			{
				string status = reader.Value.ToString();
				
				if (status.CompareTo("ok") == 0) 
				{
					response.Add("status","ok");
					response.Add("type", PlayblazerRequestError.PB_NO_ERROR);

				}
				else if (status.CompareTo("error") == 0) 
				{
					response.Add("status","error");
					
					reader.Read();
					if (reader.Token.ToString() == "PropertyName" && reader.Value.ToString() == "error" )
					{
						reader.Read();
						if (reader.Token.ToString() == "ObjectStart")
						{
							// Unrecognised properties are stepped over token by token until the
							// next ObjectEnd.
							while (reader.Read() && reader.Token.ToString() != "ObjectEnd" )
							{
								if (reader.Token.ToString() == "PropertyName")
								{
									if (reader.Value.ToString() == "message")
									{
										reader.Read();					
										if (reader.Token.ToString() == "String")
										{
											response.Add("msg",reader.Value.ToString());
										}
									}
									else if (reader.Value.ToString() == "code")
									{
										reader.Read();
										if (reader.Token.ToString() == "Int" && reader.Value != null)
										{
											response.Add("code",System.Convert.ToInt32( reader.Value.ToString() ));
										}
									}
								}
							}
						}
					
						response.Add("type", PlayblazerRequestError.PB_REQUEST_RESPONSE_ERROR);
					}

					hash = response;
				}
				else
				{
					response.Clear();
				
					////
					// IN ERROR
					////
					
					hash = getParsingErrorResponse( request );
				}
			}
			else
			{
				hash = getParsingErrorResponse( request );
			}
		}
		else
		{
			hash = getParsingErrorResponse( request );
		}
		
		return hash;
	}

	/*
	 * Get a generic response saying either OK or error.
	 * Takes string as input over which we apply JsonReader
	 * Cals getParsingErrorResponse in case there is an error
	 */
	public Hashtable getCommonResponse(string jsonString)
	{
		// Scans for the first "status" property whose value is a string, skipping any tokens
		// before it, and besides message and code also keeps the custom code_str string. Example:
		// {"status":"error","error":{"message":"m","code":5}} gives status "error", msg "m", code
		// 5 and type PB_REQUEST_RESPONSE_ERROR.
		JsonReader reader = new JsonReader(jsonString);
		
		Hashtable hash = null;
		
		bool bExitLoop = false; 
		while (!bExitLoop && reader.Read()) 
		{
			if (reader.Token.ToString() == "PropertyName" && reader.Value.ToString() == "status" )
			{
				Hashtable response = new Hashtable();
				response.Add("request",request);

				if (extraInfo != null)
				{
					response.Add("extraInfo",extraInfo);
				}
				
				reader.Read();
				// A non-string status value falls through and the scan keeps looking for a later
				// "status".
				if (reader.Token.ToString() == "String" && reader.Value != null)
				{
					string status = reader.Value.ToString();
					
					if (status.CompareTo("ok") == 0) 
					{
						response.Add("status","ok");
						response.Add("type", PlayblazerRequestError.PB_NO_ERROR);
						bExitLoop = true;
						hash = response;
					}
					else if (status.CompareTo("error") == 0) 
					{
						response.Add("status","error");

						reader.Read();
						// Details are read only when "error" is the very next property after the
						// status value; otherwise the result has status "error" with no msg, code
						// or type.
						if (reader.Token.ToString() == "PropertyName" && reader.Value.ToString() == "error" )
						{
							reader.Read();
							if (reader.Token.ToString() == "ObjectStart")
							{
								while (reader.Read() && reader.Token.ToString() != "ObjectEnd" )
								{
									if (reader.Token.ToString() == "PropertyName")
									{
										if (reader.Value.ToString() == "message")
										{
											reader.Read();					
											if (reader.Token.ToString() == "String")
											{
												response.Add("msg",reader.Value.ToString());
											}
										}
										else if (reader.Value.ToString() == "code")
										{
											reader.Read();
											if (reader.Token.ToString() == "Int" && reader.Value != null)
											{
												response.Add("code",System.Convert.ToInt32( reader.Value.ToString() ));
											}
										}
										// custom error code = code_str
										else if (reader.Value.ToString() == "code_str")
										{
											reader.Read();
											if (reader.Token.ToString() == "String" && reader.Value != null)
											{
												response.Add("code_str",reader.Value.ToString());
											}
										}
									}
								}
							}
							
							response.Add("type", PlayblazerRequestError.PB_REQUEST_RESPONSE_ERROR);
						}

						hash = response;
						bExitLoop = true;
					}					
					else
					{
						// An unrecognised status value stops the scan with hash still null, which
						// becomes a parsing error below.
						response.Clear();
						bExitLoop = true;
					}
				}
			}
		}
		
		// Also reached when no "status" property with a string value is found at all.
		if (hash == null) 
		{
			////
			// IN ERROR
			////
			
			hash = getParsingErrorResponse( request );
		}

		return hash;
	}
	

	/*
	 * Returned after JSON Parsing. First switch case success or error was checked but data
	 * couldn't be parsed properly.
	 * Params - PlayblazerRequest request
	 * Returns a hashtable containing all relevant info
	 */
	public static Hashtable getNoDataErrorResponse( PlayblazerRequest request )
	{
		Hashtable hash = new Hashtable();
		hash.Add("request",request);
		hash.Add("status","error");
		
		string msg = "no data available";
		int code = 0;
		
		hash.Add("msg",msg);
		hash.Add("code",code);
		hash.Add("type", PlayblazerRequestError.PB_NO_DATA_ERROR);
		return hash;
	}

	/*
	 * Returned when there is some parsing error
	 */
	public static Hashtable getParsingErrorResponse( PlayblazerRequest request )
	{
		Hashtable hash = new Hashtable();
		hash.Add("request",request);
		hash.Add("status","error");
		
		string msg = "data parsing error";
		int code = 0;
		
		hash.Add("msg",msg);
		hash.Add("code",code);
		hash.Add("type", PlayblazerRequestError.PB_DATA_PARSING_ERROR);
		return hash;
	}
	
	/*
	 * Returned when the server responds with an error
	 * Params - PlayblazerRequest request, int code, string message
	 */
	public static Hashtable getRequestResponseError( PlayblazerRequest request, int code, string msg )
	{
		Hashtable hash = new Hashtable();
		hash.Add("request",request);
		hash.Add("status","error");
		
		hash.Add("msg", msg);
		hash.Add("code", code);
		hash.Add("type", PlayblazerRequestError.PB_REQUEST_RESPONSE_ERROR);
		return hash;
	}

	/*
	 * Returned when the request is success
	 */
	public static Hashtable getRequestResponseOk( PlayblazerRequest request, string extraInfo = null)
	{
		// extraInfo is added only when given, matching how the parsers copy the instance's
		// extraInfo.
		Hashtable hash = new Hashtable();
		hash.Add("request",request);
		hash.Add("status","ok");

		if (extraInfo != null)
		{
			hash.Add("extraInfo",extraInfo);
		}

		hash.Add("type", PlayblazerRequestError.PB_NO_ERROR);
		return hash;
	}

	/*
	 * Returned when user login details are not present
	 */
	public static Hashtable getUserDetailsNotPresentErrorResponse( PlayblazerRequest request )
	{
		Hashtable hash = new Hashtable();
		hash.Add("request",request);
		hash.Add("status","error");
		
		string msg = "User login details not present";
		int code = 0;
		
		hash.Add("msg",msg);
		hash.Add("code",code);
		hash.Add("type", PlayblazerRequestError.PB_LOGIN_DETAILS_NOT_PRESENT);
		return hash;
	}

	/// <summary>
	/// Resets the request to an unmanaged, invalid state with index -1 and no callbacks, and
	/// unregisters the pause delegate; only the finalizer calls it here.
	/// </summary>
	void release()
	{
		request			= PlayblazerRequest.PB_NONE;
		OnSuccess		= null;
		OnFailure		= null;
		url 			= null;
		form 			= null;

		bIsValid = false;
		bIsCanceled = false;
		index = -1;
		
		status = PB_requestState.NONE;

		timeWhenPaused = 0.0f;
		pauseDelay = 0.0f;

		removePauseDelegate();
	}

	~PB_Request()
	{
		release();
	}

}
