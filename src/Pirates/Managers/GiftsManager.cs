/*
 * Tracks two reward flows: the daily connection-series gift and the captain's chest. Parse stores
 * the table of per-day rewards, and ParseDaily stores the player's current day and claim state;
 * together these decide whether a daily gift is available. Availability changes, claims and chest
 * rewards are announced through the listener-backed events. For the chest, LuckyChest starts a
 * countdown against UnscaladeTime, and once it expires GetChestData asks the server to open the
 * chest. Rewards stored by LuckyChestRewards are returned and granted on the next GetChestData
 * call.
 */
using Common.Data;
using Injection;
using Managers;
using Net;
using Net.Summary;
using Pirates.Managers.Actions;
using Pirates.Net.LuckyChest;
using Records;
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;
using Utilities.ExtensionsMethods;

namespace Pirates.Managers
{
	/// <summary>
	/// Snapshot returned by GetChestData: seconds until the chest opens and the rewards it holds,
	/// if any.
	/// </summary>
	public class CaptainsChestData
	{
		public readonly Int32 RespawnNumber;
		public Single AvailableTime = 0f;
		public ItemLevelCount[] Gifts;

		public CaptainsChestData( Int32 respawnNumber, Single availableTime, ItemLevelCount[] gifts )
		{
			RespawnNumber = respawnNumber;
			AvailableTime = availableTime;
			Gifts = gifts;
		}

		public CaptainsChestData( ) { }
	}

	public sealed class GiftsManager : Manager
	{
		[Inject] private ServerRequest _serverRequest;

		private OfflineManager _offlineManager;
		[Inject] private ActionManager _actionManager;
		[Inject] private ThingsManager _thingsManager;
		[Inject] private ItemsMap _itemsMap;
		[Inject] private ItemManager _itemManager;
		
		private ConnectionSeriesInfoSummary[] _connectionSeries;
		private ConnectionSeriesSummary _dailyGift;
		/// <summary>
		/// Last availability reported to listeners. It starts false, so the first ParseDaily that
		/// makes a gift available raises DAILY_GIFT_AVAILABILITY_CHANGED.
		/// </summary>
		private Boolean _lastAvailableDailyGiftValue;

		private Int32 _captainsChestRespawn = 0;
		private Int32 _captainsChestRemainingTime = 0;
		private Single _captainsChestEndTime = 0f;


		private readonly OneListener _recievedCaptainChestRewardListener = new OneListener( );
		public event Action RECIEVED_CAPTAIN_CHEST_REWARD
		{
			add
			{
				_recievedCaptainChestRewardListener.Add( value );
			}
			remove
			{
				_recievedCaptainChestRewardListener.Remove( value );
			}
		}
		private readonly OneListener _dailyGiftAvailabilityChangedListener = new OneListener();
		public event Action DAILY_GIFT_AVAILABILITY_CHANGED
		{
			add
			{
				_dailyGiftAvailabilityChangedListener.Add( value );
			}
			remove
			{
				_dailyGiftAvailabilityChangedListener.Remove( value );
			}
		}

		private readonly OneListener _dailyGiftReceivedListener = new OneListener();
		public event Action DAILY_GIFT_RECEIVED
		{
			add
			{
				_dailyGiftReceivedListener.Add( value );
			}
			remove
			{
				_dailyGiftReceivedListener.Remove( value );
			}
		}

		private readonly OneListener _chestReceivedListener = new OneListener();
		public event Action CHEST_RECEIVED
		{
			add
			{
				_chestReceivedListener.Add( value );
			}
			remove
			{
				_chestReceivedListener.Remove( value );
			}
		}

		public Boolean IsAvailableDailyGift
		{
			// True only when a day summary exists, its reward is not yet claimed and the table has
			// an entry for that day.
			get { return null != GetDailyData(); }
		}

		public Int32 CurrentDaysCount
		{
			// Falls back to day 1 before any ParseDaily call.
			get { return null == _dailyGift ? 1 : _dailyGift.day; }
		}

		private LuckyChestRewardsSummary _data;

		public Single CaptainChestRemainingTime
		{
			get
			{
				// Example: LuckyChest at time 100 with remainingTime 30 sets the end to 130; at
				// 120 this returns 10, and from 130 on it returns 0.
				return UnscaladeTime > _captainsChestEndTime ? 0 : _captainsChestEndTime - UnscaladeTime;
			}
		}

		public void Parse( ConnectionSeriesInfoSummary[] connectionSeries )
		{
			_connectionSeries = connectionSeries;
		}

		/// <summary>
		/// Parse must run before this. For an unclaimed day, computing availability reads the
		/// reward table, and GetDailyDataByDay throws on a null or empty table.
		/// </summary>
		public void ParseDaily( ConnectionSeriesSummary summary )
		{
			_dailyGift = summary;
			ProcessDailyGift();
		}

		private void ProcessDailyGift()
		{
			if( _lastAvailableDailyGiftValue != IsAvailableDailyGift )
			{
				_lastAvailableDailyGiftValue = IsAvailableDailyGift;
				_dailyGiftAvailabilityChangedListener.SafeInvoke();
			}
		}

		public ConnectionSeriesInfoSummary GetDailyData()
		{
			if( null == _dailyGift || _dailyGift.rewardClaimed )
				return null;

			return GetDailyDataByDay( _dailyGift.day );
		}

