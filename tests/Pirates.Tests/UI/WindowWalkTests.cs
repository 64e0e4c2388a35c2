/*
 * Walks every window reachable from the base's HUD, its menu window and the ring menus of tapped
 * buildings, using three tables of button paths paired with the window id each should open.
 * OpenAndClose opens one window, checks it is shown with an active view and no logged exception,
 * closes it through its own close or back button, and always ends with CloseAll so the next entry
 * starts from the bare base. Failures are gathered as strings rather than asserted one by one, so
 * a single run reports every broken window. A second test opens a window through the window
 * manager directly and checks that its label follows the VIP state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Locations;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.Tests.Troops;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Pirates.Tests.UI
{
	/// <summary>Every window the base's HUD, its menu and a building's ring menu open: clicked open, shown, closed again.</summary>
	[Collection("Engine")]
	public class WindowWalkTests
	{
		// The HUD's buttons (top bar, bottom bar, resource bar) and the windows they open.
		private static readonly (string Button, WindowId Window)[] Hud =
		{
			("Base - HudTop(Clone)/_trainingButton", WindowId.GUIDE_LIST),
			("Base - HudTop(Clone)/_faqButton", WindowId.FAQ),
			("Base - HudTop(Clone)/_achievementButton", WindowId.ACHIEVEMENTS_WINDOW),
			("Base - HudTop(Clone)/_vipButton", WindowId.VIP_SILVER_WINDOW),
			("Base - HudTop(Clone)/_gameCenterButton", WindowId.AUTH_LINK_RECOVERY),
			("Base - HudTop(Clone)/_topButton", WindowId.TOP_WINDOW),
			("Base - HudTop(Clone)/_taskButton", WindowId.QUEST),
			("Base - HudTop(Clone)/_boostListButton", WindowId.BOOSTS_LIST),
			("Base - HudTop(Clone)/_shopGemsButton", WindowId.SHOP_GEMS),
			("Base - HudTop(Clone)/_competitionButton", WindowId.ALL_EVENTS),
			("Base - HudTop(Clone)/_fightsButton", WindowId.ACTIVE_FIGHTS),
			("Base - HudTop(Clone)/_newsButton", WindowId.NEWS_LIST_WINDOW),
			("Base - HudTop(Clone)/_heroButton", WindowId.HERO_WINDOW),
			("Base - HudBottom(Clone)/_objectsButton", WindowId.OBJECTS_WINDOW),
			("Base - HudBottom(Clone)/_mailButton", WindowId.POST),
			("Base - HudBottom(Clone)/_clanButton", WindowId.CLAN_CREATE),
			("Base - HudBottom(Clone)/_trainButton", WindowId.SELECT_FOR_CREATE_TROOPS),
			("Base - HudBottom(Clone)/_menuButton", WindowId.MENU_WINDOW),
			("Base - HudBottom(Clone)/_shopBuildingsButton", WindowId.BUILDING_SHOP),
			("Base - HudBottom(Clone)/_chatButton", WindowId.CLAN_CHAT),
			("Base - HudBottom(Clone)/_captainsChestButton", WindowId.CAPTAINS_CHEST),
			("Resource - Hud(Clone)/_gems/_resourceButton", WindowId.SHOP_GEMS),
			("Resource - Hud(Clone)/_food/_resourceButton", WindowId.BUY_AND_USE_OBJECT),
		};

		// The menu window's buttons (MenuWindowView) and the windows they open.
		private static readonly (string Button, WindowId Window)[] Menu =
		{
			("howToPlay", WindowId.FAQ),
			("help", WindowId.SUPPORT_WINDOW),
			("news", WindowId.NEWS_LIST_WINDOW),
			("settings", WindowId.SETTINGS),
			("profile", WindowId.PERSONAL_ACCOUNT),
			("topRating", WindowId.TOP_WINDOW),
			("marches", WindowId.POOL_MARCH_GARRISON),
			("researches", WindowId.RESEARCH_WINDOW),
			("forge", WindowId.SMITHY_WINDOW),
			("hero", WindowId.HERO_WINDOW),
			("marks", WindowId.MAP_FAVOURITES),
			("navigator", WindowId.MARQUEE_INFO),
			("troops", WindowId.POOL_MARCH_GARRISON),
			("healing", WindowId.TREAT_RESURRECTION),
			("quests", WindowId.QUEST),
			("account", WindowId.AUTH_LINK_RECOVERY),
			("statistic", WindowId.STATISTICS_WINDOW),
		};

		// The ring menu of a tapped building (by its object id in the player's base): its buttons and the windows they open.
		private static readonly (int Building, string Button, WindowId Window)[] Ring =
		{
			(1, "InfoButton", WindowId.INFO_BUILDING_RECORD),
			(1, "UpgradeButton", WindowId.PERSONAL_ACCOUNT),
			(1, "GarrisonButton", WindowId.GARRISON),
			(1, "StatisticButton", WindowId.STATISTICS_WINDOW),
			(2, "UpgradeButton", WindowId.INFO_UPGRADE),
			(4, "UnitTrainButton", WindowId.SELECT_FOR_CREATE_TROOPS),
			(6, "UpgradeButton", WindowId.MARQUEE_INFO),
			(6, "CrusadeButton", WindowId.POOL_MARCH_GARRISON),
			(12, "TreatmentButton", WindowId.TREAT_RESURRECTION),
		};

		/// <summary>
		/// Each frame is followed by a 2 ms sleep, so wall-clock time also advances between frames.
		/// </summary>
		private static void Frames(int count)
		{
			for (var i = 0; i < count; i++)
			{
				EngineLoop.RunFrame();
				Thread.Sleep(2);
			}
		}

		/// <summary>
		/// A window id may occupy either the window slot or the popup slot, so both are checked.
		/// </summary>
		private static bool Shown(IWindowsManager windows, WindowId id)
		{
			return windows.CurrentWindow == id || windows.CurrentPopup == id;
		}

		/// <summary>Opens by the button, checks the view is up with no error, closes by its close button; what failed, else null.</summary>
		private static string OpenAndClose(StartRun run, IWindowsManager windows, List<string> exceptions, string button, WindowId id)
		{
			// The list is shared with the log handler for the whole test; clearing it here means
			// only exceptions logged during this window count against it.
			exceptions.Clear();
			if (!EngineLoop.Click(button))
			{
				return button + ": no button to click";
			}
			// The id alone is not enough; an active BaseWindowView must exist too, since the
			// manager can report the id before the view is built.
			if (!run.RunUntil(() => Shown(windows, id) && Object.FindObjectsOfType<BaseWindowView>().Any(v => v.gameObject.activeInHierarchy)))
			{
				return button + ": " + id + " not shown (" + windows.CurrentWindow + "/" + windows.CurrentPopup + ")";
			}
			Frames(5);
			var view = Object.FindObjectsOfType<BaseWindowView>().LastOrDefault(v => v.gameObject.activeInHierarchy);
			// A logged exception is reported first, and "view gone" only when no active view
			// remains after the five frames.
			var failure = exceptions.Count > 0 ? button + ": " + id + " " + exceptions[0]
				: view == null ? button + ": " + id + " view gone" : null;
			if (failure != null)
			{
				windows.CloseAll();
				return failure;
			}
			// Closed as the player closes it: its close button (or its back button where the close button is hidden).
			var close = view.GetComponentsInChildren<Button>().Where(b => b.transform.parent == view.transform)
				.FirstOrDefault(b => b.name.TrimStart('_') == "closeButton" || b.name.TrimStart('_') == "backButton");
			if (close == null || !EngineLoop.Click(view.name + "/" + close.name))
			{
				windows.CloseAll();
				return button + ": " + id + " has no close button";
			}
			Frames(3);
			// After three frames the window must no longer be in either slot, or it counts as not
			// closed.
			var open = Shown(windows, id);
			// CloseAll runs whether or not the close worked, so one stuck window does not block
			// the entries after it.
			windows.CloseAll();
			return open ? button + ": " + id + " did not close" : null;
		}

		[Fact]
		public void EachWindowOfTheHudTheMenuAndTheRingMenuOpensByItsButtonAndCloses()
		{
			using (var run = new StartRun())
			{
				// The infirmary its ring menu walks is not in the base the player starts with.
				run.AddBuilding(12, 8, 26);
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				var exceptions = new List<string>();
				// The handler keeps only exceptions, as the message's first line plus the first
				// stack line containing " in /", which is the frame that carries a source path.
				Application.logMessageReceived += (text, stack, type) =>
				{
					if (type == LogType.Exception)
					{
						exceptions.Add(text.Split('\n')[0] + " " + stack.Split('\n').FirstOrDefault(l => l.Contains(" in /")));
					}
				};
				var failures = new List<string>();

				foreach (var (button, id) in Hud)
				{
					// Passing windows add null, so the list holds one entry per table row.
					failures.Add(OpenAndClose(run, windows, exceptions, button, id));
				}
				foreach (var (button, id) in Menu)
				{
					// OpenAndClose ended with CloseAll, so the menu is reopened for each of its
					// buttons; if that fails, OpenAndClose reports the missing button.
					Frames(2);
					EngineLoop.Click("_menuButton");
					run.RunUntil(() => windows.CurrentWindow == WindowId.MENU_WINDOW);
					Frames(2);
					// The table keeps short names, so "marks" becomes
					// "53.MenuWindow(Clone)/_marksButton/_button".
					failures.Add(OpenAndClose(run, windows, exceptions, "53.MenuWindow(Clone)/_" + button + "Button/_button", id));
				}

				var location = run.Get<LocationModel>().Current;
				foreach (var (building, button, id) in Ring)
				{
					// Selecting the building by its object id shows its ring menu, as a tap would.
					location.Get<LocationSelectManager>().Select(location.Get<LocationBuildingManager>().Get(building));
					// The ring's buttons may exist before they are active, so both are waited for;
					// a timeout here is left for OpenAndClose to report.
					run.RunUntil(() => EngineLoop.Find(button + "(Clone)/_button") != null && EngineLoop.Find(button + "(Clone)/_button").activeInHierarchy);
					failures.Add(OpenAndClose(run, windows, exceptions, button + "(Clone)/_button", id));
				}

				// The message lists only the non-null entries, one failure per line.
				Assert.True(failures.All(f => f == null), string.Join("\n", failures.Where(f => f != null)));
			}
		}

		[Fact]
		public void AWindowOpenedByTheWindowManagerFromTheBaseIsFilledByItsMediator()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();

				// Opening by id skips the HUD button, so the view must be filled without any click
				// handler.
				windows.Open(WindowId.VIP_SILVER_WINDOW);
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<VIPWindowView>() != null));

				var vip = run.Get<VIPManager>();
				var label = EngineLoop.Find("21.VIPSilverWindow(Clone)/_activateButtonLbl").GetComponent<Text>().text;
				// The label must be the localized text for the current state: "vip_extend" when
				// VIP is active, "vip_activate" otherwise.
				Assert.Equal(run.Get<LocalizationManager>().Get(vip.IsActive ? "vip_extend" : "vip_activate"), label);
			}
		}
	}
}
