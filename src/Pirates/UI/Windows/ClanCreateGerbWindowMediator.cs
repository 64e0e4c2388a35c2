/*
 * Drives the clan emblem editor window. It builds a GerbMediator over the view's emblem view,
 * forwards the view's toggle and button events to handlers, and repaints the view's images after
 * each change. ShowStart takes the starting emblem key from the window data, fills the labels and
 * the buy/apply panel from the buy requirement and item record for item 148, and paints the
 * emblem. The selected part decides what the left, right and color events change, and after each
 * change CheckGerbChanged compares the key with the player's clan icon. Save writes the key into
 * the clan creation window's data, while Apply and Buy queue a clan emblem change action.
 */
using UnityEngine;
using Pirates.Managers;
using Records.Initialization;
using Injection;
using Pirates.Managers.Actions;
using Pirates.UI.Windows.Elements;
using UnityEngine.UI;
using Pirates.Records;
using Pirates.Types;
using Pirates.Utilities;
using Utilities;
using Managers;
using Records;
/* Generated code */

namespace Pirates.UI.Windows
{
	public class ClanCreateGerbWindowMediator : BaseWindowMediator<ClanCreateGerbWindowView>
	{
		[Inject]
		private IInject _inject;
		[Inject]
		private LocalizationManager _localize;
		[Inject]
		private PlayerInfo _playerInfo;
		[Inject]
		private RequirementRecordMap _requirementRecordMap;
		[Inject]
		private ItemsMap _itemMap;
		[Inject]
		private ItemManager _itemManager;
		[Inject]
		private ISpriteManager _spriteManager;
		[Inject]
		private ActionManager _actionManager;
		[Inject]
		private INotificationManager _notificationManager;
		[Inject]
		private LocalizationManager _localizationManager;
		/// <summary>
		/// Holds the emblem state: the selected background, rod and icon and their colors. It is
		/// created anew in each Mediate, and every image repaint reads from it.
		/// </summary>
		private GerbMediator _gerbMediator;
		/// <summary>
		/// Sets which emblem part the left, right and color events act on. Only the Background, Rod
		/// and Icon toggle handlers set it.
		/// </summary>
		private GerbPart _selectPart;

		public ClanCreateGerbWindowMediator()
		{
		}

		public override void Mediate(object value)
		{
			base.Mediate(value);
			// The GerbMediator needs the view's emblem view, then injection, then Initialize, in
			// that order, before ShowStart calls SetGerb on it.
			_gerbMediator = new GerbMediator(Target.GerbView);
			_inject.Inject(_gerbMediator);
			_gerbMediator.Initialize();

			Target.BACKGROUND += BackgroundHandler;
			Target.ROD += RodHandler;
			Target.ICON += IconHandler;
			Target.LEFT += LeftHandler;
			Target.RIGHT += RightHandler;
			Target.SAVE += SaveHandler;
			Target.COLOR += ColorHandler;
			Target.APPLY += ApplyHandler;
			// Buy and Apply run the same handler. Which of the two buttons the player sees depends
			// on HasObjectForEdit in ShowStart.
			Target.BUY += ApplyHandler;
		}

		/// <summary>
		/// Removes every handler added in Mediate before the base teardown, so the view's events
		/// stop calling into this mediator.
		/// </summary>
		public override void UnMediate()
		{
			Target.BACKGROUND -= BackgroundHandler;
			Target.ROD -= RodHandler;
			Target.ICON -= IconHandler;
			Target.LEFT -= LeftHandler;
			Target.RIGHT -= RightHandler;
			Target.SAVE -= SaveHandler;
			Target.COLOR -= ColorHandler;
			Target.APPLY -= ApplyHandler;
			Target.BUY -= ApplyHandler;
			base.UnMediate();
		}

		/// <summary>
		/// Null unless the window was opened with ClanCreateGerbWindowData. ApplyHandler uses it to
		/// write back the chosen key.
		/// </summary>
		public ClanCreateGerbWindowData CreateData
		{
			get {
				return Data as ClanCreateGerbWindowData;
			}
		}

		public ClanEditGerbWindowData EditData
		{
			get {
				return Data as ClanEditGerbWindowData;
			}
		}

