/*
 * Tracks how many heroes the player can send on marches and which card an NPC attack needs. The
 * hero count is 1, or 2 while the clone boost is active. The number of heroes in use is refreshed
 * from the user march manager whenever the user's marches change, and CHANGE fires only when that
 * number differs.
 */
using Injection;
using Map.Data;
using MVC.Initializations;
using Pirates;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;

namespace Map
{
	public class MapHeroManager : IInitialize
	{
		public const int HERO_CLONE_ITEM_ID = 164;

		[Inject]
		private RequirementRecordMap _requirementRecordMap;
		
		[Inject]
		private CardManager _cardManager;

		[Inject]
		private MapUserMarchManager _mapUserMarchManager;

		[Inject]
		private MapMarchManager _mapMarchManager;
		
		[Inject]
		private CardsRecordMap _cardsRecordMap;

		[Inject]
		private BuffManager _buffManager;

		[Inject]
		private BoostsManager _boostsManager;

		private int _userHeroMarchCount = 0;
		private readonly OneListener _changeListener = new OneListener();
		
		public event System.Action CHANGE
		{
			add { this._changeListener.Add(value); }
			remove { this._changeListener.Remove(value); }
		}

		public bool HeroAvailable
		{
			// Example: with the clone boost on and one hero marching, 2 - 1 = 1, so a hero is
			// available.
			get { return this.HeroCount - this._userHeroMarchCount > 0; }
		}

		public int HeroCount
		{
			get {
				if (this._boostsManager.IsBoostActive(HERO_CLONE_ITEM_ID, 1)) {
					return 2;
				}

				return 1;
			}
		}

		public bool HasHeroClone
		{
			get { return this.HeroCount > 1; }
		}

		public bool AvailableNpcCard(int npcId, int npcLevel)
		{
			int cardId;
			if (this.TryGetIdNpcCardRequirement(npcLevel, out cardId)) {
				return this._cardManager.GetLevelById(cardId) > 0;
			}
			
			return false;
		}

		public bool TryGetIdNpcCardRequirement(int npcLevel, out int id)
		{
			// The id of the first requirement for attacking an NPC of this level is treated as a
			// card id; a null first requirement gives id 0 and false.
			var requirement = this._requirementRecordMap.Get(GameObjectType.March, GameActionType.AttackNpc, 0, npcLevel, false).GetFirst();
			if (requirement != null) {
				id = requirement.id;
				return true;
			}

			id = 0;
			return false;
		}

		public string GetNeedNpcCardName(int npcLevel)
		{
			int cardId;
			if (this.TryGetIdNpcCardRequirement(npcLevel, out cardId)) {
				var record = this._cardsRecordMap.GetItemById(cardId);
				if (record != null) {
					return record.name;
				}
			}
			
			// Fallback text when no requirement or card record is found.
			return Pirates.UI.UIText.SHUTKA_BD;
		}

		protected void OnChange()
		{
			this._changeListener.Invoke();
		}

		protected override void Initialize()
		{
			base.Initialize();
			this._mapMarchManager.USER_MAP_UPDATE += this.MapMarchManagerOnUserMapUpdate;
		}

		private void MapMarchManagerOnUserMapUpdate()
		{
			// Each USER_MAP_UPDATE hooks the CHANGE event of the march manager's current User
			// object.
			this._mapMarchManager.User.CHANGE += this.MapMarchManagerOnChange;
		}

		private void MapMarchManagerOnChange()
		{
			var count = this._mapUserMarchManager.HeroUsed;
			if (this._userHeroMarchCount != count) {
				this._userHeroMarchCount = count;
				this.OnChange();
			}
		}

		public override void Dispose()
		{
			this._changeListener.RemoveAll();
		}
	}
}
