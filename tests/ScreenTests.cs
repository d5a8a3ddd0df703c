/*
 * Drives GameManager through a freshly built main scene to check that the landscape and portrait
 * panels follow the device orientation, that screen, tab, menu and popup calls toggle matching
 * objects in both layouts, and that menu notification messages light and clear the dot arrays.
 * Each test calls Screens first, which sets the orientation before building the scene and steps
 * one frame so start-up has run. Screen and tab arrays are checked by the indices of their active
 * entries through Shown, and most messages reach GameManager through MessageDispatcher rather than
 * by direct calls.
 */
using System.Linq;
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The layout following the device, GameManager's screens, tabs, menu and popups, and the menu
/// notification dots.
/// </summary>
public class ScreenTests : GameTest
{
	/// <summary>
	/// The orientation is set before Build because start-up picks the layout from it, and the
	/// single Step lets start-up run before anything is inspected.
	/// </summary>
	static GameManager Screens(DeviceOrientation orientation = DeviceOrientation.Unknown)
	{
		Input.deviceOrientation = orientation;
		GameManager gm = MainScene.Build(0).gameManager;
		EngineHost.Step();
		return gm;
	}

	/// <summary>
	/// Returns indices rather than objects, so assertions compare against arrays such as { 0, 6 };
	/// an empty result means nothing in the array is active.
	/// </summary>
	static int[] Shown(GameObject[] objects) => Enumerable.Range(0, objects.Length).Where(i => objects[i].activeSelf).ToArray();

	/// <summary>
	/// Reads the label colour at the child path Name/Name of each tab; a tab without that child
	/// makes this throw.
	/// </summary>
	static Color[] Colours(GameObject[] tabs) => tabs.Select(t => t.transform.Find("Name/Name").GetComponent<TextMeshProUGUI>().color).ToArray();

	/// <summary>
	/// Passes no sender, the code as data and zero delay, so listeners have run by the time the
	/// call returns.
	/// </summary>
	static void Notify(string type, int code) => MessageDispatcher.SendMessage(null, type, code, 0);

	[Fact]
	public void ARotationSwitchesTheLayoutOnce()
	{
		GameManager gm = Screens(DeviceOrientation.Portrait);
		Assert.True(gm.portraitPanel.activeSelf);
		Assert.False(gm.landscapePanel.activeSelf);
		int reports = 0;
		// Counts OnGA_Report messages so each real layout switch can be shown to send exactly one.
		MessageDispatcher.AddListener("OnGA_Report", m => reports++, true);

		Input.deviceOrientation = DeviceOrientation.LandscapeRight;
		EngineHost.Run(0.5f);
		Assert.True(gm.landscapePanel.activeSelf);
		Assert.False(gm.portraitPanel.activeSelf);
		Assert.Equal(1, reports);

		// FaceUp is neither portrait nor landscape, so the landscape layout stays and no report is
		// sent; the count reaches 2 only after the PortraitUpsideDown switch.
		Input.deviceOrientation = DeviceOrientation.FaceUp;
		EngineHost.Run(0.5f);
		Assert.True(gm.landscapePanel.activeSelf);
		Input.deviceOrientation = DeviceOrientation.PortraitUpsideDown;
		EngineHost.Run(0.5f);
		Assert.True(gm.portraitPanel.activeSelf);
		Assert.False(gm.landscapePanel.activeSelf);
		Assert.Equal(2, reports);
	}

	/// <summary>
	/// Row one shows a landscape orientation winning over a screen 600 wide and 1000 high; row two
	/// shows FaceUp falling back to that taller-than-wide shape, giving portrait; row three,
	/// Unknown at 1000 by 600, gives landscape.
	/// </summary>
	[Theory]
	[InlineData(DeviceOrientation.LandscapeLeft, 600, 1000, true)]
	[InlineData(DeviceOrientation.FaceUp, 600, 1000, false)]
	[InlineData(DeviceOrientation.Unknown, 1000, 600, true)]
	public void StartPicksTheLayoutByOrientationElseByScreenAspect(DeviceOrientation orientation, int width, int height, bool landscape)
	{
		Screen.width = width;
		Screen.height = height;
		GameManager gm = Screens(orientation);
		Assert.Equal(landscape, gm.landscapePanel.activeSelf);
		Assert.Equal(!landscape, gm.portraitPanel.activeSelf);
	}

