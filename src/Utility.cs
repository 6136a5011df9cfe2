/*
 * Static helpers: a transform lookup handed to AsyncUtility, and a check of whether any network
 * interface is up, not whether the internet answers.
 */
using System.Net.NetworkInformation;
using UnityEngine;

public class Utility
{
	public static Transform FindTransform(Transform root, string name)
	{
		return AsyncUtility.FindTransform(root, name);
	}

	public static bool CheckInternetConnection()
	{
		return NetworkInterface.GetIsNetworkAvailable();
	}
}
