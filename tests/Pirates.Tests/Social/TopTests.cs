/*
 * Opens the top window from the base HUD and checks both of its lists. TopManager's update events
 * give the players' and the clans' names in rating order. The shown rows give the rival's clan
 * emblem and the player's rating, and a tap on the rival opens his player menu. Row finds a shown
 * row by its player name text.
 */
using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Social
{
	[Collection("Engine")]
	public class TopTests
	{
		/// <summary>The shown row of the top of the player of that name.</summary>
		private static TopWindowTopPlayersItemView Row(string name)
		{
			// First throws when no shown row has that name, which fails the test.
			return Ui.Live<TopWindowTopPlayersItemView>().First(row => row.transform.Find("_txtPlayerName").GetComponent<UnityEngine.UI.Text>().text == name);
		}

		[Fact]
		public void TheHudsTopButtonShowsThePlayersAndTheClansByRating()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				string[] players = null;
				string[] clans = null;
				var top = run.Get<TopManager>();
				// The handlers are added before the top button is clicked, so the first updates
				// are caught; each later update replaces the captured names.
				top.OnTopPlayerUpdate += (users, key) => players = users.Select(u => u.name).ToArray();
				top.OnTopClansUpdate += (items, key) => clans = items.Select(c => c.name).ToArray();
				Assert.True(EngineLoop.Click("_topButton"));
				Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.TOP_WINDOW && Object.FindObjectOfType<TopWindowView>() != null));
				// Both lists are waited for: two players and one clan.
				Assert.True(run.RunUntil(() => players != null && players.Length == 2 && clans != null && clans.Length == 1));
				Assert.Equal(new[] { "Player", "Rival" }, players);
				Assert.Equal(new[] { "Sea Wolves" }, clans);
				Assert.True(run.RunUntil(() => Ui.Live<TopWindowTopPlayersItemView>().Length == 2));
				// The Rival's row shows his clan's emblem (GerbManager reads the clan's icon).
				var rival = Row("Rival");
				Assert.True(rival.transform.Find("_gerb").gameObject.activeSelf);
				// The player's row carries his power, as the HUD shows it.
				Assert.Equal("128", Map.MapRun.TextOf("_powerPoints"));
				Assert.Equal("128", Row("Player").transform.Find("_txtRating").GetComponent<UnityEngine.UI.Text>().text);
			}
		}
	

		[Fact]
		public void ATapOnAPlayerOfTheTopOpensHisMenu()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				Assert.True(EngineLoop.Click("_topButton"));
				Assert.True(run.RunUntil(() => Ui.Live<TopWindowTopPlayersItemView>().Length == 2));
				EngineLoop.RunFrames(2);
				var rival = Row("Rival");
				Assert.True(Ui.Click(rival, "_btnPlane"));
				// Tapping the row's _btnPlane must open exactly one player menu, filled with the
				// rival's name and clan.
				Assert.True(run.RunUntil(() => Ui.Live<PlayerMenuPopupView>().Length == 1));
				Assert.Equal("Rival", Ui.Live<PlayerMenuPopupView>()[0].transform.Find("_playerAvatarName/_txtName").GetComponent<UnityEngine.UI.Text>().text);
				// The top's row carries his clan.
				Assert.Equal("clan: Sea Wolves", Ui.Live<PlayerMenuPopupView>()[0].transform.Find("_clanName").GetComponent<UnityEngine.UI.Text>().text);
			}
		}
	}
}
