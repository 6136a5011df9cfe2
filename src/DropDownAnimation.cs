/*
 * Queues notices and shows them one after another on a single persistent text object. The first
 * notice creates the object and the instance. Each ShowNext shows the queue's head and schedules
 * itself again after that notice's time. Once the queue is empty, it hides the text, clears the
 * busy flag and raises dropDownAnimationIdle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The drop-down notice: one message at a time on "drop_down_text", each shown for its time; the images are not drawn
public class DropDownAnimation : MonoBehaviour
{
	public static event Action dropDownAnimationIdle;

	private static DropDownAnimation instance = null;
	private static Queue<KeyValuePair<string, float>> notices = new Queue<KeyValuePair<string, float>>();
	private static bool bIsBusy = false;

	private SpriteText notice_text = null;

	public static void ShowAnim(Texture2D image, string message, float time)
	{
		AddNotice(message, time);
	}

	public static void ShowAnim(string message, Texture2D[] images, float time)
	{
		AddNotice(message, time);
	}

	public static bool IsBusy()
	{
		return instance != null && bIsBusy;
	}

	private static void AddNotice(string message, float time)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("drop_down_animation");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<DropDownAnimation>();
			GameObject text = new GameObject("drop_down_text");
			text.transform.parent = go.transform;
			instance.notice_text = text.AddComponent<SpriteText>();
			notices.Clear();
			bIsBusy = false;
		}

		notices.Enqueue(new KeyValuePair<string, float>(message, time));
		// A notice added while another is showing just waits. ShowNext is started here only when
		// idle, so two timers never run at once.
		if (!bIsBusy)
			instance.ShowNext();
	}

	private void ShowNext()
	{
		bIsBusy = notices.Count > 0;
		notice_text.gameObject.SetActive(bIsBusy);
		if (!bIsBusy)
		{
			if (dropDownAnimationIdle != null)
				dropDownAnimationIdle();
			return;
		}

		KeyValuePair<string, float> notice = notices.Dequeue();
		notice_text.Text = notice.Key;
		Invoke("ShowNext", notice.Value);
	}
}
