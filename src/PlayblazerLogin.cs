/// <summary>
/// How the user is logged in to Playblazer.
/// </summary>
public enum PlayblazerLogin
{
	/// <summary>
	/// First member, so it is the value 0 and the default of a PlayblazerLogin field.
	/// </summary>
	NO_LOGIN,
	GUEST_LOGIN,
	FB_LOGIN
}
