/*
 * Renames the base from the player's profile when no base-name item is owned. The popup shows a
 * price of 100, the rename is paid in gems, and the new name is checked in the map user manager
 * and on the server.
 */
using Locations;
using Locations.Managers;
using Map;
using Pirates.Managers;
using Pirates.Tests.Base;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Social
{
	[Collection("Engine")]
	public class BaseNameTests
	{
		[Fact]
		public void WithoutABaseNameItemTheBaseIsRenamedForTheGemsThePopupShows()
		{
			using (var run = new StartRun())
			{
				// The profile from the bastion's ring menu, then its base-name button.
				Assert.True(Ui.Click(ProfileTests.OpenProfile(run), "_btnChangeTownName"));
				// One live popup only, so [0] below is that popup.
				Assert.True(run.RunUntil(() => Ui.Live<ChangeHeroNameView>().Length == 1));
				EngineLoop.RunFrames(2);
				var popup = Ui.Live<ChangeHeroNameView>()[0];
				// The price text is read from this popup and not by a scene-wide search.
				Assert.Equal("100", popup.transform.Find("_priceLabel").GetComponent<UnityEngine.UI.Text>().text);

				Assert.True(EngineLoop.Type("_inputName", "Tortuga"));
				Assert.True(Ui.Click(popup, "_buyChangeNameButton"));
				Assert.True(run.RunUntil(() => run.Get<MapUserManager>().BaseName == "Tortuga" && (string)run.Server.Player["userInfo"]["baseName"] == "Tortuga"));
				// The server's item 1 goes from 500 to 400, the 100 the popup showed.
				Assert.Equal(400, run.Server.ItemCount(1));
				Assert.True(run.RunUntil(() => run.Get<ItemManager>().UserStorage.GetItemValue(1, 1) == 400));
				// No base-name item was owned or bought.
				Assert.Equal(0, run.Server.ItemCount(107));
			}
		}
	}
}
