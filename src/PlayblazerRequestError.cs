/// <summary>
/// Kind of failure of a Playblazer request (the "type" of a response Hashtable).
/// </summary>
public enum PlayblazerRequestError
{
	/// <summary>
	/// Value 0 and the enum default; every other member names a failure kind.
	/// </summary>
	PB_NO_ERROR,
	PB_NETWORK_ERROR,
	PB_REQUEST_RESPONSE_ERROR,
	PB_NO_DATA_ERROR,
	PB_DATA_PARSING_ERROR,
	PB_LOGIN_DETAILS_NOT_PRESENT
}
