/*
 * Builds a MusicManager with its own AudioSource and one button holding IconOn and IconOff
 * children, wakes it with a frame, and checks play state and icons after the switch, relaunches
 * and suspend messages. The switch is saved per scene: off survives a relaunch of MainScene, while
 * Resort starts playing.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Music on/off, saved per scene, with the icons following.
/// </summary>
public class MusicTests : GameTest
{
	static MusicManager Music()
	{
		MusicManager music = Script<MusicManager>("Music");
		music.gameObject.AddComponent<AudioSource>();
		GameObject button = MainScene.Node("MusicBtn");
		MainScene.Node("IconOn", button);
		MainScene.Node("IconOff", button);
		music.buttonColor = new[] { button };
		music.gameObject.SetActive(true);
		EngineHost.Step();
		return music;
	}

	/// <summary>
	/// True only with the on icon shown and the off icon hidden, so a half-switched pair fails.
	/// </summary>
	static bool IconOn(MusicManager music) => music.buttonColor[0].transform.Find("IconOn").gameObject.activeSelf
		&& !music.buttonColor[0].transform.Find("IconOff").gameObject.activeSelf;

	[Fact]
	public void MusicStartsOnAndTheSwitchIsSavedForTheScene()
	{
		MusicManager music = Music();
		Assert.True(music.GetComponent<AudioSource>().isPlaying);
		Assert.True(IconOn(music));

		music.OnMusicController();
		Assert.False(music.GetComponent<AudioSource>().isPlaying);
		Assert.False(IconOn(music));

		Relaunch();
		music = Music();
		Assert.False(music.GetComponent<AudioSource>().isPlaying);
		Assert.False(IconOn(music));

		Relaunch("Resort");
		Assert.True(Music().GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void ASuspendNeverOverridesMusicSwitchedOff()
	{
		MusicManager music = Music();
		com.ootii.Messages.MessageDispatcher.SendMessage(this, "OnMusicSuspend", 0, 0);
		Assert.False(music.GetComponent<AudioSource>().isPlaying);
		// A suspend with 0 stops the music and one with 2 resumes it, but only while the switch is
		// on.
		com.ootii.Messages.MessageDispatcher.SendMessage(this, "OnMusicSuspend", 2, 0);
		Assert.True(music.GetComponent<AudioSource>().isPlaying);

		music.OnMusicController();
		com.ootii.Messages.MessageDispatcher.SendMessage(this, "OnMusicSuspend", 2, 0);
		Assert.False(music.GetComponent<AudioSource>().isPlaying);
	}
}
