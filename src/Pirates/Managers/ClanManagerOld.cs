/*
 * Holds the player's current clan summary, turns clan search results into lightweight records, and
 * looks up clan flag artwork. ReceiveFromServer replaces the injected summary, sorts its members
 * by rating and then notifies OnGetFromServer subscribers; GetMembersCount later reads that same
 * summary. SearchResultToClanRecords first broadcasts the raw search array through ClanListChange
 * and then converts it. The flag getters read lists from the injected FlagDataRecord by index and
 * resolve sprite names through the sprite manager. When the record is missing or the index reaches
 * the end, they log an error and fall back to null or white.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using Facebook.Unity;
using Injection;
using Managers;
using Net;
using Net.Summary;
using Records.Initialization;
using UnityEngine;
using Utilities;
using Logger = Common.Utilities.Logger;

namespace Pirates.Managers
{
    public class ClanManagerOld : Manager
    {
        [Inject]
        public ServerRequestManager _serverRequestManager;

		[Inject]
		private ISpriteManager _spriteManager;

		[Inject]
		public ClanSummary CurrentClanInfoSummary;

		[Inject]
		private FlagDataRecord _flagDataRecord;

        /// <summary>
        /// Subscribers added through OnGetFromServer are kept here and called each time
        /// ReceiveFromServer takes a new summary.
        /// </summary>
        private readonly OneListener _onGetFromServer = new OneListener();
        public event Action OnGetFromServer
        {
            add { _onGetFromServer.Add(value); }
            remove { _onGetFromServer.Remove(value); }
        }

        public FlagDataRecord FlagDataRecord
        {
            get { return _flagDataRecord; }
        }

        public int TimeToNextClanMail { get; set; }
        public int BonusCapacity { get; set; }
        public int TimeBonusCapacity { get; set; }
		public int ClanPoints { get; set; }

		/// <summary>
		/// Sorts the members array in place by descending rating, so index 0 is the top-rated
		/// member; ratings 10, 30, 20 end up as 30, 20, 10. The field and the argument are the same
		/// object, so the caller's summary is reordered too. Listeners run after the sort and see
		/// the ordered list.
		/// </summary>
		public void ReceiveFromServer(ClanSummary data)
		{
			CurrentClanInfoSummary = data;
			Array.Sort(CurrentClanInfoSummary.members,
				(ClanMemberRecord member1, ClanMemberRecord member2) => { return member2.rating.CompareTo(member1.rating); });
			if (_onGetFromServer != null)
				_onGetFromServer.Invoke();
		}

        private SearchClanListSummary _foundClanList;
        private readonly OneListener _receivedListOfFoundClans = new OneListener();
        public event Action ReceivedListOfFoundClans
        {
            add { _receivedListOfFoundClans.Add(value); }
            remove { _receivedListOfFoundClans.Remove(value); }
        }

        /// <summary>
        /// Fired from SearchResultToClanRecords with the raw search array before conversion, so
        /// subscribers receive SearchClanSummary items rather than ClanSummary ones.
        /// </summary>
        private readonly OneListener<SearchClanSummary[]> _clanListChange = new OneListener<SearchClanSummary[]>();
        public event Action<SearchClanSummary[]> ClanListChange
        {
            add
            {
                _clanListChange.Add(value);
            }
            remove { _clanListChange.Remove(value); }
        }

        /// <summary>
        /// Assigning ClanList sets ClanListChanged; nothing in this class clears the flag.
        /// </summary>
        private ClanSummary[] _clansList;
        public bool ClanListChanged;
        public ClanSummary[] ClanList
        {
            get { return _clansList; }
            set
            {
                ClanListChanged = true;
                _clansList = value;
            }
        }

		private ClanSummary[] _clanSearchResult;
		public bool ClanSearchResultChanged = false;

        public ClanSummary[] ClanSearchResult
        {
            get
            {
                return _clanSearchResult;
            }
        }

        /// <summary>
        /// Returns an empty array for null input without firing ClanListChange. Otherwise it fires
        /// the event and builds one ClanSummary per entry, in the same order. members gets
        /// membersCount empty slots, so its Length carries the count while every element stays
        /// null; a clan with membersCount 12 gets a 12-slot array of nulls.
        /// </summary>
        public ClanSummary[] SearchResultToClanRecords(SearchClanSummary[] clans)
        {
            if (clans == null)
            {
                return new ClanSummary[0];
            }

			_clanListChange.Invoke(clans);

            var count = clans.Length;
            var records = new ClanSummary[count];
            for (var i = 0; i < count; i++)
            {
				var clan = clans[i];
				var record = new ClanSummary
				{
					icon = clan.icon,
					id = clan.id,
					name = clan.name,
					rating = clan.rating,
					members = new ClanMemberRecord[clan.membersCount]
				};
				records[i] = record;
            }
           
			return records;
        }

        /// <summary>
        /// Returns 0 when there is no current summary or it has no members array; otherwise returns
        /// the array length.
        /// </summary>
        public int GetMembersCount()
        {
			if (CurrentClanInfoSummary == null)
				return 0;

			var members = CurrentClanInfoSummary.members;
			
			if (members != null)
				return members.Length;

			return 0;
        }

		/// <summary>
		/// Looks up a sprite name in BgSpriteNamesBack and asks the sprite manager for it. Only the
		/// upper bound is checked: an index equal to or past Count logs and returns null, as does a
		/// missing flag record.
		/// </summary>
		public AsyncSprite GetFlagBGSpriteBack(int index)
		{
			if (_flagDataRecord == null)
			{
				Logger.LogError("ClanManager._flagDataRecord == null");
				return null;
			}

			if (index < _flagDataRecord.BgSpriteNamesBack.Count)
			{
				var sprName = _flagDataRecord.BgSpriteNamesBack[index];

				var sprite = _spriteManager.GetSprite(sprName);

				return sprite;
			}
			else
			{
				Logger.LogError("ClanManager -> Array Index OutOfRange");
				return null;
			}

		}

		/// <summary>
		/// Same lookup as GetFlagBGSpriteBack, against BgSpriteNamesFront.
		/// </summary>
		public AsyncSprite GetFlagBGSpriteFront(int index)
		{
			if (_flagDataRecord == null)
			{
				Logger.LogError("ClanManager._flagDataRecord == null");
				return null;
			}

			if (index < _flagDataRecord.BgSpriteNamesFront.Count)
			{
				var sprName = _flagDataRecord.BgSpriteNamesFront[index];

				var sprite = _spriteManager.GetSprite(sprName);

				return sprite;
			}
			else
			{
				Logger.LogError("ClanManager -> Array Index OutOfRange");
				return null;
			}

		}

		/// <summary>
		/// On a missing record or an index at or past Count, this logs and returns Color.white,
		/// because Color is a struct and cannot be null.
		/// </summary>
		public Color GetFlagBGSpriteColor(int colorIndex)
		{
			if (_flagDataRecord == null)
			{
				Logger.LogError("ClanManager._flagDataRecord == null");
				return Color.white;
			}

			if (colorIndex < _flagDataRecord.BackgroundColors.Count)
			{
				var color = _flagDataRecord.BackgroundColors[colorIndex];

				return color;
			}
			else
			{
				Logger.LogError("ClanManager -> Array Index OutOfRange");
				return Color.white;
			}
		}

		/// <summary>
		/// Same pattern, over MiddleSpriteNamesBack.
		/// </summary>
		public AsyncSprite GetFlagMiddleSpriteBack(int index)
		{
			if (_flagDataRecord == null)
			{
				Logger.LogError("ClanManager._flagDataRecord == null");
				return null;
			}

			if (index < _flagDataRecord.MiddleSpriteNamesBack.Count)
			{
				var sprName = _flagDataRecord.MiddleSpriteNamesBack[index];

				var sprite = _spriteManager.GetSprite(sprName);

				return sprite;
			}
			else
			{
				Logger.LogError("ClanManager -> Array Index OutOfRange");
				return null;
			}

		}

		/// <summary>
		/// Same pattern, over MiddleSpriteNamesFront.
		/// </summary>
		public AsyncSprite GetFlagMiddleSpriteFront(int index)
		{
			if (_flagDataRecord == null)
			{
				Logger.LogError("ClanManager._flagDataRecord == null");
				return null;
			}

			if (index < _flagDataRecord.MiddleSpriteNamesFront.Count)
			{
				var sprName = _flagDataRecord.MiddleSpriteNamesFront[index];

				var sprite = _spriteManager.GetSprite(sprName);

				return sprite;
			}
			else
			{
				Logger.LogError("ClanManager -> Array Index OutOfRange");
				return null;
			}
		}

		/// <summary>
		/// Same pattern, over ForegroundSpriteNames.
		/// </summary>
		public AsyncSprite GetFlagForegroundSprite(int index)
		{
			if (_flagDataRecord == null)
			{
				Logger.LogError("ClanManager._flagDataRecord == null");
				return null;
			}

			if (index < _flagDataRecord.ForegroundSpriteNames.Count)
			{
				var sprName = _flagDataRecord.ForegroundSpriteNames[index];

				var sprite = _spriteManager.GetSprite(sprName);

				return sprite;
			}
			else
			{
				Logger.LogError("ClanManager -> Array Index OutOfRange");
				return null;
			}
		}

		/// <summary>
		/// Mirrors GetFlagBGSpriteColor over ForegroundColors, with the same white fallback.
		/// </summary>
		public Color GetFlagForegroundSpriteColor(int colorIndex)
		{
			if (_flagDataRecord == null)
			{
				Logger.LogError("ClanManager._flagDataRecord == null");
				return Color.white;
			}

			if (colorIndex < _flagDataRecord.ForegroundColors.Count)
			{
				var color = _flagDataRecord.ForegroundColors[colorIndex];

				return color;
			}
			else
			{
				Logger.LogError("ClanManager -> Array Index OutOfRange");
				return Color.white;
			}
		}
	}
}