	[Fact]
	public void OnlyTheAskedScreenShowsInBothLayouts()
	{
		GameManager gm = Screens();
		gm.OnShowMenu();
		gm.OnShowScreen(6);
		// Index 0 stays shown beside the asked screen, and opening a screen also closes the menu
		// popup.
		Assert.Equal(new[] { 0, 6 }, Shown(gm.GameScreens));
		Assert.Equal(new[] { 0, 6 }, Shown(gm.GameScreensPort));
		Assert.False(gm.menuPopup.activeSelf);
		gm.OnShowScreen(2);
		Assert.Equal(new[] { 0, 2 }, Shown(gm.GameScreens));
		Assert.Equal(new[] { 0, 2 }, Shown(gm.GameScreensPort));
	}

	[Fact]
	public void TheAdMultiplierScreenGivesWayToNineWhenNoneIsLeft()
	{
		GameManager gm = Screens();
		gm.OnShowScreen(8);
		Assert.Equal(new[] { 0, 8 }, Shown(gm.GameScreensPort));
		// Zeroing the limit is the only change between the two calls, so it alone turns the
		// request for 8 into screen 9.
		gm.adLimiter.adMultiplierLimit = 0;
		gm.OnShowScreen(8);
		Assert.Equal(new[] { 0, 9 }, Shown(gm.GameScreens));
		Assert.Equal(new[] { 0, 9 }, Shown(gm.GameScreensPort));
	}

	[Fact]
	public void ATabShowsItsUpgradesAndAloneTakesTheActiveColour()
	{
		GameManager gm = Screens();
		Assert.Equal(new[] { 0 }, Shown(gm.UpgradeScreen));
		// Tab 0 starts selected, with a white label while the other two are black.
		Assert.Equal(new[] { Color.white, Color.black, Color.black }, Colours(gm.upBtn));
		gm.OnSwitchScreen(2);
		Assert.Equal(new[] { 2 }, Shown(gm.UpgradeScreen));
		Assert.Equal(new[] { 2 }, Shown(gm.UpgradeScreenPort));
		Assert.Equal(new[] { Color.black, Color.black, Color.white }, Colours(gm.upBtn));
		Assert.Equal(new[] { Color.black, Color.black, Color.white }, Colours(gm.upBtnPort));
	}

	[Fact]
	public void TheMenuLaunchPopupAndSpecialOfferOpenAndClose()
	{
		GameManager gm = Screens();
		gm.OnShowMenu();
		Assert.True(gm.menuPopup.activeSelf);
		gm.OnCloseMenu();
		Assert.False(gm.menuPopup.activeSelf);
		gm.OnShowLaunchPop();
		Assert.True(gm.launchPopLand.activeSelf && gm.launchPopPort.activeSelf);
		gm.OnCloseLaunchPop();
		Assert.False(gm.launchPopLand.activeSelf || gm.launchPopPort.activeSelf);

		// Screen 14 in both layouts opens and closes with the special offer popups, so all of them
		// are checked as one set.
		GameObject[] offer = gm.specialOfferPopup.Concat(new[] { gm.GameScreens[14], gm.GameScreensPort[14] }).ToArray();
		gm.OnSpecialoffer();
		Assert.All(offer, o => Assert.True(o.activeSelf));
		// Closing by message here and by direct call below must leave the same state.
		MessageDispatcher.SendMessage(this, "OnCloseSpecialOffer", 0, 0);
		Assert.All(offer, o => Assert.False(o.activeSelf));
		gm.OnSpecialoffer();
		gm.OnCloseSpecialoffer();
		Assert.All(offer, o => Assert.False(o.activeSelf));
	}

