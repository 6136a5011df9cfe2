/*
 * Tests the loading overlay, the message popup and the console host directly rather than through
 * game screens; the constructor resets the engine and points PlayerPrefs at a fresh folder for
 * each test. The popup tests find popup_message_screen and step once so that it starts hidden. The
 * host test feeds Program.Main typed commands and counts what it prints.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class UiFoundationTests
{
	public UiFoundationTests()
	{
		EngineLoop.Reset();
		PlayerPrefs.UseFolder(Path.Combine(Path.GetTempPath(), "ui-tests-" + Guid.NewGuid()));
	}

	[Fact]
	public void LoadingOverlayShowsItsTextAndStaysUpItsMinimumTime()
	{
		Common_Loading loading = Common_Loading.GetInstance();
		// One step lets the overlay finish starting up, and it stays hidden until shown.
		EngineLoop.Step();
		Assert.False(loading.isLoadingScreenVisible());

		loading.ShowLoadingScreen(true, "Fetching Data...", 0);
		Assert.True(loading.isLoadingScreenVisible());
		Assert.Equal("Fetching Data...", AsyncUtility.FindTransform(loading.transform, "loading_text").GetComponent<SpriteText>().Text);

		// Hiding waits for the overlay's minimum time in real time, so the overlay stays up after
		// a step and goes only once 1.6 seconds of real time have been skipped.
		loading.ShowLoadingScreen(false);
		EngineLoop.Step();
		Assert.True(loading.isLoadingScreenVisible());
		EngineLoop.SkipRealTime(1.6f);
		EngineLoop.Step();
		Assert.False(loading.isLoadingScreenVisible());
	}

	[Fact]
	public void LoadingOverlayCanBeShownInTheFrameItIsMade()
	{
		Common_Loading loading = Common_Loading.GetInstance();
		// Shown before any step, the overlay is visible after the first step and keeps its text.
		loading.ShowLoadingScreen(true, "Fetching Data...", 0);
		EngineLoop.Step();
		Assert.True(loading.isLoadingScreenVisible());
		Assert.Equal("Fetching Data...", loading.GetLoadingText());
	}

	[Theory]
	[InlineData(NotifyPopUp.NOTIFY_OK, "ok_button")]
	[InlineData(NotifyPopUp.NOTIFY_YES_NO, "no_button")]
	[InlineData(NotifyPopUp.NOTIFY_YES_NO_CHECKBOX, "checkbox_button")]
	public void MessagePopupCallsBackWithTheTappedControlAndCloses(NotifyPopUp mode, string buttonName)
	{
		GameObject screen = GameObject.Find("popup_message_screen");
		SpriteText message = screen.transform.Find("CM/popup_bg/popup_msg_text").GetComponent<SpriteText>();
		PopupMessageScreen popup = screen.GetComponent<PopupMessageScreen>();
		EngineLoop.Step();
		Assert.False(screen.active);

		IUIObject tapped = null;
		int calls = 0;
		// The callback closes the popup itself, so a second tap on the now hidden button must not
		// call it again.
		popup.ShowPopUpMessage(mode, "DELETE CHALLENGE", "Delete it?", obj => { tapped = obj; calls++; popup.ClosePopUpMessage(); });
		Assert.Equal("Delete it?", message.Text);
		UIButton button = AsyncUtility.FindTransform(screen.transform, buttonName).GetComponent<UIButton>();
		Assert.True(button.gameObject.active);

		button.Tap();
		Assert.Same(button, tapped);
		Assert.False(screen.active);
		button.Tap();
		Assert.Equal(1, calls);
	}

	[Fact]
	public void ProgressPopupClosesItselfOrOffersAnOkThatCallsBackAndANewPopupIsNotClosedByAnOldDelay()
	{
		GameObject screen = GameObject.Find("popup_message_screen");
		PopupMessageScreen popup = screen.GetComponent<PopupMessageScreen>();
		GameObject ok = screen.transform.Find("CM/ok_button").gameObject;
		EngineLoop.Step();
		int calls = 0;

		popup.ShowPopUpMessage(NotifyPopUp.NOTIFY_INPROGRESS, "SAVING", "Please wait", false);
		// With false, the in-progress popup closes on its own within 5.5 seconds.
		EngineLoop.Run(5.5f);
		Assert.False(screen.active);

		// With true it stays up after the wait and offers an OK button that is hidden at first;
		// tapping OK runs the callback.
		popup.ShowPopUpMessage(NotifyPopUp.NOTIFY_INPROGRESS, "SAVING", "Please wait", true, obj => { calls++; popup.ClosePopUpMessage(); });
		Assert.False(ok.active);
		EngineLoop.Run(5.5f);
		ok.GetComponent<UIButton>().Tap();
		Assert.Equal(1, calls);
		Assert.False(screen.active);

		popup.ShowPopUpMessage(NotifyPopUp.NOTIFY_INPROGRESS, "SAVING", "Please wait", 2f);
		// An OK popup shown over one with a 2-second delay must still be up after 3 seconds, so
		// the old delay does not close the new popup.
		popup.ShowPopUpMessage(NotifyPopUp.NOTIFY_OK, "SAVED", "Done", obj => calls++);
		EngineLoop.Run(3f);
		Assert.True(screen.active);
	}

	[Fact]
	public void HostTellsTheCommandsOnAWaitOrFightWithoutANumberAndGoesOn()
	{
		TestGame.NewServer();
		SystemInfo.deviceUniqueIdentifier = "host-" + Guid.NewGuid();
		Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", Path.Combine(Path.GetTempPath(), "ui-tests-" + Guid.NewGuid()));
		TextReader input = Console.In;
		TextWriter output = Console.Out;
		StringWriter shown = new StringWriter();
		// Neither "wait soon" nor "fight long" has a number, so each prints the command list,
		// giving 2; "wait 1" runs normally, and "quit" ends Main and sets QuitRequested.
		Console.SetIn(new StringReader("wait soon\nfight long\nwait 1\nquit\n"));
		Console.SetOut(shown);
		// The console streams are put back in finally, so they are restored even if Main throws.
		try { Program.Main(); }
		finally { Console.SetIn(input); Console.SetOut(output); }
		Assert.Equal(2, shown.ToString().Split("commands: tap NAME|PATH").Length - 1);
		Assert.True(EngineLoop.QuitRequested);
	}
}
