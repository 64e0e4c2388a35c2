using System.Linq;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Map;
using Pirates.Managers;
using Pirates.Tests.Map;
using Pirates.Tests.Social;
using Pirates.Tests.Start;
using Pirates.Tests.Troops;
using Pirates.Types;
using Pirates.UI.Items;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Battle
{
	/// <summary>
	/// The rival's doings the server is told of by a line on its standard input (`attack`: Server.Attack, `reinforce`:
	/// Server.Reinforce), met at the player's base as the server stand-in ships it (player.json).
	/// </summary>
	[Collection("Engine")]
	public class RivalTests
	{
		[Fact]
		public void TheRivalsAttackReachesTheBaseAndIsDefendedFromTheFightsButtonToItsEnd()
		{
			using (var run = new StartRun())
			{
				run.Server.MarchSecondsPerCell = 0.1;
				Assert.True(run.ReachBase());
				var fights = run.Get<global::Managers.ActiveFightsManager>();
				var states = run.Get<GameStateManager>();

				// The rival's troops sail at the base (the watchtower sees them), arrive, and the fight is listed.
				Assert.True(run.Server.Attack());
				Assert.True(run.RunUntil(() => run.Get<MapUserMarchManager>().EnemyMarches.GetEnemyMarchesCount() == 1));
				// The enemy marches button's bubble counts it while it sails, and goes with it.
				var bubble = EngineLoop.Find("_enemyMarchesBubbleView");
				Assert.True(run.RunUntil(() => bubble.activeInHierarchy && EngineLoop.Find("_enemyMarchesBubbleView/_text").GetComponent<UnityEngine.UI.Text>().text == "1"));
				Assert.True(run.RunUntil(() => fights.Count == 1 && fights.BaseUnderAttack && EngineLoop.Find("_fightsButton").activeSelf));
				Assert.False(bubble.activeInHierarchy);

				Assert.True(EngineLoop.Click("_fightsButton"));
				Assert.True(run.Click("_fightButton/_button"));
				Assert.True(run.RunUntil(() => states.Current == GameState.BATTLE_DEFENSE && EngineLoop.Find("BattleDefense - Hud(Clone)") != null));
				Time.timeScale = 8;
				try
				{
					Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.REPORT_OF_THE_ATTACKED));
				}
				finally
				{
					Time.timeScale = 1;
				}
				Assert.True(run.Get<LocationModel>().Current.Get<LocationBattleLogic>().IsDefender);
				Assert.True(run.RunUntil(() => fights.IsEmpty && !fights.BaseUnderAttack));
			}
		}

		[Fact]
		public void AClanMatesReinforcementStandsAtTheBaseShowsItsTroopsInThePirateGuildAndIsSentBack()
		{
			using (var run = new StartRun())
			{
				run.Server.MarchSecondsPerCell = 0.1;
				ClanHelpTests.JoinClan(run);
				Assert.True(run.ReachBase());
				var reinforcements = run.Get<MapUserMarchManager>().Reinforcements;
				Assert.True(run.RunUntil(() => run.Get<PlayerProfile>().PlayerInfo.ClanId == 1));

				// The rival sends his ten pirates; once they stand at the base, the pirate guild lists them.
				Assert.True(run.Server.Reinforce());
				Assert.True(run.RunUntil(() => reinforcements.HasReinforcement));
				Assert.True(run.TapAndChoose(15, "ReinforcementButton"));
				Assert.True(run.WaitWindow(WindowId.REINFORCEMENT));
				Assert.True(run.RunUntil(() => Ui.Live<ReinforcementItem>().Length == 1));
				EngineLoop.RunFrames(2);
				var row = Ui.Live<ReinforcementItem>()[0];
				Assert.Contains(row.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "Rival");
				Assert.Contains(row.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "10");
				// Against the guild's capacity at its level (design.json: 20 at level 1).
				Assert.Equal("10/20", EngineLoop.Find("_txtClanCastleCapacity").GetComponent<UnityEngine.UI.Text>().text);

				// Its details: the troops it holds.
				Assert.True(Ui.Click(row, "_btnInfo"));
				Assert.True(run.WaitWindow(WindowId.REINFORCEMENT_DETAIL));
				Assert.True(run.RunUntil(() => Ui.Live<ReinforcementsDetailsWindowView>().Length == 1));
				EngineLoop.RunFrames(2);
				Assert.Contains(Ui.Live<ReinforcementsDetailsWindowView>()[0].GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "10");
				run.Get<IWindowsManager>().CloseAll();

				// Sent back from the guild's list after the confirmation: it leaves the base, and its troops are not the player's.
				Assert.True(run.TapAndChoose(15, "ReinforcementButton"));
				Assert.True(run.RunUntil(() => Ui.Live<ReinforcementItem>().Length == 1 && Ui.Click(Ui.Live<ReinforcementItem>()[0], "_btnRevoke")));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<ConfirmationWindowView>() != null));
				Assert.True(run.Click("_confirmationButton"));
				Assert.True(run.WaitRequest("mapRemoveMarch"));
				Assert.True(run.RunUntil(() => !reinforcements.HasReinforcement && !run.Server.Player["map"]["marches"].Any()));
				Assert.True(run.RunUntil(() => Ui.Live<ReinforcementItem>().Length == 0));
				Assert.Equal(10, run.Owned("inPool", 1));
			}
		}

		[Fact]
		public void TheStartsInfirmaryHealsTheWoundedAndRevivesTheKilled()
		{
			using (var run = new StartRun())
			{
				// One wounded pirate, healed in a second; the infirmary is the start's own (object 14).
				run.SetTime("Unit", "Recover", 1, 1);
				run.Server.Player["location"]["units"]["owned"]["wounded"][0]["count"] = 1;
				Assert.True(run.ReachBase());
				Assert.True(run.TapAndChoose(14, "TreatmentButton"));
				Assert.True(run.WaitFor<TreatResurrectionWindowView>());
				EngineLoop.RunFrames(2);

				Assert.True(EngineLoop.Click("_treatView/_topContainer/_queueSizeView/_addAllButton"));
				Assert.True(EngineLoop.Click("_treatContainerView/_treatButton"));
				Assert.True(run.RunUntil(() => run.Owned("available", 1) == 11 && run.Owned("treating", 1) == 0));

				Assert.True(EngineLoop.Click("37.HealResurrectionWindow(Clone)/_resurrectionButton"));
				EngineLoop.RunFrames(2);
				Assert.True(EngineLoop.Click("_resurrectionView/_topContainer/_addAllButton"));
				Assert.True(EngineLoop.Click("_resurrectionView/_topContainer/_resurrectionButton"));
				Assert.True(run.RunUntil(() => run.Owned("killed", 2) == 0 && run.Owned("available", 2) == 7));
				var location = run.Get<LocationModel>().User;
				Assert.Empty(location.Managers.Get<LocationWoundedUnitManager>().Collection);
				Assert.True(run.RunUntil(() => !location.Managers.Get<LocationKilledUnitManager>().Collection.Any()));
			}
		}
	}
}