		public override void ShowStart()
		{
			base.ShowStart();

			var data = Data as ClanCreateGerbWindowData;
			// This is the fallback emblem key, used when neither kind of window data supplies one.
			var gerbLayer = "0_0_0_6_1";
			if (data != null && data.GerbKey != null) {
				gerbLayer = data.GerbKey;
			}

			// Edit data is read second, so when Data is edit data with a key, that key replaces
			// the fallback.
			var editData = Data as ClanEditGerbWindowData;
			if (editData != null && editData.GerbKey != null) {
				gerbLayer = editData.GerbKey;
			}

			_gerbMediator.SetGerb(gerbLayer);

			var entity = new ClanCreateGerbEntity();
			entity.BackgroundText = _localize.Get("clan_flag_1el");
			entity.RodText = _localize.Get("clan_flag_2el");
			entity.SymbolText = _localize.Get("clan_flag_3el");

			entity.SaveText = _localize.Get("save");
			// If there is no buy requirement or no item record for id 148, the method returns
			// here. That happens before SetContent and before any emblem image or color toggle is
			// set.
			var item = GetItem();
			if (item == null) {
				return;
			}
			var itemRecord = _itemMap.GetItemById(148);
			if (itemRecord == null) {
				return;
			}

			// Players already in a clan see the buy/apply panel instead of the create panel; the
			// view's SetContent makes that switch.
			entity.IsEdit = _playerInfo.HasClan;
			entity.ItemDescription = _localize.Get(itemRecord.description);
			entity.HaveTitle = _localize.Get("you_have") + ":";
			entity.HaveCount = "x" + _itemManager.UserStorage.GetItemValue(itemRecord.id);
			entity.BuyAndUse = _localize.Get(UIText.BuyAndUse);
			entity.Apply = _localize.Get(UIText.Apply);
			entity.Price = PriceFormat.Format(item.value);
			entity.ItemIcon = _spriteManager.GetSprite(itemRecord.icon);
			// True when storage holds at least one of the item, and the view then shows Apply.
			// With zero it shows Buy and use together with Price.
			entity.HasObjectForEdit = (_itemManager.UserStorage.GetItemValue(itemRecord.id) > 0);
			entity.FinalView = _localize.Get("clan_flag_final") + ":";

			Target.SetContent(entity);
			Target.BackgroundImage.SetSprite(_gerbMediator.Background);
			Target.BackgroundImage.color = _gerbMediator.BackgroundColor;
			Target.RodBackgroundmage.SetSprite(_gerbMediator.RodBackground);
			Target.RodIconImage.SetSprite(_gerbMediator.RodIcon);
			Target.SymbolImage.SetSprite(_gerbMediator.Icon);
			Target.SymbolImage.color = _gerbMediator.IconColor;
			Target.BackButtonEnabled = true;
			Target.TitleLabel = _localize.Get("clan_flag");
			// Background is the first part selected, so the swatches start on the background
			// color. Switching a swatch on raises its value-changed event, which can reach
			// ColorHandler and CheckGerbChanged.
			Target.SetColorActiveAndToggle(true, _gerbMediator.Colors, _gerbMediator.BackgroundColor);
			// Runs after the swatches are set, so the buttons start in the unchanged state
			// whatever the swatch events did.
			Target.SetClanGerbChanged(true);
		}

		/// <summary>
		/// Passes true when the edited key equals the player's current clan icon, meaning nothing
		/// has changed yet.
		/// </summary>
		public void CheckGerbChanged()
		{
			Target.SetClanGerbChanged(_playerInfo.ClanIcon == _gerbMediator.GetGerbKey());
		}

		protected override void Back()
		{
			base.Back();
		}

		/// <summary>
		/// Hands the key back through the CLAN_CREATE window's data instead of sending an action.
		/// The window closes even when that data is not found.
		/// </summary>
		private void SaveHandler()
		{
			var clanCreateData = (ClanCreateWindowData)_windowManager.GetWindowData(WindowId.CLAN_CREATE);
			if (clanCreateData != null) {
				clanCreateData.GerbKey = _gerbMediator.GetGerbKey();
			} else {
				Debug.Log("[ClanCreateGerbWindowMediator][SaveHandler] Not found need Window data");
			}
			Close();
		}

