using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from nothing: no objects, time 0, and an empty save folder of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	readonly CultureInfo culture = CultureInfo.CurrentCulture;

	protected GameTest()
	{
		ES2.Folder = folder;
		EngineHost.Reset();
	}

	public void Dispose()
	{
		CultureInfo.CurrentCulture = culture;
		EngineHost.Reset();
		if (Directory.Exists(folder))
		{
			Directory.Delete(folder, true);
		}
	}

	protected static readonly MainScene.Business Lemon = new MainScene.Business("Lemon", "Lemonade Stand", 4, 0.07, 10, 1f, 500);
	protected static readonly MainScene.Business News = new MainScene.Business("News", "Newspaper Route", 60, 0.15, 60, 3f, 15000);

	/// <summary>
	/// A script on a new inactive object, so that its fields can be set before it wakes, as a
	/// scene sets them; activate its object after.
	/// </summary>
	protected static T Script<T>(string path, GameObject parent = null) where T : Component, new()
	{
		return MainScene.Node(path, parent, false).AddComponent<T>();
	}

	/// <summary>
	/// The main scene with the lemonade stand and the newspaper route, after its first frame.
	/// </summary>
	protected static MainScene Economy(double money)
	{
		MainScene scene = MainScene.Build(money, Lemon, News);
		EngineHost.Step();
		return scene;
	}

	/// <summary>
	/// Moves a saved time stamp back by seconds, as the clock would have moved on while away.
	/// </summary>
	protected static void Away(string key, double seconds)
	{
		ES2.Save(DateTime.Now.AddSeconds(-seconds).ToBinary().ToString(), key);
	}

	/// <summary>
	/// Quits the game and forgets every object; the saved game stays for the next launch.
	/// </summary>
	protected static void Relaunch(string scene = "MainScene")
	{
		EngineHost.Quit();
		EngineHost.Reset(scene);
	}
}
