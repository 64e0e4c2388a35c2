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
		[Fact]
		public void TheHudsTopButtonShowsThePlayersAndTheClansByRating()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				string[] players = null;
				string[] clans = null;
				var top = run.Get<TopManager>();
				top.OnTopPlayerUpdate += (users, key) => players = users.Select(u => u.name).ToArray();
				top.OnTopClansUpdate += (items, key) => clans = items.Select(c => c.name).ToArray();
				Assert.True(EngineLoop.Click("_topButton"));
				Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.TOP_WINDOW && Object.FindObjectOfType<TopWindowView>() != null));
				Assert.True(run.RunUntil(() => players != null && players.Length == 2 && clans != null && clans.Length == 1));
				Assert.Equal(new[] { "Rival", "Player" }, players);
				Assert.Equal(new[] { "Sea Wolves" }, clans);
				Assert.True(run.RunUntil(() => Ui.Live<TopWindowTopPlayersItemView>().Length == 2));
				// The Rival's row shows his clan's emblem (GerbManager reads the clan's icon).
				var rival = Ui.Live<TopWindowTopPlayersItemView>().First(row => row.transform.Find("_txtPlayerName").GetComponent<UnityEngine.UI.Text>().text == "Rival");
				Assert.True(rival.transform.Find("_gerb").gameObject.activeSelf);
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
				var rival = Ui.Live<TopWindowTopPlayersItemView>().First(row => row.transform.Find("_txtPlayerName").GetComponent<UnityEngine.UI.Text>().text == "Rival");
				Assert.True(Ui.Click(rival, "_btnPlane"));
				Assert.True(run.RunUntil(() => Ui.Live<PlayerMenuPopupView>().Length == 1));
				Assert.Equal("Rival", Ui.Live<PlayerMenuPopupView>()[0].transform.Find("_playerAvatarName/_txtName").GetComponent<UnityEngine.UI.Text>().text);
				// The top's row carries his clan.
				Assert.Equal("clan: Sea Wolves", Ui.Live<PlayerMenuPopupView>()[0].transform.Find("_clanName").GetComponent<UnityEngine.UI.Text>().text);
			}
		}
	}
}