		/// <summary>
		/// Steps the selected part forward and repaints only that part's images. The rod has two
		/// images, and both are refreshed. Colors are left as they are.
		/// </summary>
		private void RightHandler()
		{
			switch (_selectPart) {
			case GerbPart.Background:
				_gerbMediator.NextBackground();
				Target.BackgroundImage.SetSprite(_gerbMediator.Background);
				break;
			case GerbPart.Rod:
				_gerbMediator.NextRod();
				Target.RodBackgroundmage.SetSprite(_gerbMediator.RodBackground);
				Target.RodIconImage.SetSprite(_gerbMediator.RodIcon);
				break;
			case GerbPart.Icon:
				_gerbMediator.NextIcon();
				Target.SymbolImage.SetSprite(_gerbMediator.Icon);
				break;
			}
			CheckGerbChanged();
		}

		/// <summary>
		/// Same as RightHandler, but steps the selected part backwards.
		/// </summary>
		private void LeftHandler()
		{
			switch (_selectPart) {
			case GerbPart.Background:
				_gerbMediator.PreviousBackground();
				Target.BackgroundImage.SetSprite(_gerbMediator.Background);
				break;
			case GerbPart.Rod:
				_gerbMediator.PreviousRod();
				Target.RodBackgroundmage.SetSprite(_gerbMediator.RodBackground);
				Target.RodIconImage.SetSprite(_gerbMediator.RodIcon);
				break;
			case GerbPart.Icon:
				_gerbMediator.PreviousIcon();
				Target.SymbolImage.SetSprite(_gerbMediator.Icon);
				break;
			}
			CheckGerbChanged();
		}

		/// <summary>
		/// Selecting the icon re-enables the swatches and checks the one painted with the current
		/// icon color.
		/// </summary>
		private void IconHandler()
		{
			_selectPart = GerbPart.Icon;
			Target.SetColorActiveAndToggle(true, _gerbMediator.Colors, _gerbMediator.IconColor);
		}

		/// <summary>
		/// The rod has no color, so the swatches are disabled, unchecked and grayed. ColorHandler
		/// also ignores the rod.
		/// </summary>
		private void RodHandler()
		{
			_selectPart = GerbPart.Rod;
			Target.SetColorActive(false, _gerbMediator.Colors);
		}

		private void BackgroundHandler()
		{
			_selectPart = GerbPart.Background;
			Target.SetColorActiveAndToggle(true, _gerbMediator.Colors, _gerbMediator.BackgroundColor);
		}

		/// <summary>
		/// The index is the swatch position reported by the view. It is applied only to the
		/// background or the icon, but the changed-state check runs in every case.
		/// </summary>
		private void ColorHandler(int index)
		{
			switch (_selectPart) {
			case GerbPart.Background:
				_gerbMediator.SetBackgroundColor(index);
				Target.BackgroundImage.color = _gerbMediator.BackgroundColor;
				break;
			case GerbPart.Icon:
				_gerbMediator.SetIconColor(index);
				Target.SymbolImage.color = _gerbMediator.IconColor;
				break;
			}
			CheckGerbChanged();
		}

		/// <summary>
		/// The key is stored in the window data before the unchanged check, so the data holds it
		/// even when no action is sent. An unchanged key only shows an error. Otherwise
		/// ActionChangeClanGerb is queued, and CompleteChangeGerb closes the window when the action
		/// manager calls it back.
		/// </summary>
		private void ApplyHandler()
		{
			var currentGerbKey = _gerbMediator.GetGerbKey();
			if (CreateData != null) {
				CreateData.GerbKey = currentGerbKey;
			}

			if (EditData != null) {
				EditData.GerbKey = currentGerbKey;
			}

			if (_playerInfo.ClanIcon == currentGerbKey) {
				_notificationManager.NotifyError(_localizationManager.Get("err_change_clan_emblem"));
				return;
			}
			_actionManager.AddAction(CompleteChangeGerb, null, new ActionChangeClanGerb(currentGerbKey));
		}

		private void CompleteChangeGerb()
		{
			Close();
		}

		/// <summary>
		/// Looks up the requirement record for buying item 148 with last argument 1 and returns its
		/// first entry. Returns null when no record exists.
		/// </summary>
		private RequirementItemRecord GetItem()
		{
			var requirementResult = _requirementRecordMap.Get(
				                        GameObjectType.Item, 
				                        GameActionType.Buy, 
				                        148, 
				                        1
			                        );
			if (requirementResult != null) {
				return requirementResult.GetFirst();
			}
			return null;
		}
	}
}
