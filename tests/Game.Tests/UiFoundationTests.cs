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
		EngineLoop.Step();
		Assert.False(loading.isLoadingScreenVisible());

		loading.ShowLoadingScreen(true, "Fetching Data...", 0);
		Assert.True(loading.isLoadingScreenVisible());
		Assert.Equal("Fetching Data...", AsyncUtility.FindTransform(loading.transform, "loading_text").GetComponent<SpriteText>().Text);

		loading.ShowLoadingScreen(false);
		EngineLoop.Step();
		Assert.True(loading.isLoadingScreenVisible());
		EngineLoop.SkipRealTime(1.6f);
		EngineLoop.Step();
		Assert.False(loading.isLoadingScreenVisible());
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
}
