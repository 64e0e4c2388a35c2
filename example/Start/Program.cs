// The engine's part at start, as the engine would do it: the start scene's object with the components the start code
// looks up, PiratesStartBehaviour added last, then the frame loop (~30 frames a second) with the input typed on
// stdin: `tree`, `click <name>`, `type <name> <text>`, `tap <name>` or `tap <x> <y>`, `drag <name> <dx> <dy>` or
// `drag <x> <y> <dx> <dy>`, `wheel <delta>`, `key <KeyCode>`, `frames N`, `quit` (a name part may end in `#N`).
// `dotnet run --project example/Start -- --port N` (the game server stand-in on 127.0.0.1:N).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Constants;
using Net;
using Pirates;
using Pirates.UI;
using UnityEngine;

namespace Start
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var host = "127.0.0.1";
			var port = 8080;
			for (var i = 0; i < args.Length - 1; i++)
			{
				if (args[i] == "--port")
				{
					port = int.Parse(args[i + 1]);
				}
				else if (args[i] == "--host")
				{
					host = args[i + 1];
				}
			}

			var root = CreateStartObject(host, port);
			// The game starts again by loading the empty scene (its preloader loads the main scene, this start scene).
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
			{
				if (scene.name == "Empty")
				{
					var preloader = new GameObject("Preloader");
					SetField(preloader.AddComponent<Preloader.PreloaderSceneComponent>(), "_canvasGroup", preloader.AddComponent<CanvasGroup>());
				}
				else if (scene.name == SceneNames.Main)
				{
					CreateStartObject(host, port);
				}
			};

			var lines = new BlockingCollection<string>();
			new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					lines.Add(line);
				}
			}) { IsBackground = true }.Start();

			var clock = Stopwatch.StartNew();
			var frames = 0L;
			while (true)
			{
				string line;
				while (lines.TryTake(out line))
				{
					if (!Command(line.Trim()))
					{
						EngineLoop.Quit();
						return 0;
					}
				}

				EngineLoop.RunFrame();
				frames++;
				var wait = (int)(frames * 1000 * EngineLoop.FrameTime - clock.ElapsedMilliseconds);
				if (wait > 0)
				{
					Thread.Sleep(wait);
				}
			}
		}

		/// <summary>
		/// The start scene's object: what its serialized fields would hold in the scene, then PiratesStartBehaviour,
		/// whose Awake builds the game's context.
		/// </summary>
		public static GameObject CreateStartObject(string host, int port)
		{
			// A development build: the game server's address comes from the settings provider.
			Utilities.Defines.PRODUCTION = false;

			var camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();

			var eventSystem = new GameObject("EventSystem");
			eventSystem.AddComponent<UnityEngine.EventSystems.EventSystem>();
			eventSystem.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
			eventSystem.AddComponent<EventSystemWrapper>();

			// Built inactive, as a scene loads: every Awake runs once the serialized fields are set.
			var root = new GameObject("Start");
			root.SetActive(false);
			root.AddComponent<RectTransform>();
			root.AddComponent<Canvas>();
			root.AddComponent<PiratesUILayers>();
			root.AddComponent<GameConfiguration>();
			var settings = root.AddComponent<PiratesNetConnectionSettingsProvider>();
			SetField(settings, "_host", host);
			SetField(settings, "_port", port);
			SetField(settings, "_autoConnect", true);
			SetField(settings, "_developerId", "1");
			var ping = root.AddComponent<NetPing>();
			SetField(ping, "_pingAddress", host);
			SetField(root.AddComponent<GlobalInputController>(), "currentCamera", camera.GetComponent<Camera>());
			root.AddComponent<Pirates.Managers.LoadSpritesManager>();
			var carpets = new GameObject[6];
			for (var i = 0; i < carpets.Length; i++)
			{
				carpets[i] = Resources.Load<GameObject>("Carpets/carpet_" + (i + 1));
			}
			SetField(root.AddComponent<Locations.Managers.LocationCarpetModel>(), "_carpets", carpets);
			// The pool of the buildings' overlays (their apply and cancel buttons), from the BuildingUI prefab.
			var buildingUIPool = new GameObject("BuildingUIPool");
			buildingUIPool.transform.SetParent(root.transform, false);
			var buildingUIModel = root.AddComponent<Locations.Managers.LocationBuildingUIModel>();
			SetField(buildingUIModel, "_pool", buildingUIPool.transform);
			SetField(buildingUIModel, "_buildingUIPrefabPath", "BuildingUI");
			var bubbles = root.AddComponent<Pirates.Managers.BubbleManager>();
			SetField(bubbles, "_bubbleMenuPrefab", Resources.Load<GameObject>("GUI/Prefabs/BubbleMenu"));
			var notifications = new GameObject("NotificationContainer");
			notifications.transform.SetParent(root.transform, false);
			SetField(bubbles, "_notificationContainer", notifications);
			// The scene's debug consoles: the activator with its window prefab (taps), and the older debug window (key).
			var console = new GameObject("Console");
			console.transform.SetParent(root.transform, false);
			SetField(console.AddComponent<Common.Utilities.Console.ConsoleActivator>(), "_consoleWindow", Resources.Load<Common.Utilities.Console.ConsoleWindow>("Console/ConsoleWindow"));
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Console/ConsoleDebugWindow"), root.transform);
			root.AddComponent<PiratesStartBehaviour>();
			root.SetActive(true);
			return root;
		}

		private static void SetField(object target, string name, object value)
		{
			target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}

		/// <summary>"x y" as a screen point.</summary>
		private static bool Point(string text, out Vector2 point)
		{
			var xy = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			float x = 0, y = 0;
			point = Vector2.zero;
			if (xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				|| !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
			{
				return false;
			}
			point = new Vector2(x, y);
			return true;
		}

		/// <summary>
		/// Where a finger touches the named object: a location's object (a building) at its middle through the location's
		/// camera, as the location reads its touches; any other where the camera that shows it sees it.
		/// </summary>
		private static GameObject ObjectPoint(string name, out Vector2 point)
		{
			point = Vector2.zero;
			var go = EngineLoop.Find(name);
			if (go == null || !go.activeInHierarchy)
			{
				return null;
			}
			// Only the components the objects have are looked at (a parent's, not asked of a blank); an interface object
			// (a building's ring menu) is where it is itself.
			var locationObject = go.transform is RectTransform ? null : go.GetComponentInParent<Locations.LocationObject>();
			var location = go.GetComponentInParent<Locations.Location>();
			if (locationObject != null && location != null && location.Camera != null && locationObject.PositionCenterF != null)
			{
				point = location.Camera.WorldToScreenPoint(location.CurrentConverter.LogicToGameWorldPoint(locationObject.PositionCenterF));
			}
			else
			{
				point = EngineLoop.ScreenPoint(go);
			}
			return go;
		}

		private static bool TapPoint(Vector2 point)
		{
			EngineLoop.Tap(point);
			return true;
		}

		private static bool TapObject(string name, out Vector2 point)
		{
			var go = ObjectPoint(name, out point);
			return go != null && EngineLoop.Tap(go, point);
		}

		/// <summary>"name dx dy" or "x y dx dy": a finger put down there, moved by dx, dy (screen points) and lifted.</summary>
		private static string Drag(string rest)
		{
			var words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			Vector2 delta, from;
			if (words.Length < 3 || !Point(words[words.Length - 2] + " " + words[words.Length - 1], out delta))
			{
				return "drag <name> <dx> <dy> or drag <x> <y> <dx> <dy>";
			}
			var start = rest.Substring(0, rest.TrimEnd().LastIndexOf(words[words.Length - 2] + " " + words[words.Length - 1], StringComparison.Ordinal)).Trim();
			if (!(words.Length == 4 && Point(start, out from)) && ObjectPoint(start, out from) == null)
			{
				return "no such object";
			}
			EngineLoop.Drag(from, delta);
			var to = from + delta;
			return "dragged " + from.x.ToString("0.#", CultureInfo.InvariantCulture) + " " + from.y.ToString("0.#", CultureInfo.InvariantCulture)
				+ " to " + to.x.ToString("0.#", CultureInfo.InvariantCulture) + " " + to.y.ToString("0.#", CultureInfo.InvariantCulture);
		}

		/// <summary>One typed line; false on quit.</summary>
		private static bool Command(string line)
		{
			var parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
			{
				return true;
			}

			switch (parts[0])
			{
				case "quit":
					return false;
				case "tree":
					Console.WriteLine(EngineLoop.Tree());
					break;
				case "click":
					Console.WriteLine(parts.Length > 1 && EngineLoop.Click(line.Substring(6).Trim()) ? "clicked" : "no such object");
					break;
				case "type":
					Console.WriteLine(parts.Length > 2 && EngineLoop.Type(parts[1], parts[2]) ? "typed" : "no such input field");
					break;
				case "key":
					KeyCode key;
					if (parts.Length > 1 && Enum.TryParse(parts[1], true, out key))
					{
						Input.SetKey(key, true);
						EngineLoop.RunFrame();
						Input.SetKey(key, false);
					}
					else
					{
						Console.WriteLine("no such key");
					}
					break;
				case "tap":
					Vector2 point;
					var target = line.Substring(3).Trim();
					var tapped = Point(target, out point) ? TapPoint(point) : TapObject(target, out point);
					Console.WriteLine(tapped ? "tapped " + point.x.ToString("0.#", CultureInfo.InvariantCulture) + " " + point.y.ToString("0.#", CultureInfo.InvariantCulture) : "no such object");
					break;
				case "drag":
					Console.WriteLine(Drag(line.Substring(5).Trim()));
					break;
				case "wheel":
					float delta;
					if (parts.Length > 1 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out delta))
					{
						EngineLoop.Wheel(delta);
					}
					else
					{
						Console.WriteLine("wheel <delta>");
					}
					break;
				case "frames":
					int count;
					EngineLoop.RunFrames(parts.Length > 1 && int.TryParse(parts[1], out count) ? count : 1);
					break;
				default:
					Console.WriteLine("commands: tree, click <name>, type <name> <text>, tap <name>|<x> <y>, drag <name>|<x> <y> <dx> <dy>, wheel <delta>, key <KeyCode>, frames N, quit");
					break;
			}
			return true;
		}
	}
}