		public ConnectionSeriesInfoSummary GetCurrentDailyData()
		{
			if( null == _dailyGift )
				return null;

			return GetDailyDataByDay( _dailyGift.day );
		}

		public ConnectionSeriesInfoSummary GetNextDailyData()
		{
			if( null == _dailyGift )
				return null;

			return GetDailyDataByDay( _dailyGift.day + 1 );
		}

		/// <summary>
		/// Requires a prior ParseDaily. The claim flag is set locally right after the request,
		/// without waiting for a reply.
		/// </summary>
		public void UseDailyData()
		{
			_serverRequest.connectionSeriesTakeRewards();

			_dailyGift.rewardClaimed = true;
			
			// Uses GetCurrentDailyData rather than GetDailyData because the claim flag was just
			// set, which makes GetDailyData return null. The crystal amount is passed negated.
			_actionManager.AddAction( new DecreaseResources( (int)Pirates.Types.ResourceType.CRYSTAL, -GetCurrentDailyData().crystals ) );

			// Availability flips to false here, so listeners see the availability change before
			// DAILY_GIFT_RECEIVED.
			ProcessDailyGift();

			_dailyGiftReceivedListener.SafeInvoke();
		}

		public CaptainsChestData GetChestData()
		{
			if( null != _offlineManager )
			{
				return _offlineManager.GetChestData( _captainsChestRespawn, _captainsChestRemainingTime );
			}

			var temp = new CaptainsChestData();
			temp.AvailableTime = CaptainChestRemainingTime;
			// With no stored rewards and the countdown at zero, every call sends another open
			// request; the result is not returned by this call.
			if( null == _data )
			{
				if( CaptainChestRemainingTime <= 0f )
				{
					_serverRequest.openLuckyChest();
				}
			}
			else
			{
				List<ItemLevelCount> temporary = new List<ItemLevelCount>();
				if( !_data.items.IsNullOrEmpty() )
				{
					temporary.AddRange( _data.items.ToList() );
				}
				if( !_data.units.IsNullOrEmpty() )
				{
					temporary.AddRange( _data.units.ToList() );
				}
				// Items come before units in Gifts. Clearing _data after granting means each
				// received reward set is granted by only one call.
				temp.Gifts = temporary.ToArray();
				AddCaptainChestItems( _data );
				_data = null;
			}

			return temp;
		}

		public void UseChestData()
		{
			_data = null;
		}

		public void LuckyChest( LuckyChestSummary data )
		{
			if( null == data )
				return;

			_captainsChestRemainingTime = data.remainingTime;
			_captainsChestEndTime = UnscaladeTime + data.remainingTime;
		}

		public void LuckyChestRewards( LuckyChestRewardsSummary data )
		{
			_data = data;

			_recievedCaptainChestRewardListener.Invoke();
		}

		private ConnectionSeriesInfoSummary GetDailyDataByDay( Int32 day )
		{
			// Days past the last table entry reuse that entry's points and crystals under the
			// requested day number; for a table ending at day 7, day 9 yields a new summary for
			// day 9 with day 7's values. A day missing below the maximum gives null.
			var maxDay = _connectionSeries.Max( temp => temp.day );
			if( day > maxDay )
			{
				var data = _connectionSeries.FirstOrDefault( temp => temp.day == maxDay );
				return new ConnectionSeriesInfoSummary( day, data.points, data.crystals );
			}

			return _connectionSeries.FirstOrDefault( temp => temp.day == day );
		}

		#region Items

		private void AddCaptainChestItems( LuckyChestRewardsSummary data )
		{
			if( null == data || data.items.IsNullOrEmpty() && data.units.IsNullOrEmpty() )
				return;

			if( !data.units.IsNullOrEmpty() )
			{
				foreach( var unit in data.units )
				{
					if( null == unit )
						continue;

					var temp = _itemsMap.GetItemByIdAndLevel( unit.id, unit.level );
					if( null == temp )
						continue;

					// Unit rewards are granted by queuing the items listed on the looked-up
					// record, not by the reward's own count.
					_actionManager.AddAction( new ActionAddUnitsFromThing( temp.items ) );
				}
			}

			if( !data.items.IsNullOrEmpty() )
			{
				foreach( var item in data.items )
				{
					if( null == item )
						continue;

					AddItems( item );
				}
			}
		}

		private void AddItems( ItemLevelCount Item )
		{
			if( Item == null )
				return;
			var itemRecord = _itemsMap.GetItemByIdAndLevel( Item.id, Item.level );
			if( itemRecord == null )
				return;

			// Non-thing ids go straight into user storage. Things with the AddCrates action are
			// used at once, and other things are added to the user's things.
			if( !_thingsManager.IsThing( Item.id ) )
			{
				_itemManager.UserStorage.IncreaseItemValue( Item.id, Item.count, Item.level );
				return;
			}

			if( itemRecord.actionType == global::Types.ItemActionType.AddCrates )
			{
				_thingsManager.UseItem( new Item { ID = Item.id, Level = Item.level, Quantity = Item.count } );
				return;
			}

			_thingsManager.AddItemToUser( Item.id, Item.level, Item.count );
		}

		#endregion
	}
}
