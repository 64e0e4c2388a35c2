/*
 * Opens the scene's two debug consoles on a running game and uses them. The touch unlock sequence,
 * or ConsoleActivator.OpenConsole, opens the console window, whose log, filter, save, settings and
 * packet-log buttons are exercised, and the back-quote key toggles the debug window. Commands
 * typed in either console must reach the server as gmCommand requests. Console state is static and
 * outlives a run, so tests that leave a console open close it before the scene goes, and the
 * packet-log test first hands ConsoleCore this run's selector.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Common.Utilities.Console;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Pirates.Tests.Tools
{
	/// <summary>The scene's debug consoles, opened as a player opens them, on the running game, used by their buttons.</summary>
	[Collection("Engine")]
	public class ConsoleTests
	{
		// The unlock sequence on the stand-in's 1280x720 screen: bottom-left x3, top-right x3, top-left x2, bottom-right.
		private static readonly Vector2[] Sequence =
		{
			new Vector2(10, 10), new Vector2(10, 10), new Vector2(10, 10),
			new Vector2(1270, 710), new Vector2(1270, 710), new Vector2(1270, 710),
			new Vector2(10, 710), new Vector2(10, 710),
			new Vector2(1270, 10)
		};

		/// <summary>
		/// Each tap is one ended touch followed by one frame, so the activator sees the nine taps
		/// of the sequence one per frame.
		/// </summary>
		private static void Tap(Vector2 position)
		{
			Input.SetTouches(new Touch { position = position, phase = TouchPhase.Ended });
			EngineLoop.RunFrame();
		}

		private static void PressKey(KeyCode key)
		{
			// The key is held for one frame and released on the next, which gives one press.
			Input.SetKey(key, true);
			EngineLoop.RunFrame();
			Input.SetKey(key, false);
			EngineLoop.RunFrame();
		}

		// An open console window listens to the logger's static event; the engine's scene is torn down between tests,
		// which the game itself never does, so the window is closed first.
		private static void CloseBeforeTheSceneGoes()
		{
			ConsoleActivator.CloseConsole();
		}

		// ConsoleCore keeps the first console selector of the process; here each test starts the game anew in one process.
		private static void ConsoleCoreTakesThisRunsSelector()
		{
			var flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
			// Both properties are static and are read or written by reflection, with flags that
			// find them whether public or not.
			var selector = typeof(ConsoleSelector).GetProperty("_This", flags).GetValue(null);
			typeof(ConsoleCore).GetProperty("_consoleSelector", flags).SetValue(null, selector);
		}

		private static string[] Rows(string parent)
		{
			// Every non-empty Text anywhere under the parent counts as a row.
			return EngineLoop.Find(parent).GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t.Length > 0).ToArray();
		}

		[Fact]
		public void TheConsoleOpensByItsTapsShowsTheLogAndATypedCommandReachesTheServerAsGmCommand()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				foreach (var point in Sequence)
				{
					Tap(point);
				}
				EngineLoop.RunFrames(2);

				var window = Object.FindObjectOfType<ConsoleWindow>();
				Assert.NotNull(window);
				Assert.True(EngineLoop.Find("ConsoleWindow(Clone)/panel").activeSelf);
				// The log already holds packet lines from reaching the base, such as the location
				// packet.
				Assert.Contains(Rows("ConsoleWindow(Clone)/panel/logsScrollView/logs"), r => r.Contains("[Packet] location"));

				Assert.True(EngineLoop.Type("commandText", "/help"));
				Assert.True(EngineLoop.Click("ConsoleWindow(Clone)/panel/sendButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("gmCommand")));

				// The server's answer is a console message: the console's own tab shows it.
				Assert.True(EngineLoop.Click("ConsoleWindow(Clone)/panel/consoleButton"));
				// The server's reply to /help is looked for on the console's own tab.
				Assert.True(run.RunUntil(() => Rows("ConsoleWindow(Clone)/panel/logsScrollView/logs").Any(r => r.Contains("unknown command: /help"))));

				// The settings: the FPS panel shown and hidden by its toggle.
				Assert.True(EngineLoop.Click("ConsoleWindow(Clone)/panel/settingsButton"));
				Assert.True(EngineLoop.Find("ConsoleWindow(Clone)/settingsPanel").activeSelf);
				Assert.True(EngineLoop.Click("ConsoleWindow(Clone)/settingsPanel/toggleShowFPS"));
				Assert.True(EngineLoop.Find("ConsoleWindow(Clone)/FPSPanel").activeSelf);
				Assert.True(EngineLoop.Click("ConsoleWindow(Clone)/settingsPanel/toggleShowFPS"));
				Assert.False(EngineLoop.Find("ConsoleWindow(Clone)/FPSPanel").activeSelf);
				Assert.True(EngineLoop.Click("ConsoleWindow(Clone)/settingsPanel/closeSettingsButton"));
				Assert.False(EngineLoop.Find("ConsoleWindow(Clone)/settingsPanel").activeSelf);

				Assert.True(EngineLoop.Click("ConsoleWindow(Clone)/panel/closeButton"));
				Assert.False(EngineLoop.Find("ConsoleWindow(Clone)/panel").activeSelf);
			}
		}

		[Fact]
		public void TheConsoleFiltersTheLogAndSavesItToAFile()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				ConsoleActivator.OpenConsole();
				EngineLoop.RunFrames(2);
				var window = Object.FindObjectOfType<ConsoleWindow>();

				// Rows added while the console is open are shown unfiltered; the filter applies to the list it builds.
				window.IsAutoUpdateLogs = false;
				Assert.True(EngineLoop.Type("ConsoleWindow(Clone)/panel/filterText", "USERAUTH"));
				EngineLoop.RunFrame();
				var rows = Rows("ConsoleWindow(Clone)/panel/logsScrollView/logs");
				Assert.NotEmpty(rows);
				// Each row that is kept must contain the filter text, compared without regard to
				// case.
				Assert.All(rows, r => Assert.Contains("userauth", r.ToLowerInvariant()));

				// Text files already in the folder are listed first, so Single finds the one file
				// the save adds; a missing folder counts as none.
				var before = Directory.Exists(Application.persistentDataPath) ? Directory.GetFiles(Application.persistentDataPath, "*.txt") : new string[0];
				// A line logged just before the save must be in the saved file.
				Debug.Log("before the save");
				Assert.True(EngineLoop.Click("ConsoleWindow(Clone)/panel/saveLogsButton"));
				var saved = Directory.GetFiles(Application.persistentDataPath, "*.txt").Except(before).Single();
				Assert.Contains("before the save", File.ReadAllText(saved));
				File.Delete(saved);
				CloseBeforeTheSceneGoes();
			}
		}

		[Fact]
		public void ThePacketLogOpensFromTheConsoleShowsAPacketsFieldsAndGivesBackTheConsoleOnClose()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				// The selector is swapped in before the packet-log button is pressed.
				ConsoleCoreTakesThisRunsSelector();
				ConsoleActivator.OpenConsole();
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Click("ConsoleWindow(Clone)/panel/logNetButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<LogWindowView>() != null));

				var packet = Object.FindObjectsOfType<LogWindowLeftItemView>()
					.First(i => i.transform.Find("_packageLabel").GetComponent<Text>().text == "userAuthState");
				Assert.Equal("In", packet.transform.Find("_typeLabel").GetComponent<Text>().text);
				// Setting the toggle selects the packet, which fills the right-hand list with its
				// fields; userAuthState's state field reads 0.
				packet.transform.Find("_button").GetComponent<Toggle>().isOn = true;
				var row = Object.FindObjectsOfType<LogWindowRightItemView>().Single(i => i.transform.Find("_keyLabel").GetComponent<Text>().text == "state");
				Assert.Equal("0", row.transform.Find("_valueLabel").GetComponent<Text>().text);

				// The console is closed while the packet log is open, and closing the packet log
				// must bring it back.
				ConsoleActivator.CloseConsole();
				Assert.True(EngineLoop.Click("LogWindow(Clone)/_closeButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<LogWindowView>() == null));
				Assert.True(ConsoleActivator.IsActive);
				CloseBeforeTheSceneGoes();
			}
		}

		[Fact]
		public void AMissedTapStartsTheSequenceAgain()
		{
			using (var run = new StartRun())
			{
				// Eight correct taps are followed by one in the middle of the screen and then the
				// ninth. The stray tap restarts the sequence, so the console stays shut until a
				// full nine-tap run.
				foreach (var point in Sequence.Take(8))
				{
					Tap(point);
				}
				Tap(new Vector2(640, 360));
				Tap(Sequence[8]);
				Assert.False(ConsoleActivator.IsActive);

				foreach (var point in Sequence)
				{
					Tap(point);
				}
				Assert.True(ConsoleActivator.IsActive);
				EngineLoop.RunFrame();
				CloseBeforeTheSceneGoes();
			}
		}

		[Fact]
		public void TheDebugWindowTogglesOnItsKeyShowsTheLogAndSendsItsCommandAsGmCommand()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				// The debug window is already in the scene at the base, with its panel hidden.
				var panel = EngineLoop.Find("ConsoleDebugWindow(Clone)/consolePanel");
				Assert.False(panel.activeSelf);

				// One back-quote press shows the panel, and the close button hides it again.
				PressKey(KeyCode.BackQuote);
				Assert.True(panel.activeSelf);

				Assert.True(EngineLoop.Click("ConsoleDebugWindow(Clone)/consolePanel/logButton"));
				Assert.Contains(Rows("ConsoleDebugWindow(Clone)/consolePanel/scrollRect/logs"), r => r.Contains("[Packet] location"));

				Assert.True(EngineLoop.Type("commandInput", "/help"));
				Assert.True(EngineLoop.Click("ConsoleDebugWindow(Clone)/consolePanel/commandButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("gmCommand")));

				Assert.True(EngineLoop.Click("ConsoleDebugWindow(Clone)/consolePanel/closeButton"));
				Assert.False(panel.activeSelf);
			}
		}
	}
}
