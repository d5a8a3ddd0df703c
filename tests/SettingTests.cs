/*
 * Builds a settings object by hand in the main scene, with eight empty audio clips on a GameTimer
 * node, a sound button holding IconOn and IconOff children, and one pane, credits panel and
 * version text, then activates it and steps a frame. The tests then check the sound switch and how
 * it persists across relaunches, which clip PopButton messages load and when they play, the
 * addresses BtnTapped prints, and the swap between the settings pane and the credits.
 */
using System;
using System.IO;
using System.Linq;
using com.ootii.Messages;
using UnityEngine;
using Xunit;

/// <summary>
/// The settings panel's sound switch, the button sounds, the links and the credits.
/// </summary>
public class SettingTests : GameTest
{
	static SettingScript Settings()
	{
		// Eight clips let codes 1 to 8 map to indices 0 to 7; GameTimer is also where the tests
		// look the clips up.
		MainScene.Node("GameTimer").AddComponent<AudioFiles>().audioFiles = Enumerable.Range(0, 8).Select(i => new AudioClip()).ToArray();
		SettingScript settings = Script<SettingScript>("Settings");
		settings.gameObject.AddComponent<AudioSource>();
		GameObject button = MainScene.Node("SoundBtn");
		MainScene.Node("IconOn", button);
		MainScene.Node("IconOff", button);
		settings.buttonColor = new[] { button };
		settings.settingPane = new[] { MainScene.Node("Pane") };
		settings.CreditPanel = new[] { MainScene.Node("Credits") };
		settings.versionText = new[] { MainScene.Text("Version", null) };
		settings.GplayRateMeLink = "market://rate";
		// Activating only after every field is assigned means start-up code sees them filled.
		settings.gameObject.SetActive(true);
		EngineHost.Step();
		return settings;
	}

	/// <summary>
	/// Sound counts as on only when the flag and both icons agree.
	/// </summary>
	static bool SoundOn(SettingScript settings) => settings.canAudio && settings.buttonColor[0].transform.Find("IconOn").gameObject.activeSelf
		&& !settings.buttonColor[0].transform.Find("IconOff").gameObject.activeSelf;

	[Fact]
	public void TheSoundSwitchIsSavedForTheScene()
	{
		SettingScript settings = Settings();
		Assert.True(SoundOn(settings));
		settings.OnMusicController();
		Assert.False(SoundOn(settings));

		// The off setting survives a relaunch of the same scene while the Resort scene starts with
		// sound on, so the switch is kept per scene; turning it back on is kept as well.
		Relaunch();
		settings = Settings();
		Assert.False(SoundOn(settings));
		Relaunch("Resort");
		Assert.True(SoundOn(Settings()));
		Relaunch();
		settings = Settings();
		settings.OnMusicController();
		Assert.True(SoundOn(settings));
		Relaunch();
		Assert.True(SoundOn(Settings()));
	}

	[Fact]
	public void AButtonPlaysItsClipByNumberOnceThePanelIsOpenAndOnlyWithSoundOn()
	{
		SettingScript settings = Settings();
		AudioSource player = settings.GetComponent<AudioSource>();
		AudioClip[] clips = GameObject.Find("GameTimer").GetComponent<AudioFiles>().audioFiles;
		// Code 3 loads clip index 2, but nothing plays before the panel has run 0.6 s.
		MessageDispatcher.SendMessage(this, "PopButton", 3, 0);
		Assert.Same(clips[2], player.clip);
		Assert.False(player.isPlaying);

		EngineHost.Run(0.6f);
		MessageDispatcher.SendMessage(this, "PopButton", 8, 0);
		Assert.Same(clips[7], player.clip);
		Assert.True(player.isPlaying);
		// There is no clip at index 8, so code 9 leaves the loaded clip and playback unchanged.
		MessageDispatcher.SendMessage(this, "PopButton", 9, 0);
		Assert.Same(clips[7], player.clip);
		Assert.True(player.isPlaying);

		// With sound off, a code still loads its clip but does not play it.
		settings.OnMusicController();
		MessageDispatcher.SendMessage(this, "PopButton", 1, 0);
		Assert.Same(clips[0], player.clip);
		Assert.False(player.isPlaying);
	}

	[Fact]
	public void LinksOpenTheirAddressesAndTheCreditsTakeThePanelsPlace()
	{
		SettingScript settings = Settings();
		// OpenURL calls are observed as printed lines, so console output is captured; the finally
		// restores the console even if a tap throws.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			foreach (string name in new[] { "privacy", "restore", "contactus", "rateme" })
			{
				settings.BtnTapped(name);
			}
		}
		finally
		{
			Console.SetOut(console);
		}
		string[] urls = output.ToString().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("OpenURL ")).ToArray();
		// Four taps give three addresses because restore prints no OpenURL line.
		Assert.Equal(3, urls.Length);
		Assert.Equal("OpenURL http://studio.example/privacy-policy/", urls[0]);
		// The mail subject must be Feedback followed by at least one space-encoded word, and the
		// body is fixed.
		Assert.Matches(@"^OpenURL mailto:support@studio\.example\?subject=Feedback(%20\w+)+&body=message$", urls[1]);
		Assert.Equal("OpenURL market://rate", urls[2]);

		// Credits hides the pane and shows the credits panel, and closecredits reverses both.
		settings.BtnTapped("credits");
		Assert.False(settings.settingPane[0].activeSelf);
		Assert.True(settings.CreditPanel[0].activeSelf);
		settings.BtnTapped("closecredits");
		Assert.True(settings.settingPane[0].activeSelf);
		Assert.False(settings.CreditPanel[0].activeSelf);
	}
}
