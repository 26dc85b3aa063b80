/*
 * Drives the game from standard input. Main boots the host, then feeds every non-blank line not
 * starting with # to Command. Command turns each line into simulated input, a contact, a wait, a
 * pause or a state dump, and advances frames through EngineHost. Press and Contact look up live
 * objects and components by name, preferring active ones, then call EngineHost.Flush and Frame so
 * the effect shows at once. Show prints DataCenter's counters, then the visible UI, renderers,
 * roulette and board.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

// The start: plays the engine's host. It builds the scenes and prefabs, starts the bridge's plugin, loads Loading and
// reads the player's input and the physics engine's contacts as commands, one a line.
public static class Program
{
	static int Main(string[] args)
	{
		// The argument after --data names the data folder; if the flag is missing or comes last,
		// "data" is used.
		int at = Array.IndexOf(args, "--data");
		Boot(at >= 0 && at + 1 < args.Length ? args[at + 1] : "data");
		string line;
		while ((line = Console.In.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			// Each command is echoed with "> " first, so the output reads as a transcript.
			Console.WriteLine("> " + line);
			// "quit" returns false and ends at once with 0; when input simply ends, the loop falls
			// through to Quit instead.
			if (!Command(line))
				return 0;
		}
		EngineHost.Quit();
		return 0;
	}

	// Sets up the host and loads Loading, which goes on to SelectLevel.
	public static void Boot(string data)
	{
		// Invariant culture makes float.Parse in commands and the number formats in Show use "."
		// decimals on any machine.
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		EngineHost.SetDataPath(System.IO.Path.GetFullPath(data));
		// Fixed portrait size; Swipe starts at half the width, 360.
		Screen.width = 720;
		Screen.height = 1280;

		Scenes.Register();
		GameObject plugin;
		// The window prefabs and the plugin are built while the Building scope is open. The plugin
		// is handed to the bridge only after the scope closes.
		using (EngineHost.Building())
		{
			Windows.Register();
			plugin = Windows.Plugin();
		}
		NativeBridge.getInstance().initPluginPrefab(plugin);
		Application.LoadLevel("Loading");
		// Runs the host for the same span a "wait 1" command would, before any command is read.
		EngineHost.Run(1);
	}

	// One command of the table in the README; false once the app has quit.
	public static bool Command(string line)
	{
		// Arguments are read by position: swipe and wait need c[1], press needs c[1], and trigger
		// and collide need both c[1] and c[2].
		string[] c = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (c[0])
		{
			case "tap":
				// `tap ui`: the release is over a UI widget for that frame, as NGUI tells.
				UICamera.isOverUI = c.Length > 1 && c[1] == "ui";
				EngineHost.MouseUp(0);
				EngineHost.Frame();
				// Reset after the frame so later frames do not see the pointer as over UI.
				UICamera.isOverUI = false;
				break;
			case "rtap":
				EngineHost.MouseUp(1);
				EngineHost.Frame();
				break;
			case "back":
				EngineHost.KeyDown(KeyCode.Escape);
				EngineHost.Frame();
				break;
			case "swipe":
				Swipe(float.Parse(c[1]));
				break;
			case "press":
				Press(c[1], c.Length > 2 ? c[2] : null);
				break;
			case "trigger":
			case "collide":
				// The tag is c[1]; c[2] is a target name, or "*" for every active body.
				Contact(c[0] == "trigger", c[1], c[2]);
				break;
			case "wait":
				EngineHost.Run(float.Parse(c[1]));
				break;
			case "pause":
			case "resume":
				// true for "pause", false for "resume"; one frame then lets the change take
				// effect.
				EngineHost.Pause(c[0] == "pause");
				EngineHost.Frame();
				break;
			case "quit":
				EngineHost.Quit();
				return false;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("unknown command: " + c[0]);
				break;
		}
		return true;
	}

	// One finger moves DX pixels across the screen over four frames, then lifts.
	static void Swipe(float dx)
	{
		// For example, "swipe 200" makes four moves of 50 px, taking x from 360 through 410, 460
		// and 510 to 560. Each Moved passes the 50 px step as its third argument, while Began and
		// Ended pass 0.
		float x = Screen.width / 2f;
		EngineHost.Touch(TouchPhase.Began, x, 0);
		EngineHost.Frame();
		for (int i = 0; i < 4; i++)
		{
			x += dx / 4;
			EngineHost.Touch(TouchPhase.Moved, x, dx / 4);
			EngineHost.Frame();
		}
		EngineHost.Touch(TouchPhase.Ended, x, 0);
		EngineHost.Frame();
	}

	// A live object by name or path, an active one first; a hidden one only when asked for.
	static GameObject Named(string name, bool hidden = false)
	{
		// Objects are filtered and sorted before FirstOrDefault, so an active match beats a hidden
		// one of the same name. Matching a path suffix lets "Parent/Child" pick one of several
		// same-named objects. Returns null when nothing matches.
		return EngineHost.LiveObjects().Where(g => hidden || g.activeInHierarchy).OrderBy(g => g.activeInHierarchy ? 0 : 1)
			.FirstOrDefault(g => g.name == name || Path(g).EndsWith("/" + name));
	}

	// A button or an animation event: the touched object is set, then the component's public method runs.
	static void Press(string target, string obj)
	{
		// target has the form "Component.Method": tm[0] is the class name and tm[1] the method
		// name.
		string[] tm = target.Split('.');
		// Matches the class name only, searching components on active objects first, so the first
		// such component found wins.
		MonoBehaviour mb = EngineHost.LiveObjects().OrderBy(g => g.activeInHierarchy ? 0 : 1)
			.SelectMany(g => g.GetComponents<MonoBehaviour>()).FirstOrDefault(m => m.GetType().Name == tm[0]);
		if (mb == null)
		{
			Console.WriteLine("no live " + tm[0]);
			return;
		}
		if (obj != null)
		{
			// NGUI sends no click to a hidden object or a disabled button.
			GameObject touched = Named(obj, true);
			UIButton button = touched != null ? touched.GetComponent<UIButton>() : null;
			if (touched != null && (!touched.activeInHierarchy || (button != null && !button.isEnabled)))
			{
				Console.WriteLine("no click: " + obj + (touched.activeInHierarchy ? " is disabled" : " is hidden"));
				return;
			}
			// A name that matches no live object still yields a new GameObject of that name as the
			// touched object.
			UICamera.currentTouch.current = touched ?? new GameObject(obj);
		}
		MethodInfo m = mb.GetType().GetMethod(tm[1]);
		if (m == null)
			Console.WriteLine("no method " + target);
		else
			EngineHost.Call(mb, tm[1], m.GetParameters().Length == 1 ? new object[] { obj } : new object[0]);
		EngineHost.Flush();
		EngineHost.Frame();
	}

	static void Contact(bool trigger, string tag, string name)
	{
		GameObject other = GameObject.FindWithTag(tag);
		if (other == null)
		{
			Console.WriteLine("no object tagged " + tag);
			return;
		}
		// "*" takes every active object with a 3D or 2D rigidbody; otherwise the list holds the
		// single named object, or is empty if none is found.
		var targets = name == "*" ? EngineHost.LiveObjects().Where(g => g.activeInHierarchy && (g.rigidbody != null || g.rigidbody2D != null)).ToList() : new[] { Named(name) }.Where(g => g != null).ToList();
		if (targets.Count == 0)
			Console.WriteLine("no object " + name);
		foreach (GameObject t in targets)
		{
			if (trigger)
				EngineHost.Trigger(t, other);
			else
				EngineHost.Collide(t, other);
		}
		EngineHost.Flush();
		EngineHost.Frame();
	}

	static string Path(GameObject g)
	{
		// Builds the path from the root down, such as "UI Root/Camera"; Named matches against it.
		return g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;
	}

	static void Show()
	{
		DataCenter dc = DataCenter.getInstance();
		Console.WriteLine("scene: " + Application.loadedLevelName);
		Console.WriteLine("coins: " + dc.getCoinCount() + " diamonds: " + dc.getDiamondCount() + " max coins: " + dc.getMaxCoinCount() + " coin time: " + dc.getCoinTime());
		Console.WriteLine("map scene: " + dc.getCurrentSceneNumber() + " level: " + dc.getCurrentLevelNumber() + " xp: " + dc.getCurrentUserXp() + "/" + dc.getCurrentPassXp() + " total xp: " + dc.getTotalXpCount());
		Console.WriteLine("bonus: " + dc.getBonusNumber() + "/" + dc.getMaxBonusNumber() + " unlocked prize: " + dc.getPrizeUnlockTo() + " bonus item: " + dc.getBonusItemUnlockTo() + " collection: " + dc.getCollectionUnlockTo());
		GameObject root = GameObject.Find("UI Root");
		if (root != null)
			Console.WriteLine("windows: " + string.Join(", ", root.transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.activeSelf && g.name.EndsWith("Window")).Select(g => g.name)));
		foreach (GameObject g in EngineHost.LiveObjects().Where(g => g.activeInHierarchy))
		{
			UILabel label = g.GetComponent<UILabel>();
			UISprite sprite = g.GetComponent<UISprite>();
			if (label != null)
				Console.WriteLine("label " + Path(g) + " = " + label.text);
			if (g.GetComponent<UISlider>() != null)
				Console.WriteLine("slider " + Path(g) + " = " + g.GetComponent<UISlider>().value.ToString("0.00"));
			if (g.GetComponent<UIButton>() != null)
				Console.WriteLine("button " + Path(g));
			if (sprite != null && sprite.spriteName != null)
				Console.WriteLine("sprite " + Path(g) + " = " + sprite.spriteName);
			Renderer r = g.renderer;
			// Objects directly under CoinRoot are skipped here; the board line at the end lists
			// them instead.
			if (r != null && (g.transform.parent == null || g.transform.parent.name != "CoinRoot"))
				Console.WriteLine("renderer " + Path(g) + " = " + r.material.name + " " + string.Join(",", new[] { r.material.color.r, r.material.color.g, r.material.color.b }.Select(f => f.ToString("0.##"))));
		}
		if (DiscMono.instance)
			Console.WriteLine("disc: speed " + Config.float_DiscRotateSpeed.ToString("0.0") + " angle " + DiscMono.instance.transform.eulerAngles.y.ToString("0.0"));
		RouletteBall ball = GameObject.Find("RouletteBall") != null ? GameObject.Find("RouletteBall").GetComponent<RouletteBall>() : null;
		if (ball != null)
			Console.WriteLine("roulette: ball " + (ball.renderer.enabled ? "shown" : "hidden") + " speed " + ball.rotateSpeed + " disc torque " + GameObject.Find("RouletteDisc").rigidbody.torque.y);
		GameObject coins = GameObject.Find("CoinPush/CoinRoot");
		if (coins != null)
			Console.WriteLine("board: " + string.Join(", ", coins.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name + "@" + t.position)));
	}
}
