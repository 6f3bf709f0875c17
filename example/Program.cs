// The start: does the engine's part and no more. It starts the server stand-ins on loopback and
// points the game's server hosts at them, builds the game's scenes in code (the first scene with
// the framework's boot and GameManagerSeed; the GameMgr scene with Wizard.SetUp, the task manager,
// the video hosting managers and the UI root; the blank scene between scenes; the title scene),
// loads the first scene and runs frames. Lines on standard input act as the user:
//   tap NAME   the engine's click on the active object of that name in front (the dialog in front):
//              pressed, a frame run, then let go, as a finger's tap
//   tap NAME #N  the same on the N-th active object of that name (from 1, in the scene tree's
//              order: the items of a list)
//   touch NAME a touch on the board (the battle's cards and leaders): the pointer goes over the
//              first active object of that name, rests there, presses and lets go
//   drag NAME TARGET  presses on NAME (the pointer rested there first), moves the pointer a little
//              and then up over TARGET (an object's name, or "up" for the board above) and lets
//              go there (a card played, an attack); "TARGET #N" the N-th active object of that
//              name, in the order they were made
//   slide NAME VALUE  drags the slider of the active object of that name in front (e.g. a
//              settings row: BGM, SE, VOICE) to VALUE, from 0 to 1, and lets go; "NAME #N" as tap;
//              a greyed slider takes no drag
//   swipe NAME DX DY  presses on the active object of that name in front ("NAME #N" as tap),
//              moves the pointer by DX, DY screen pixels (right and up) over a few frames and lets
//              go: a list dragged, a card flicked
//   key KEY    a key press (a UnityEngine.KeyCode name, e.g. Escape)
//   wait N     run N frames
//   show       print what the current screen shows (its labels' texts, images, switches and
//              sliders' values)
//   type TEXT  types TEXT into the input last tapped (its UIInput, else its label) and submits it
//              with Enter; TEXT may be empty
// Without input lines it runs until the game has settled on a screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	/// <summary>Frames run after each input line (a tap's effects take a few frames).</summary>
	private const int FRAMES_PER_LINE = 30;

	public static void Main(string[] args)
	{
		// A player name (dotnet run --project example -- NAME) gives the game a player of its own
		// (its data folder and game server user), so that two programs on one machine can meet in a
		// network battle through one realtime server (WIZARD_REALTIME_SERVER_PORT set alike); the
		// name started again comes back as it left (its prefs and game server state). Without a
		// name the game server starts from its initial state each time, and so does the
		// engine's data (prefs), as on a fresh device. "new" after the name (-- NAME new) begins
		// as a brand-new account: no name, no agreement, the tutorial's first step.
		// "--realtime-server" starts the realtime battle server stand-in alone and keeps it running
		// until the program is ended, so that a battle outlives the programs that played it.
		if (args.Length > 0 && args[0] == "--realtime-server")
		{
			Console.WriteLine("[Realtime] " + RealtimeServer.Start());
			System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
		}
		if (args.Length == 0 && Directory.Exists(Application.DataRoot))
		{
			Directory.Delete(Application.DataRoot, true);
		}
		GameStart.Boot(args.Length > 0 ? GameStart.NewPlayer(Path.Combine(Path.GetTempPath(), "wizard-player-" + args[0]), GameStart.ViewerIdOf(args[0]), args.Length > 1 && args[1] == "new") : null);
		RunFrames(600);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			string rest = words.Length > 1 ? words[1] : string.Empty;
			switch (words[0])
			{
			case "tap":
				bool tapped = UICamera.Click(Nth(rest, out int nth), nth);
				Console.WriteLine("tap " + rest + (tapped ? string.Empty : ": nothing to tap"));
				RunFrames(FRAMES_PER_LINE);
				break;
			case "slide":
				int cut = rest.LastIndexOf(' ');
				float value = 0f;
				bool isValue = cut > 0 && float.TryParse(rest.Substring(cut + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
				bool slid = isValue && UICamera.Slide(Nth(rest.Substring(0, cut), out int nthSlider), nthSlider, value);
				Console.WriteLine("slide " + rest + (slid ? string.Empty : isValue ? ": nothing to slide" : ": no value from 0 to 1"));
				RunFrames(FRAMES_PER_LINE);
				break;
			case "swipe":
				string[] move = rest.Split(' ');
				float dx = 0f, dy = 0f;
				bool isMove = move.Length > 2 && float.TryParse(move[move.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out dx) && float.TryParse(move[move.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy);
				bool swiped = isMove && UICamera.Swipe(Nth(string.Join(" ", move, 0, move.Length - 2), out int nthSwiped), nthSwiped, new Vector2(dx, dy));
				Console.WriteLine("swipe " + rest + (swiped ? string.Empty : isMove ? ": nothing to swipe" : ": no move DX DY"));
				RunFrames(FRAMES_PER_LINE);
				break;
			case "touch":
			case "drag":
			case "rclick":
				Console.WriteLine(line.Trim());
				if (!Gesture(words[0], rest))
				{
					Console.WriteLine("  nothing to touch");
				}
				RunFrames(FRAMES_PER_LINE);
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
				RunFrames(FRAMES_PER_LINE);
				break;
			case "wait":
				RunFrames(int.Parse(rest));
				break;
			case "show":
				Console.WriteLine(GameStart.Show());
				break;
			case "type":
				Console.WriteLine("type " + rest + (Type(rest) ? string.Empty : ": no input tapped"));
				RunFrames(FRAMES_PER_LINE);
				break;
			}
		}
	}

	/// <summary>"NAME" or "NAME #N" (the N-th active object of that name, from 1): the name, and N (0 for none).</summary>
	private static string Nth(string text, out int nth)
	{
		int hash = text.LastIndexOf(" #", StringComparison.Ordinal);
		nth = 0;
		return hash > 0 && int.TryParse(text.Substring(hash + 2), out nth) ? text.Substring(0, hash) : text;
	}

	/// <summary>
	/// Types the text into the input that was tapped last and presses Enter, which submits it as a
	/// user's would; or sets the text of that object's label.
	/// </summary>
	private static bool Type(string text)
	{
		GameObject go = UICamera.selectedObject;
		UIInput input = go != null ? go.GetComponentInParent<UIInput>() : null;
		if (input != null)
		{
			input.value = text;
			UICamera.selectedObject = input.gameObject;
			Input.PressKey(KeyCode.Return);
			return true;
		}
		UILabel label = go != null ? go.GetComponentInChildren<UILabel>() : null;
		if (label != null)
		{
			label.text = text;
		}
		return label != null;
	}

	/// <summary>Screen point of a press on the board, and how far up a drag moves the pointer.</summary>
	private static readonly Vector2 PRESS_POINT = new Vector2(960f, 400f);
	private static readonly Vector2 DRAG_MOVE = new Vector2(0f, 300f);

	/// <summary>
	/// A touch (press and let go on one object; an rclick with the right button) or a drag (press
	/// on one object, move up over another, let go), a few frames apart as a finger or a mouse does
	/// it: the pointer rests on the object before the press (a mouse's hover zooms the hand), and a
	/// drag leaves it by a short move first, as a pointer passes on its way.
	/// </summary>
	private static bool Gesture(string kind, string args)
	{
		string[] names = args.Split(' ');
		GameObject from = GameObject.Find(names[0]);
		GameObject to = (kind == "drag" && names.Length > 1 && names[1] != "up") ? GameObject.Find(names[1]) : null;
		if (to != null && names.Length > 2 && names[2].StartsWith("#", StringComparison.Ordinal))
		{
			// "#N": the N-th active object of that name, in the order they were made (two leaders of one class).
			to = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(o => o.name == names[1]).ElementAtOrDefault(int.Parse(names[2].Substring(1)) - 1);
		}
		if (from == null || (kind == "drag" && names.Length > 1 && names[1] != "up" && to == null))
		{
			return false;
		}
		KeyCode button = kind == "rclick" ? KeyCode.Mouse1 : KeyCode.Mouse0;
		Physics.PointerOver(from);
		Input.SetMousePosition(PRESS_POINT);
		RunFrames(30);
		Input.HoldKey(button, true);
		RunFrames(5);
		if (kind == "drag")
		{
			Input.SetMousePosition(PRESS_POINT + DRAG_MOVE * 0.1f);
			RunFrames(2);
			Physics.PointerOver(to);
			Input.SetMousePosition(PRESS_POINT + DRAG_MOVE);
			RunFrames(5);
		}
		Input.HoldKey(button, false);
		RunFrames(2);
		Physics.PointerOver(null);
		return true;
	}

	private static UIManager.ViewScene s_shownScene = UIManager.ViewScene.None;

	/// <summary>Runs frames, printing the screen's name each time the game changes screens.</summary>
	private static void RunFrames(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			Engine.Step();
			UIManager ui = UIManager.GetInstance();
			if (ui != null && ui.GetCurrentScene() != s_shownScene)
			{
				s_shownScene = ui.GetCurrentScene();
				Console.WriteLine("[View] " + s_shownScene);
			}
		}
	}
}

/// <summary>What the engine does before the game's first frame (the tests start the game this way too).</summary>
public static class GameStart
{
	/// <summary>
	/// Starts the server stand-ins (the game server on a fresh copy of its user state), points the
	/// game's hosts at them, registers the scenes and loads the first one; frames are the caller's.
	/// A state file given keeps the game server's user state there (a game instance of its own).
	/// </summary>
	public static void Boot(string stateFile = null)
	{
		string gameServer = GameServer.Start(stateFile);
		RealtimeServer.Start();
		WWW.Redirects[Host(Wizard.SystemDefine._applicationServerUrl)] = gameServer;
		WWW.Redirects[Host(Wizard.SystemDefine._deckBuilderUrl)] = gameServer;

		SceneManager.RegisterScene("Main", () =>
		{
			new GameObject("BootSystem").AddComponent<Cute.BootSystem>();
			new GameObject("GameManagerSeed").AddComponent<GameManagerSeed>();
		});
		SceneManager.RegisterScene("GameMgr", BuildGameMgr);
		SceneManager.RegisterScene("_Blank", () => SceneManager.LoadScene(Cute.Toolbox.SceneManager.ActiveSceneType.ToString()));
		SceneManager.RegisterScene("Title", () => new GameObject("TitleController").AddComponent<TitleController>());
		SceneManager.LoadScene("Main");
	}

	/// <summary>
	/// A new player in a fresh folder: the engine's data (prefs) is kept there, and a copy of the
	/// game server's initial user state that signs up with the given viewer id; returns that
	/// state file for <see cref="Boot"/>. A new account is as the server's sign-up makes one: no
	/// name, no agreement to the terms or the privacy policy, the tutorial's first step. A folder
	/// that holds a player already is kept as it is (the player comes back), unless a new account.
	/// </summary>
	public static string NewPlayer(string folder, int viewerId, bool newAccount = false)
	{
		string stateFile = Path.Combine(folder, "user.json");
		if (!newAccount && File.Exists(stateFile))
		{
			Application.DataRoot = folder;
			return stateFile;
		}
		if (Directory.Exists(folder))
		{
			Directory.Delete(folder, true);
		}
		Directory.CreateDirectory(folder);
		Application.DataRoot = folder;
		JsonData state = JsonMapper.ToObject(File.ReadAllText(GameServer.InitialStatePath));
		state["signup_viewer_id"] = viewerId;
		if (newAccount)
		{
			state["user_info"]["name"] = string.Empty;
			state["agreement"]["tos_agreed_id"] = 0;
			state["agreement"]["policy_agreed_id"] = 0;
			state["user_tutorial"]["tutorial_step"] = 1;
		}
		File.WriteAllText(stateFile, state.ToJson());
		return stateFile;
	}

	/// <summary>A viewer id of its own for a player name.</summary>
	public static int ViewerIdOf(string name)
	{
		int hash = 17;
		foreach (char c in name)
		{
			hash = unchecked(hash * 31 + c);
		}
		return 900000000 + (hash & 0x7fffffff) % 9999999;
	}

	/// <summary>The GameMgr scene: the game's managers under one object that survives scene changes, and the UI root.</summary>
	private static void BuildGameMgr()
	{
		GameObject gameMgr = new GameObject("GameMgr");
		gameMgr.AddComponent<Wizard.SetUp>();
		gameMgr.AddComponent<TaskManager>();
		new GameObject("VideoHostingManager").AddComponent<VideoHostingManager>().transform.parent = gameMgr.transform;
		// Its serialized parts (the video site's notice) come from its prefab: placeholders here.
		Engine.NewPlaceholder("VideoHostingUtil").AddComponent<VideoHostingUtil>().transform.parent = gameMgr.transform;
		new GameObject("VideoHostingInitializer").AddComponent<VideoHostingInitializer>().transform.parent = gameMgr.transform;
		UnityEngine.Object.Instantiate(Resources.Load("GameMgr/UIManager"), gameMgr.transform);
		new GameObject("GameTitleController").AddComponent<Cute.GameTitleController>();
	}

	/// <summary>The current screen's name and what it shows (and what the dialog in front shows).</summary>
	public static string Show()
	{
		UIManager ui = UIManager.GetInstance();
		UIBase view = (ui == null) ? null : ui.GetUiBaseOfCurrentScene();
		if (view == null)
		{
			return "(no screen)";
		}
		List<string> texts = Shown(view);
		if (ui.IsCurrentScene(UIManager.ViewScene.MyPage) && MyPageUINew.GetInstance() != null)
		{
			// My page's menus are its sub view.
			texts.AddRange(Shown(MyPageUINew.GetInstance()));
		}
		string shown = "[" + ui.GetCurrentScene() + "] " + string.Join(" | ", texts);
		DialogBase dialog = ui.NowOpenDialog;
		if (dialog != null && dialog.gameObject.activeInHierarchy)
		{
			// A dialog in front (e.g. the settings): what it shows too.
			shown += " || [Dialog] " + string.Join(" | ", Shown(dialog));
		}
		return shown;
	}

	/// <summary>In the tree's order: the texts of the labels, the images of the textures ([name]), the switches' states, the sliders' values, a battle's evolution point icons, the master menu's place digits and the banner in front.</summary>
	private static List<string> Shown(Component root)
	{
		List<string> texts = new List<string>();
		foreach (Component c in root.GetComponentsInChildren<Component>())
		{
			if (c is UILabel label && !string.IsNullOrEmpty(label.text))
			{
				texts.Add(label.name + ": " + label.text);
			}
			else if (c is UITexture texture && texture.mainTexture != null)
			{
				texts.Add(texture.name + ": [" + texture.mainTexture.name + "]");
			}
			else if (c is UIToggle toggle)
			{
				texts.Add(toggle.name + ": " + (toggle.value ? "on" : "off"));
			}
			else if (c is UISlider slider)
			{
				texts.Add(slider.name + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
			}
			else if (c is UISprite sprite && (sprite.name.StartsWith("EpList", StringComparison.Ordinal) || sprite.name.StartsWith("_partsRankingOrderSprite", StringComparison.Ordinal)) && !string.IsNullOrEmpty(sprite.spriteName))
			{
				// A battle's evolution points show as icons, lit (evo_on) or not; the master menu's place as digits.
				texts.Add(sprite.name + ": " + sprite.spriteName);
			}
			else if (c is UISprite marker && marker.spriteName == "carousel_marker_on")
			{
				// My page's banners: the lit marker, named after the banner in front.
				texts.Add("banner in front: " + marker.name);
			}
		}
		return texts;
	}

	/// <summary>The host of a server address as SystemDefine writes it ("host/path/").</summary>
	private static string Host(string url)
	{
		return url.Split('/')[0];
	}
}
