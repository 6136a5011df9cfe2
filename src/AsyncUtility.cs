using System;
using System.Globalization;
using UnityEngine;

public class AsyncUtility
{
	// Finds the transform of that name anywhere under root; if none exists yet, asks root and then its
	// descendants for it (a placeholder from missing scene data answers with a new child).
	public static Transform FindTransform(Transform root, string name)
	{
		Transform found = Search(root, name);
		return found != null ? found : Ask(root, name);
	}

	static Transform Search(Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			Transform found = child.name == name ? child : Search(child, name);
			if (found != null)
				return found;
		}
		return null;
	}

	static Transform Ask(Transform parent, string name)
	{
		Transform found = parent.Find(name);
		for (int i = 0; found == null && i < parent.childCount; i++)
			found = Ask(parent.GetChild(i), name);
		return found;
	}

	public static void SetTransformZ(ref Transform trans, float z)
	{
		trans.position = new Vector3(trans.position.x, trans.position.y, z);
	}

	// "john SMITH " -> "John Smith"
	public static string FormatName(string name)
	{
		return ToTitleCase(name.Trim());
	}

	public static string ToTitleCase(string text)
	{
		return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text.ToLower());
	}

	// Seconds left -> { days, hours, minutes, seconds }, two digits each; null while the time is not known (< 0).
	public static string[] GetTimeDetails(float seconds)
	{
		if (seconds < 0)
			return null;
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		return new string[] { t.Days.ToString("00"), t.Hours.ToString("00"), t.Minutes.ToString("00"), t.Seconds.ToString("00") };
	}

	public static ETier GetTierbyRespectPointDiff(float userRP, float oppnRP)
	{
		return (ETier)Mathf.Min((int)ETier.TWO_TIERS_APART, (int)(Mathf.Abs(userRP - oppnRP) / 100));
	}

	// The RP at stake shrink as the players' tiers lie further apart. A win earns them, more against a stronger
	// robot (power = armor + power + speed); a loss costs half of them, more against a weaker robot.
	public static int CalculateRespectPoint(int baseRP, ETier tier, int ownPower, int otherPower, bool won)
	{
		float stake = (float)baseRP / (1 + (int)tier);
		if (won)
			return Mathf.RoundToInt(stake * otherPower / ownPower);
		return -Mathf.RoundToInt(stake / 2 * ownPower / otherPower);
	}
}
