/*
 * Builds the main scene's object tree in code so that the game scripts find their objects by name
 * and path. Build creates each root group inactive, adds the components, and fills their fields
 * before anything is switched on. Unity runs a component's Awake and OnEnable only once its object
 * becomes active, so those methods see the values set here. The groups are then switched on in a
 * fixed order, because later scripts read state that earlier ones load. Node finds or creates
 * every object, so a path that already exists is reused rather than duplicated.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Plays the engine's part in loading the main scene: it makes the objects that the scripts find
/// by name, gives them their scene values and activates them, managers first.
/// </summary>
public class MainScene
{
	/// <summary>
	/// One business as given to Build; its fields become the initial values that GeneratorScript
	/// saves on its first enable.
	/// </summary>
	public struct Business
	{
		public string code, name;
		/// <summary>
		/// rate is the per-level price growth: with price 4 and rate 0.07, level 0 costs 4 and
		/// level 1 costs 4 * 1.07 = 4.28.
		/// </summary>
		public double price, rate, amount, managerCost;
		public float seconds;

		public Business(string code, string name, double price, double rate, double amount, float seconds, double managerCost)
		{
			this.code = code;
			this.name = name;
			this.price = price;
			this.rate = rate;
			this.amount = amount;
			this.seconds = seconds;
			this.managerCost = managerCost;
		}
	}

	public MoneyManager money;
	public MainGeneratorScript mainGen;
	public GeneratorScript[] generators;
	public ManagerBtnScript hireManager;
	public TutorialManager tutorial;
	public TimeManager timeManager;
	public TimerSingleton timer;
	public GameManager gameManager;

	/// <summary>
	/// Makes the objects of a path such as "A/B" under parent and returns the last one.
	/// </summary>
	public static GameObject Node(string path, GameObject parent = null, bool active = true)
	{
		// Each path part is looked up under the node found so far and created only if missing.
		// With no parent, the first part is never searched for, so a new root object is always
		// made.
		GameObject node = parent;
		foreach (string part in path.Split('/'))
		{
			Transform found = node == null ? null : node.transform.Find(part);
			GameObject next = found != null ? found.gameObject : new GameObject(part);
			next.transform.parent = node == null ? null : node.transform;
			node = next;
		}
		// Only the last node takes the active flag; newly created intermediate nodes stay active.
		node.SetActive(active);
		return node;
	}

	public static TextMeshProUGUI Text(string path, GameObject parent)
	{
		return Node(path, parent).AddComponent<TextMeshProUGUI>();
	}

	public static GameObject[] Nodes(string name, GameObject parent, int count)
	{
		GameObject[] nodes = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			// Children are named by suffixing the index, e.g. "Screen0" to "Screen14" for a count
			// of 15.
			nodes[i] = Node(name + i, parent);
		}
		return nodes;
	}

	public static MainScene Build(double startMoney, params Business[] businesses)
	{
		MainScene scene = new MainScene();
		// TimeManager is active at once; GeneratorScript finds it by the name "TimeManager"
		// whenever it reckons earnings.
		scene.timeManager = Node("TimeManager").AddComponent<TimeManager>();
		scene.timeManager.adMultiplierLimit = 1;

		// Inactive, so MoneyManager's Awake keeps startMoney only after totalMoney is set below.
		GameObject managers = Node("Managers", null, false);
		scene.money = Node("MoneyManager", managers).AddComponent<MoneyManager>();
		scene.money.worldName = "World1";
		scene.money.totalMoney = startMoney;
		scene.tutorial = Node("TutorialManager", managers).AddComponent<TutorialManager>();
		scene.tutorial.tutorialStats = new bool[14];

		GameObject generatorsObj = Node("Generators", null, false);
		scene.mainGen = generatorsObj.AddComponent<MainGeneratorScript>();
		// These arrays and AmountManager are indexed by each generator's num_generator, so all
		// must have one entry per business.
		scene.mainGen.genNames_Code = new string[businesses.Length];
		scene.mainGen.genNamesString = new string[businesses.Length];
		scene.mainGen.genIcons = new Sprite[businesses.Length];
		// GeneratorScript finds this object by the path "Managers/HireManager" to read a manager's
		// price.
		scene.hireManager = Node("HireManager", managers).AddComponent<ManagerBtnScript>();
		scene.hireManager.mainGen = scene.mainGen;
		scene.hireManager.AmountManager = new double[businesses.Length];
		scene.hireManager.nameManagerString = new string[businesses.Length];
		scene.generators = new GeneratorScript[businesses.Length];
		for (int i = 0; i < businesses.Length; i++)
		{
			Business b = businesses[i];
			scene.mainGen.genNames_Code[i] = b.code;
			scene.mainGen.genNamesString[i] = b.name;
			scene.mainGen.genIcons[i] = new Sprite();
			scene.hireManager.AmountManager[i] = b.managerCost;
			scene.hireManager.nameManagerString[i] = b.name + " Manager";
			// Under the inactive Generators object, each GeneratorScript's OnEnable, which reads
			// genNames_Code, waits until activation.
			GeneratorScript g = Node("LandScape/" + b.code, generatorsObj).AddComponent<GeneratorScript>();
			g.mainGen = scene.mainGen;
			g.num_generator = i;
			g.moneymanager = scene.money;
			g.buyBtn = Node("BuyBtn", g.gameObject).AddComponent<Button>();
			g.buyBtnPort = Node("BuyBtnPort", g.gameObject).AddComponent<Button>();
			g.upgradeAmount = b.price;
			g.percentIncrease = b.rate;
			g.amount = b.amount;
			g.tempTime = b.seconds;
			scene.generators[i] = g;
		}

		GameObject gameTimer = Node("GameTimer", null, false);
		scene.timer = gameTimer.AddComponent<TimerSingleton>();
		gameTimer.AddComponent<AudioFiles>().audioFiles = new AudioClip[8];
		gameTimer.AddComponent<IAP_Script>();

		scene.gameManager = BuildGameManager(scene);

		// Managers go first: MoneyManager loads the saved money that each generator's
		// OnUpdatePrice compares against on its own enable.
		managers.SetActive(true);
		generatorsObj.SetActive(true);
		gameTimer.SetActive(true);
		scene.gameManager.gameObject.SetActive(true);
		return scene;
	}

	/// <summary>
	/// The GameManager with the panels it shows and hides, in both layouts.
	/// </summary>
	static GameManager BuildGameManager(MainScene scene)
	{
		GameObject root = Node("GameManager", null, false);
		GameManager gm = root.AddComponent<GameManager>();
		gm.MoneyManagerObj = scene.money;
		gm.adLimiter = scene.timeManager;
		gm.menuPopup = Node("Menu", root);
		gm.launchPopLand = Node("LaunchPop", root);
		gm.launchPopPort = Node("LaunchPopPort", root);
		gm.landscapePanel = Node("Landscape", root);
		gm.portraitPanel = Node("Portrait", root);
		// Screen index 2 of both layouts receives the offline earnings texts below.
		gm.GameScreens = Nodes("Screen", gm.landscapePanel, 15);
		gm.GameScreensPort = Nodes("Screen", gm.portraitPanel, 15);
		foreach (string text in new[] { "TimeText", "MoneyEarn", "DoubleEarnText" })
		{
			Text("OfflineEarningSmallBg/" + text, gm.GameScreens[2]);
			Text("OfflineEarningBigBg/" + text, gm.GameScreensPort[2]);
		}
		gm.UpgradeScreen = Nodes("Upgrades", gm.landscapePanel, 3);
		gm.UpgradeScreenPort = Nodes("Upgrades", gm.portraitPanel, 3);
		gm.upBtn = Nodes("UpgradeTab", gm.landscapePanel, 3);
		gm.upBtnPort = Nodes("UpgradeTab", gm.portraitPanel, 3);
		for (int i = 0; i < 3; i++)
		{
			Text("Name/Name", gm.upBtn[i]);
			Text("Name/Name", gm.upBtnPort[i]);
		}
		gm.multiplierText = Text("Multiplier", gm.landscapePanel);
		gm.multiplierTextPort = Text("Multiplier", gm.portraitPanel);
		gm.popupDoubleErning = Node("DoubleEarning", gm.landscapePanel);
		gm.popupDoubleErningPort = Node("DoubleEarning", gm.portraitPanel);
		Text("OfflineEarningSmallBg/MoneyEarn", gm.popupDoubleErning);
		Text("OfflineEarningSmallBg/MoneyEarn", gm.popupDoubleErningPort);
		gm.menucircle = Nodes("MenuDot", gm.landscapePanel, 6);
		gm.menucirclePort = Nodes("MenuDot", gm.portraitPanel, 6);
		gm.menuMainCircle = Node("MenuMainDot", root);
		gm.menuMainCircle.AddComponent<Image>();
		gm.timeTextObj = new[] { Text("Tip", gm.popupDoubleErning), Text("Tip", gm.popupDoubleErningPort) };
		gm.specialOfferPopup = new[] { Node("SpecialOffer", gm.landscapePanel), Node("SpecialOffer", gm.portraitPanel) };
		return gm;
	}
}