	[Fact]
	public void ATabCodeSwitchesTheTabAndLightsDotZeroWhileTheMainDotPulses()
	{
		GameManager gm = Screens();
		// Code 13 both moves the upgrade tab to index 2 and lights dot 0 in both layouts as well
		// as the main dot.
		Notify("OnTriggerMenuNotifyOn", 13);
		Assert.Equal(new[] { 2 }, Shown(gm.UpgradeScreen));
		Assert.Equal(new[] { 0 }, Shown(gm.menucircle));
		Assert.Equal(new[] { 0 }, Shown(gm.menucirclePort));
		Assert.True(gm.menuMainCircle.activeSelf);

		Image dot = gm.menuMainCircle.GetComponent<Image>();
		// At 25, 49 and 73 frames of 1/60 s the dot has faded 25/60 and 49/60 of the way to
		// transparent, then come back 13/60 of the way.
		foreach (float alpha in new[] { 0.583f, 0.183f, 0.217f })
		{
			// Each 0.4 s run adds 24 frames, so the checks fall at frames 25, 49 and 73 once the
			// frame stepped in Screens is counted; the last argument compares to three decimal
			// places.
			EngineHost.Run(0.4f);
			Assert.Equal(alpha, dot.color.a, 3);
		}

		// Opening the menu leaves the main dot fully transparent after the next frame, and closing
		// it hides the dot.
		gm.OnShowMenu();
		EngineHost.Step();
		Assert.Equal(0, dot.color.a);
		gm.OnCloseMenu();
		Assert.False(gm.menuMainCircle.activeSelf);
	}

	[Fact]
	public void OnlyTheLastTabCodeClearsDotZero()
	{
		GameManager gm = Screens();
		// Codes 11 and 12 share dot 0, which stays lit until the last code that lit it is turned
		// off.
		Notify("OnTriggerMenuNotifyOn", 11);
		Notify("OnTriggerMenuNotifyOn", 12);
		Notify("OnTriggerMenuNotifyOff", 11);
		Assert.Equal(new[] { 0 }, Shown(gm.menucircle));
		Notify("OnTriggerMenuNotifyOff", 12);
		Assert.Empty(Shown(gm.menucircle));
		Assert.Empty(Shown(gm.menucirclePort));
	}

	[Fact]
	public void OtherCodesLightAndClearTheirOwnDotAndAResetClearsAll()
	{
		GameManager gm = Screens();
		Notify("OnTriggerMenuNotifyOn", 3);
		Notify("OnTriggerMenuNotifyOn", 5);
		Notify("OnTriggerMenuNotifyOff", 3);
		Assert.Equal(new[] { 5 }, Shown(gm.menucircle));
		Assert.Equal(new[] { 5 }, Shown(gm.menucirclePort));
		Notify("OnTriggerMenuNotifyOn", 1);
		// The reset clears every dot in both layouts, including dot 1 lit just before it.
		MessageDispatcher.SendMessage(this, "OnRestMenuTriggers", 0, 0);
		Assert.Empty(Shown(gm.menucircle));
		Assert.Empty(Shown(gm.menucirclePort));
	}

	[Fact]
	public void OpeningAScreenClearsTheDotShownForIt()
	{
		// Screen 3 looks up the tutorial and cash upgrades only in the main scene.
		EngineHost.Reset("Resort");
		GameManager gm = Screens();
		for (int i = 0; i < 6; i++)
		{
			Notify("OnTriggerMenuNotifyOn", i);
		}
		// Screens and dots pair by position: opening 1 clears dot 1, 3 clears 0, 4 clears 5, 5
		// clears 4 and 7 clears 2. Six dots start lit, so after the opening at index i, 5 - i
		// remain, e.g. 5 after screen 1 and 1 after screen 7.
		int[] screens = { 1, 3, 4, 5, 7 }, dots = { 1, 0, 5, 4, 2 };
		for (int i = 0; i < screens.Length; i++)
		{
			gm.OnShowScreen(screens[i]);
			Assert.DoesNotContain(dots[i], Shown(gm.menucircle));
			Assert.Equal(5 - i, Shown(gm.menucirclePort).Length);
		}
	}
}
