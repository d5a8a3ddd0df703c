using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: loads the main scene with three businesses, buys levels, hires a manager, runs a
/// minute of game time and quits, printing the economy before and after. The game is saved in
/// SaveData, so a second run goes on from where the first one quit.
/// </summary>
public static class Program
{
	public static void Main()
	{
		ES2.Folder = Path.Combine(Environment.CurrentDirectory, "SaveData");
		EngineHost.Reset();
		MainScene scene = MainScene.Build(1000,
			new MainScene.Business("Lemon", "Lemonade Stand", 4, 0.07, 10, 1f, 500),
			new MainScene.Business("News", "Newspaper Route", 60, 0.15, 60, 3f, 15000),
			new MainScene.Business("Wash", "Car Wash", 720, 0.14, 540, 6f, 100000));
		EngineHost.Step();
		Print("Before", scene);

		for (int i = 0; i < 5; i++)
		{
			scene.gameManager.OnUpgradeProfit("Lemon");
		}
		scene.gameManager.OnUpgradeProfit("News");
		scene.gameManager.OnBuyManager("Lemon");
		Print("Bought 5 Lemonade Stand levels, 1 Newspaper Route level, hired the Lemonade Stand manager", scene);

		EngineHost.Run(60f);
		Print("After a minute", scene);
		EngineHost.Quit();
	}

	static void Print(string title, MainScene scene)
	{
		Console.WriteLine("== " + title);
		Console.WriteLine("money $" + scene.money.GetStringForValue(scene.money.totalMoney) + ", lifetime earnings $" + scene.money.GetStringForValue(scene.money.lifeTimeEarnings));
		foreach (GeneratorScript g in scene.generators)
		{
			Console.WriteLine("  " + scene.mainGen.genNamesString[g.num_generator] + ": level " + g.levelItem + ", $" + scene.money.GetStringForValue(g.earningsPerCycle) + " every " + g.tempTime + " s" + (g.hasManagerGen ? ", managed" : ""));
		}
	}
}
