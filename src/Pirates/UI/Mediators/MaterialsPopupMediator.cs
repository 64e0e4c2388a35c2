/*
 * Fills MaterialsPopupView from MaterialsPopupWindowData and turns its three button clicks into
 * navigation. The chests button opens the buy-and-use window for random item chests, and the
 * quests button opens the quest window. When data is present, both pass a PathWindow built from
 * the data's WindowId and WindowData; without data they open OBJECTS_WINDOW or QUEST with no extra
 * arguments. Every button path ends by closing this popup.
 */
namespace Pirates.UI.Mediators
{
	using Pirates.Managers;
	using Pirates.UI.Views;
	using Pirates.UI.WindowsData;

	public class MaterialsPopupMediator : BaseWindowMediator<MaterialsPopupView>
	{
		[Injection.Inject]
		private LocalizationManager _localizationManager;

		public override void Mediate(object value)
		{
			// Handlers are attached before base.Mediate and only if Target is already set; a null
			// Target at this point leaves the popup with no click handlers.
			if (this.Target != null)
			{
				this.Target.ON_CHESTS_CLICK += this.OnChestsClick;
				this.Target.ON_QUESTS_CLICK += this.OnQuestsClick;
				this.Target.ON_CLOSE_CLICK += this.OnCloseClick;
			}
			base.Mediate(value);
		}

		public override void UnMediate()
		{
			base.UnMediate();
			if (this.Target != null)
			{
				this.Target.ON_CHESTS_CLICK -= this.OnChestsClick;
				this.Target.ON_QUESTS_CLICK -= this.OnQuestsClick;
				this.Target.ON_CLOSE_CLICK -= this.OnCloseClick;
			}
		}

		public override void ShowStart()
		{
			base.ShowStart();
			var data = this.Data as MaterialsPopupWindowData;
			// If Data is not MaterialsPopupWindowData, the view keeps its previous texts and
			// visibility.
			if (data != null)
			{
				this.Target.TitleLabel = data.TitleLabel;
				this.Target.ChestsButtonText = data.ChestsButtonText;
				this.Target.QuestsButtonText = data.QuestsButtonText;
				this.Target.CloseButtonText = data.CloseButtonText;
				this.Target.ChestsDescription = data.ChestsDescription;
				this.Target.QuestsDescription = data.QuestsDescription;
				// Each Show flag drives both its button and the matching description; for example,
				// ShowQuests false hides the quests button and its text.
				this.Target.ShowChestsButton = data.ShowChests;
				this.Target.ShowQuestsButton = data.ShowQuests;
				this.Target.ShowQuestsDescription = data.ShowQuests;
				this.Target.ShowChestsDescription = data.ShowChests;
			}
		}

		protected override void OnCloseButton()
		{
			base.OnCloseButton();
		}

		private void OnChestsClick()
		{
			var data = this.Data as MaterialsPopupWindowData;
			if (data != null)
			{
				// The purchase window's title comes from BuyTitleLabel; TitleLabel is used only
				// for this popup's own header.
				this._windowManager.Open(
					Managers.WindowId.BUY_AND_USE_OBJECT,
					new BuyAndUseObjectData
					{
						CategoryName = "items_chests",
						ItemType = global::Types.ItemTypes.RandomItemChest,
						ActionType = global::Types.ItemActionType.AddCrates,
						Title = data.BuyTitleLabel,
						State = ViewState.None
					},
					new PathWindow{ Id = data.WindowId, data = data.WindowData });
				this.Close();
			}
			else
			{
				this._windowManager.Open(Managers.WindowId.OBJECTS_WINDOW);
				this.Close();
			}
		}

		private void OnQuestsClick()
		{
			var data = this.Data as MaterialsPopupWindowData;
			if (data != null)
			{
				this._windowManager.Open(Managers.WindowId.QUEST, null, new PathWindow { Id = data.WindowId, data = data.WindowData });
				this.Close();
			}
			else
			{
				this._windowManager.Open(Managers.WindowId.QUEST);
				this.Close();
			}
		}

		private void OnCloseClick()
		{
			this.Close();
		}

		public override void HideStart()
		{
			base.HideStart();
		}
	}		
}
