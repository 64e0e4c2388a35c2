using System.Linq;
using Locations;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Tests.Base;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Social
{
	[Collection("Engine")]
	public class ProfileTests
	{
		/// <summary>The rename popup opened as the player does: a tap on the bastion, its ring menu's upgrade (the profile window), its rename button.</summary>
		private static ChangeHeroNameView OpenRename(StartRun run)
		{
			Assert.True(run.ReachBase());
			EngineLoop.RunFrames(2);
			var location = run.Get<LocationModel>().Current;
			BaseTests.Tap(location, location.Managers.Get<LocationBuildingManager>().Get(1));
			Assert.True(run.RunUntil(() => EngineLoop.Find("UpgradeButton(Clone)") != null && EngineLoop.Find("UpgradeButton(Clone)").activeSelf));
			Assert.True(EngineLoop.Click("UpgradeButton(Clone)/_button"));
			var windows = run.Get<IWindowsManager>();
			Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.PERSONAL_ACCOUNT && Object.FindObjectOfType<PersonalAccountWindowView>() != null));
			EngineLoop.RunFrames(2);
			Assert.True(Ui.Click(Object.FindObjectOfType<PersonalAccountWindowView>().ProfileAccountTabView, "_btnChangeName"));
			Assert.True(run.RunUntil(() => Ui.Live<ChangeHeroNameView>().Length == 1));
			EngineLoop.RunFrames(2);
			return Ui.Live<ChangeHeroNameView>()[0];
		}

		[Fact]
		public void AnEmptyNameIsRefusedAndANewOneRenamesThePlayerForARenameItem()
		{
			using (var run = new StartRun())
			{
				var popup = OpenRename(run);
				Assert.True(EngineLoop.Type("_inputName", "   "));
				Assert.True(Ui.Click(popup, "_applyButton"));
				EngineLoop.RunFrames(10);
				Assert.DoesNotContain("changeName", run.Requests);

				Assert.True(EngineLoop.Type("_inputName", "Blackbeard"));
				Assert.True(Ui.Click(popup, "_applyButton"));
				Assert.True(run.RunUntil(() => run.Get<ChangeNameManager>().UserName == "Blackbeard"));
				Assert.Equal("Blackbeard", (string)run.Server.Player["userInfo"]["name"]);
				Assert.Equal(0, (int)run.Server.Player["location"]["items"].First(i => (int)i["id"] == 105)["count"]);
			}
		}
	}
}
