using System.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Base
{
	[Collection("Engine")]
	public class ResourcePackTests
	{
		[Fact]
		public void ATapOnTheHudsWoodListsTheWoodPackForSaleAndItsWoodComesWithIt()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				Assert.True(EngineLoop.Click("Resource - Hud(Clone)/_wood/_resourceButton"));
				Assert.True(run.RunUntil(() => run.Get<IWindowsManager>().CurrentWindow == WindowId.BUY_AND_USE_OBJECT
					&& Object.FindObjectsOfType<BuyAndUseObjectItemView>().Any(v => v.ObjectData != null && v.ObjectData.ID == 110)));
				var row = Object.FindObjectsOfType<BuyAndUseObjectItemView>().First(v => v.ObjectData != null && v.ObjectData.ID == 110);
				Assert.False(row.ObjectData.IsBelongToPlayer);

				// Bought and used there: the server gives the pack's wood as the HUD shows it.
				Assert.True(EngineLoop.Click(BaseTests.PathOf(row.transform) + "/_buyWrapper/_buyItemButton"));
				Assert.True(run.RunUntil(() => run.Requests.Contains("applyItem") && run.Server.ItemCount(3) == 2000));
				Assert.Equal("2K", EngineLoop.Find("Resource - Hud(Clone)/_wood/_resourceText").GetComponent<UnityEngine.UI.Text>().text);
				Assert.Equal(480, run.Server.ItemCount(1));
			}
		}
	}
}
