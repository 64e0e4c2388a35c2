/*
 * Exercises the settings window. One test turns music on and checks it survives a second run
 * seeded with the saved settings. Two tests check language choice: a chosen language loads and
 * saves, and choosing the current language again before the first choice loads leaves the current
 * one. OpenSettings and ChooseLanguage hold the shared clicking and waiting steps.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.View;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Shop
{
	[Collection("Engine")]
	public class SettingsTests
	{
		/// <summary>
		/// Opens the settings window through the HUD menu and waits until the music slider exists
		/// and the window is current.
		/// </summary>
		private static void OpenSettings(StartRun run)
		{
			Assert.True(EngineLoop.Click("_menuButton"));
			// Polled until it succeeds, because the settings entry can be clicked only once the
			// menu has opened.
			Assert.True(run.RunUntil(() => EngineLoop.Click("_settingsButton/_button")));
			Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.SETTINGS && EngineLoop.Find("_musicSlider/_button") != null));
			ShopRun.Settle(run, 100);
		}

		[Fact]
		public void MusicTurnedOnInTheSettingsIsKeptAcrossARestart()
		{
			// Declared outside both using blocks so the settings saved in the first run reach the
			// second.
			JToken kept;
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				Assert.True(run.Get<AudioManager>().MuteMusic);
				OpenSettings(run);

				Assert.True(EngineLoop.Click("_musicSlider/_button"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("settings") && !run.Get<AudioManager>().MuteMusic));
				Assert.True(run.RunUntil(() => (bool)run.Server.Player["userInfo"]["settings"]["music"]));
				// DeepClone copies the settings out of the first server, which is disposed with
				// its run.
				kept = run.Server.Player["userInfo"]["settings"].DeepClone();
			}

			using (var run = new StartRun())
			{
				// Seeding the settings before ReachBase makes the second client sign in with music
				// already on.
				run.Server.Player["userInfo"]["settings"] = kept;
				Assert.True(run.ReachBase());
				Assert.False(run.Get<AudioManager>().MuteMusic);
				Assert.True(run.Get<SettingsManager>().CurrentSettings.music);
			}
		}

		[Fact]
		public void ALanguageChosenInItsPopupIsLoadedAndSaved()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				OpenSettings(run);
				ChooseLanguage(run, "Deutsch");

				// The localization manager returns the German text for the key news once the
				// language has loaded.
				Assert.True(run.RunUntil(() => run.Get<LocalizationManager>().Get("news") == "Neuigkeiten"));
				Assert.Contains("getLanguage", run.Requests);
				ShopRun.Settle(run, 200);
				// Settled first, so the settings request that saves the language has been handled.
				Assert.Equal("de", (string)run.Server.Player["userInfo"]["settings"]["language"]);
			}
		}

		[Fact]
		public void ALanguageChosenAndThenTheCurrentOneAgainBeforeItLoadsLeavesTheCurrentOne()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				OpenSettings(run);
				// The server answers nothing while its lock is held, so German is still loading when English is chosen back.
				lock (run.Server)
				{
					ChooseLanguage(run, "Deutsch");
					ChooseLanguage(run, "English");
				}

				Assert.True(run.RunUntil(() => run.Requests.Contains("getLanguage")));
				ShopRun.Settle(run, 300);
				// The key comes back unchanged, which means the later choice won and German was
				// never applied.
				Assert.Equal("news", run.Get<LocalizationManager>().Get("news"));
			}
		}

		private static void ChooseLanguage(StartRun run, string name)
		{
			// Polled, because the language button can be clicked only once the settings window is
			// ready.
			Assert.True(run.RunUntil(() => EngineLoop.Click("_languageButton/_btnAction")));
			// More than two views means the popup has listed its languages rather than only its
			// templates.
			Assert.True(run.RunUntil(() => Object.FindObjectsOfType<SettingsLanguageButtonView>().Count() > 2));
			ShopRun.Settle(run, 100);
			// Each language row is matched by its _languageName text. First throws when no shown
			// language has that name.
			var button = Object.FindObjectsOfType<SettingsLanguageButtonView>().Select(view => view.transform.Find("_btnAction"))
				.First(b => b != null && b.parent.Find("_languageName").GetComponent<UnityEngine.UI.Text>().text == name);
			Assert.True(ShopRun.Click(button.gameObject));
		}
	}
}
