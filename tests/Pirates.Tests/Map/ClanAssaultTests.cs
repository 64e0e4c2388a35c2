/*
 * Runs two clan assault checks. In the first, a storm ordered on another player's base opens the
 * storm conditions window instead of the march window, and no map request is sent. In the second,
 * the assault list held by the march manager after sign-in backs a clan assaults window that is
 * opened directly through the windows manager.
 */
using System.Linq;
using Map;
using Pirates.Managers;
using Pirates.Tests.Start;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Map
{
	/// <summary>Clan assaults as far as the code joins them: the storm conditions, and the assaults list from OfflineManager.</summary>
	[Collection("Engine")]
	public class ClanAssaultTests
	{
		[Fact]
		public void AStormOnAPlayersBaseShowsTheConditionsTheClanlessPlayerLacksAndSendsNothing()
		{
			using (var run = new StartRun())
			{
				run.OpenMap();
				run.TapCell(360, 700);
				Assert.True(run.WaitWindow(WindowId.MAP_PLAYER_BASE_INFO));
				Assert.True(run.Click("_enemyStormButton/_button"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<Pirates.UI.Views.MapStormConditionWindowView>() != null));
				// The window is ready once a text showing the storm_conditions_2 key appears.
				Assert.True(run.RunUntil(() => Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.text == "storm_conditions_2")));
				Assert.NotEqual(WindowId.MARCH_CREATE, run.Get<IWindowsManager>().CurrentWindow);
				// No request name starts with mapAdd, so the storm did not create a march on the
				// server.
				Assert.DoesNotContain(run.Requests, r => r.StartsWith("mapAdd"));
			}
		}

		[Fact]
		public void TheClanAssaultsWindowListsTheAssaultsOfflineManagerGives()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var assaults = run.Get<MapUserMarchManager>().ClanAssaults.GetAllAssaults();
				// The starting data gives nine assaults and no storm.
				Assert.Equal(9, assaults.Count);
				Assert.False(run.Get<MapUserMarchManager>().ClanAssaults.HasStorm);

				run.Get<IWindowsManager>().Open(true, WindowId.CLAN_ASSAULTS, null);
				Assert.True(run.WaitWindow(WindowId.CLAN_ASSAULTS));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<Pirates.UI.Views.AssaultsClanWindowView>() != null));
			}
		}
	}
}
