/*
 * Exercises the gem shop and timed offers against the purchase manager. Gems reads storage item 1
 * at level 1, and the buy tests compare it before and after to show that no gems were granted. A
 * buy that ends unpaid raises END_PURCHASE and sends no androidPurchase request. A receipt paid
 * through Unibill reaches the server as androidPurchase and, when refused, brings up a
 * confirmation popup. An offer held at sign-in opens its details, and buying it sends reserveOffer
 * first; an offer with no time left never appears.
 */
using System.Linq;
using Integration;
using Newtonsoft.Json.Linq;
using Pirates.Managers;
using Pirates.Tests.Start;
using Pirates.UI.Views;
using UnityEngine;
using Xunit;

namespace Pirates.Tests.Shop
{
	[Collection("Engine")]
	public class GemShopTests
	{
		private static int Gems(StartRun run)
		{
			return run.Get<ItemManager>().UserStorage.GetItemValue(1, 1);
		}

		[Fact]
		public void TheShopShowsTheBaseLotsAndABuyIsAnsweredUnpaid()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				var gems = Gems(run);
				var ended = false;
				// The flag, set from the purchase manager's event, lets the test run frames until
				// the purchase finishes.
				run.Get<PurchaseManager>().END_PURCHASE += () => ended = true;

				Assert.True(EngineLoop.Click("_shopGemsButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<BaseLotPlaceholder>() != null));
				var lot = Object.FindObjectOfType<BaseLotPlaceholder>();
				Assert.Equal("500", lot.GemsText);
				Assert.Equal("0.99 USD", lot.PriceText);

				Assert.True(EngineLoop.Click("buyButton"));
				Assert.True(run.RunUntil(() => ended));
				// Runs on after the end, so any late change to the window or to the gems would
				// show in the checks below.
				ShopRun.Settle(run, 300);

				Assert.Equal(WindowId.SHOP_GEMS, windows.CurrentWindow);
				Assert.Equal(gems, Gems(run));
				Assert.DoesNotContain("androidPurchase", run.Requests);
				// The unpaid buy leaves the configuration's IgnoreTimeoutExit off.
				Assert.False(Constants.Configuration.IgnoreTimeoutExit);
			}
		}

		[Fact]
		public void APaidReceiptTheServerCannotCheckIsRefusedAndThePaymentErrorShown()
		{
			using (var run = new StartRun())
			{
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				var gems = Gems(run);
				Assert.True(EngineLoop.Click("_shopGemsButton"));
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<BaseLotPlaceholder>() != null));

				// Pay is called before the click, so the buy that follows carries receipt-1.
				Unibill.Unibiller.Pay("receipt-1");
				Assert.True(EngineLoop.Click("buyButton"));

				Assert.True(run.RunUntil(() => windows.CurrentPopup == WindowId.CONFIRMATION_WINDOW));
				Assert.Contains("androidPurchase", run.Requests);
				// The refused receipt leaves the gem count as it was.
				Assert.Equal(gems, Gems(run));
			}
		}

		[Fact]
		public void AnOfferHeldAtSignInOpensItsDetailsAndItsBuyReservesItFirst()
		{
			using (var run = new StartRun())
			{
				run.Server.Player["offers"]["offers"] = JArray.Parse("[{\"lotId\": 3, \"remainingTime\": 3600}]");
				Assert.True(run.ReachBase());
				var windows = run.Get<IWindowsManager>();
				var ended = false;
				run.Get<PurchaseManager>().END_PURCHASE += () => ended = true;

				// No click opens the details: the offer held at sign-in brings them up by itself.
				Assert.True(run.RunUntil(() => windows.CurrentWindow == WindowId.GEMS_LOT_DETAILS && Object.FindObjectOfType<LotDetailesView>() != null));
				Assert.True(EngineLoop.Click("_buyButton"));

				Assert.True(run.RunUntil(() => ended));
				Assert.Contains("reserveOffer", run.Requests);
				Assert.NotEqual(WindowId.GEMS_LOT_DETAILS, windows.CurrentWindow);
				// After the buy, the offer is still in the collection.
				Assert.Single(run.Get<OfferManager>().Collection());

				Assert.True(EngineLoop.Click("_shopGemsButton"));
				// The shop now shows the timed lot alongside the base lots.
				Assert.True(run.RunUntil(() => Object.FindObjectOfType<TimeLotView>() != null && Object.FindObjectOfType<BaseLotPlaceholder>() != null));
			}
		}

		[Fact]
		public void AnOfferWhoseTimeIsUpIsNotShown()
		{
			using (var run = new StartRun())
			{
				run.Server.Player["offers"]["offers"] = JArray.Parse("[{\"lotId\": 3, \"remainingTime\": 0}]");
				Assert.True(run.ReachBase());
				// Frames run before the checks, so a late opening of the details would still be
				// caught.
				ShopRun.Settle(run, 300);

				Assert.Empty(run.Get<OfferManager>().Collection());
				Assert.NotEqual(WindowId.GEMS_LOT_DETAILS, run.Get<IWindowsManager>().CurrentWindow);
			}
		}
	}
}
