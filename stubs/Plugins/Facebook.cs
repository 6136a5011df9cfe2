// Stands in for the Facebook SDK's dialogs (app requests to invite friends or ask them for gifts): it logs the call;
// no dialog is shown and nobody is asked.
using UnityEngine;

public static class FB
{
	public static void AppRequest(string message, string title)
	{
		if (Debug.isDebugBuild) Debug.Log("Facebook AppRequest " + title + ": " + message);
	}
}
