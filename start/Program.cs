// The start: does the engine's part and no more. It builds what the scene would hold, runs the
// frames, and turns typed commands into swipes, button clicks, waits and the app going to the
// background.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main opens the PlayerPrefs file, builds the game scene or the Benchmark03 scene, runs one frame
/// so that every active behaviour gets Awake and then Start, and then feeds each console line to
/// Run until input ends or a quit is asked for. Scene objects are created in a set order, and the
/// engine visits them in that order, so the order in BuildScene decides which Awake and Start run
/// first. Click and Show find objects by walking the engine's object list. The static paused flag
/// ties the pause and resume commands to wait.
/// </summary>
public static class Program
{
	/// <summary>
	/// BuildScene gives this same value to Application.identifier and to the SecurityManager's
	/// appIdentifier.
	/// </summary>
	public const string AppIdentifier = "com.example.flipper";

	/// <summary>
	/// Set by pause and cleared by resume and by BuildCamera; while it is set, wait runs no frames.
	/// </summary>
	static bool paused;

	public static void Main(string[] args)
	{
		// This has to come first, because PlayerPrefs has no dictionary until Open, and
		// GameManager.Awake reads the money in the first frame.
		PlayerPrefs.Open("PlayerPrefs.txt");
		// A second argument gives the spawn type; when there is none, the type is 0.
		if (args.Length > 0 && args[0] == "Benchmark03")
		{
			BuildBenchmark(args.Length > 1 ? int.Parse(args[1]) : 0);
		}
		else
		{
			BuildScene();
		}
		// After this frame KnifeDataManager.instance and the other singletons exist and
		// GameManager.Start has filled the rows, so the first command finds the game ready.
		Engine.Frame();
		string line;
		// The loop stops at end of input or once Application.Quit has set quitRequested, whether
		// that came from the quit command or from a behaviour.
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			Run(line);
		}
		// Only behaviours that have woken and are active get this; GameManager saves the time
		// here.
		Engine.Send("OnApplicationQuit");
	}

	static GameObject Make(string name, GameObject parent = null, bool active = true)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.parent = parent?.transform;
		// An inactive object, or one under an inactive parent, gets no Awake, Start or Update and
		// cannot be clicked.
		gameObject.SetActive(active);
		return gameObject;
	}

	static Button MakeButton(string name, Action onClick, GameObject parent = null)
	{
		Button button = Make(name, parent).AddComponent<Button>();
		button.onClick = onClick;
		return button;
	}

	// A hidden panel: a UI image, as in the scene.
	static GameObject Panel(string name, GameObject parent = null)
	{
		GameObject panel = Make(name, parent, false);
		panel.AddComponent<Image>();
		return panel;
	}

	// As an inspector would: each empty Image and Text field gets a new object named after it.
	static void Wire(object target, string suffix, GameObject parent)
	{
		foreach (FieldInfo field in target.GetType().GetFields())
		{
			// Only fields still null are filled, so a field set before Wire keeps its object; for
			// example Wire(ui, "", null) leaves rewardText, made just before, alone.
			if (field.GetValue(target) == null && (field.FieldType == typeof(Image) || field.FieldType == typeof(Text)))
			{
				// The suffix keeps the names of the rows apart, so Click can reach each row's
				// objects by name.
				field.SetValue(target, Make(field.Name + suffix, parent).AddComponent(field.FieldType));
			}
		}
	}

	static void BuildCamera()
	{
		Engine.Reset();
		paused = false;
		Camera camera = Make("Main Camera").AddComponent<Camera>();
		// A half-height of 5 units on 960 pixels gives 96 pixels per unit, so a 288-pixel swipe is
		// 3 world units, the drag that Knife's comment works through.
		camera.orthographicSize = 5f;
		camera.pixelWidth = 540;
		camera.pixelHeight = 960;
	}

	public static void BuildScene()
	{
		BuildCamera();
		Application.identifier = AppIdentifier;
		SecurityManager security = Make("SecurityManager").AddComponent<SecurityManager>();
		security.appIdentifier = AppIdentifier;
		Sprite upgradeSprite = new Sprite { name = "upgradeSprite" };
		Sprite unlockSprite = new Sprite { name = "unlockSprite" };
		List<KnifeGridItem> rows = new List<KnifeGridItem>();
		List<VideoUpgrade> videoUpgrades = new List<VideoUpgrade>();
		// The ids 0 to 5 end the names, so "click Upgrade3" reaches the fourth row.
		for (int id = 0; id < 6; id++)
		{
			Knife knife = Make("knife" + id, null, false).AddComponent<Knife>();
			knife.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "knifeSprite" + id };
			// Knife.Start copies this into knifeStartPos when the knife first becomes active, and
			// every flight starts and ends there.
			knife.transform.position = new Vector2(0f, -0.67f);
			KnifeGridItem row = Make("knifeGridItem" + id).AddComponent<KnifeGridItem>();
			row.knife = knife;
			// GiveForce divides the launch speed by this mass.
			row.mass = 1f;
			row.upgradeSprite = upgradeSprite;
			row.unlockSprite = unlockSprite;
			row.disableColor = new Color(0.5f, 0.5f, 0.5f);
			row.upgradeColor = new Color(0f, 1f, 0f);
			row.autoFlipColor = new Color(1f, 0.5f, 0f);
			row.knifeUnlockedColor = new Color(1f, 1f, 1f);
			row.knifeSelectedColor = new Color(1f, 1f, 0f);
			Wire(row, id.ToString(), row.gameObject);
			MakeButton("Upgrade" + id, row.Upgrade, row.gameObject);
			MakeButton("SelectKnife" + id, row.SelectKnife, row.gameObject);
			MakeButton("UnlockAutoFlip" + id, row.UnlockAutoFlip, row.gameObject);
			// It starts hidden; GameManager.periodicCheck turns it on.
			VideoUpgrade videoUpgrade = Make("ShowVideo" + id, row.gameObject, false).AddComponent<VideoUpgrade>();
			videoUpgrade.gridItem = row;
			videoUpgrade.gameObject.AddComponent<Button>().onClick = videoUpgrade.ShowVideo;
			rows.Add(row);
			videoUpgrades.Add(videoUpgrade);
		}

		GameObject scripts = Make("Scripts");
		security.scriptsGameObject = scripts;
		// UImanager is the first component on Scripts and GameManager the last, so in the Start
		// pass UImanager.Start sets UImanager.instance before GameManager.Start uses it.
		UImanager ui = scripts.AddComponent<UImanager>();
		ui.tutorial = Panel("tutorial");
		ui.rewardPanel = Panel("rewardPanel");
		ui.rewardText = Make("rewardText", ui.rewardPanel).AddComponent<Text>();
		ui.collectButton = MakeButton("Collect", () => ui.collectPrize(1), ui.rewardPanel);
		ui.collectx2Button = MakeButton("Collectx2", () => adController.current.ShowIncentivizedAdForCollectx2(), ui.rewardPanel);
		Wire(ui, "", null);
		ui.unsuccessfulFlipImage.fillAmount = 0f;
		ui.earningAnimTexts = new List<TextMeshPro>();
		for (int i = 0; i < 3; i++)
		{
			TextMeshPro earningAnimText = Make("earningAnimText" + i, Make("earningAnim" + i)).AddComponent<TextMeshPro>();
			earningAnimText.gameObject.AddComponent<Animation>();
			ui.earningAnimTexts.Add(earningAnimText);
		}

		scripts.AddComponent<KnifeDataManager>();
		TouchManager touch = scripts.AddComponent<TouchManager>();
		touch.startPoint = Make("startPoint").transform;
		touch.endPoint = Make("endPoint").transform;
		touch.middlePoints = Enumerable.Range(0, 8).Select(i => Make("middlePoint" + i).transform).ToList();

		BoosterManager booster = scripts.AddComponent<BoosterManager>();
		Wire(booster, "", null);
		booster.timerFor60Seconds.fillAmount = booster.timerFor600Seconds.fillAmount = 0f;

		RateUs rateUs = scripts.AddComponent<RateUs>();
		rateUs.RateUsPanel = Panel("RateUsPanel");
		rateUs.androidPopUp = Panel("androidPopUp", rateUs.RateUsPanel);
		rateUs.iosPopUp = Panel("iosPopUp", rateUs.RateUsPanel);
		// These fields go under androidPopUp, so they show and hide with it.
		Wire(rateUs, "", rateUs.androidPopUp);
		MakeButton("RateYes", () => rateUs.OnRatePopUpClose(1), rateUs.androidPopUp);
		MakeButton("RateLater", () => rateUs.OnRatePopUpClose(0), rateUs.androidPopUp);
		MakeButton("RateNo", () => rateUs.OnRatePopUpClose(-1), rateUs.androidPopUp);

		adController ads = scripts.AddComponent<adController>();
		MakeButton("Booster0", () => ads.ShowIncentivizedAdForBooster(0));
		MakeButton("Booster1", () => ads.ShowIncentivizedAdForBooster(1));
		MakeButton("TestHeyzap", ads.TestHeyzap);

		GameManager game = scripts.AddComponent<GameManager>();
		game.knifeGridItems = rows;
		game.videoUpgrades = videoUpgrades;
	}

	public static void BuildBenchmark(int spawnType)
	{
		BuildCamera();
		Benchmark03 benchmark = Make("Benchmark03").AddComponent<Benchmark03>();
		benchmark.SpawnType = spawnType;
		benchmark.NumberOfNPC = 12;
		benchmark.TheFont = new Font { name = "placeholder font", material = new Material() };
	}

	public static void Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			// A blank line gives no words, so FirstOrDefault returns null and nothing happens.
			switch (words.FirstOrDefault())
			{
			case null:
				break;
			case "swipe":
				// Fewer than four numbers gives an index error on p, and a bad number gives a
				// format error; the catch below reports both.
				float[] p = words.Skip(1).Take(4).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
				Swipe(p[0], p[1], p[2], p[3]);
				break;
			case "click":
				Click(words[1]);
				break;
			case "wait":
				// One frame per sixtieth of a second, so "wait 2.5" runs 150 frames, fewer if a
				// quit is asked for part way.
				for (int i = 0; i < Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) * 60) && !paused && !Application.quitRequested; i++)
				{
					Engine.Frame();
				}
				break;
			case "pause":
			case "resume":
				paused = words[0] == "pause";
				Engine.Send("OnApplicationPause", paused);
				break;
			case "show":
				Show();
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Console.WriteLine("unknown command: " + words[0] + " (swipe X1 Y1 X2 Y2, click NAME, wait SECONDS, pause, resume, show, quit)");
				break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			// Any other exception is not caught here and ends Main.
			Console.WriteLine("can't read: " + line);
		}
	}

	// Press, drag and release, a frame each, in screen pixels from the bottom left.
	static void Swipe(float x1, float y1, float x2, float y2)
	{
		// The press, the drag and the release each take one frame, so TouchManager sees
		// GetMouseButtonDown, then GetMouseButton at the end point, then GetMouseButtonUp.
		Input.mousePosition = new Vector3(x1, y1, 0f);
		Input.down = Input.held = true;
		Engine.Frame();
		Input.down = false;
		Input.mousePosition = new Vector3(x2, y2, 0f);
		Engine.Frame();
		Input.held = false;
		Input.up = true;
		Engine.Frame();
		Input.up = false;
	}

	static void Click(string name)
	{
		// With duplicate names, the object created first is the one found.
		Button button = Engine.objects.Find(o => o.name == name)?.GetComponent<Button>();
		if (button == null)
		{
			Console.WriteLine("unknown button: " + name);
		}
		else if (!button.gameObject.activeInHierarchy || !button.interactable)
		{
			// The onClick action is not called, just as a hidden or disabled button would not
			// respond.
			Console.WriteLine(name + " can't be clicked now");
		}
		else
		{
			button.onClick();
		}
	}

	// A line for each active object that shows something.
	static void Show()
	{
		foreach (GameObject gameObject in Engine.objects.Where(o => o.activeInHierarchy))
		{
			foreach (Component component in gameObject.components)
			{
				// Components of other types give "" and print no line.
				string shown = component switch
				{
					Text text => text.text,
					TextMeshPro text => text.text,
					TextMesh text => text.text,
					Image image => "fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) + " colour " + image.color,
					Button button => button.interactable ? "interactable" : "not interactable",
					Knife knife => "position " + (Vector2)knife.transform.position + " angle " + knife.transform.eulerAngles.z.ToString("0", CultureInfo.InvariantCulture),
					_ => ""
				};
				if (shown != "")
				{
					Console.WriteLine(gameObject.name + ": " + shown);
				}
			}
		}
	}
}
