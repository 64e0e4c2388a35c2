/*
 * Shows one participant slot. Applying a model fills the troop grid, avatar, player name and troop
 * count, which the mediator sets only when slots are rebuilt. Change notices refresh the timer,
 * progress, waiting title, hint and buttons, which the mediator recomputes every tick. Both
 * buttons send the slot model as the argument, so the mediator knows which march to act on.
 */
using Utilities;
namespace Pirates.UI.Views
{
	using Core;
	using System;
	using UI.Models;
	using UI.Items;
	using UnityEngine;
	using UnityEngine.UI;
	using Utilities;

	public sealed class ParticipantAssaultSlotView : AssaultSlotView
	{
		[SerializeField]
		ComponentPoolFactory _troopsDetailGridPoolFactory;
		[SerializeField]
		ImageOverride _imgAvatar;
		[SerializeField]
		Slider _sldProgress;
		[SerializeField]
		Text _txtPlayerName;
		[SerializeField]
		Text _txtCountTroops;
		[SerializeField]
		Text _txtTitleTroopsWaiting;
		[SerializeField]
		Text _txtTimer;
		[SerializeField]
		Text _txtHint;
		[SerializeField]
		ButtonLabel _btnAction;
		[SerializeField]
		ButtonLabel _btnCancel;

		protected override void OnEnable()
		{
			base.OnEnable();
			_btnAction.onClick.AddListener(OnActionClicked);
			_btnCancel.onClick.AddListener(OnCancelClicked);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			_btnAction.onClick.RemoveAllListeners();
			_btnCancel.onClick.RemoveAllListeners();
		}

		/// <summary>
		/// A null model stops here, before the typed overload.
		/// </summary>
		protected override void OnApplyModel(AssaultSlotModel model)
		{
			base.OnApplyModel(model);
			if (model == null)
			{
				
				return;
			}
			// Forwards to the private overload typed for participant slots.
			OnApplyModel(model as ParticipantAssaultSlotModel);
		}

		protected override void OnModelChanged(AssaultSlotModel model)
		{
			OnModelChanged(model as ParticipantAssaultSlotModel);
		}

		void OnApplyModel(ParticipantAssaultSlotModel model)
		{
			_troopsDetailGridPoolFactory.ReleaseAllInstances();

			foreach (var v in model.Troops)
			{
				var item = _troopsDetailGridPoolFactory.Get<TroopItem>();
				AddLocalizedField(item);
				item.Model = v;
			}
			AsyncImageUtils.SetSprite(_imgAvatar, model.Avatar);
			_txtPlayerName.text = model.Info.Sender.Name;
			_txtCountTroops.text = model.CountTroopsName;
		}

		void OnModelChanged(ParticipantAssaultSlotModel model)
		{
			_txtTimer.text = model.LabelRemainingTime;
			_sldProgress.value = model.Progress;
			// The slider and the waiting title are exclusive: the slider shows only while the
			// title is empty.
			_sldProgress.gameObject.SetActive(string.IsNullOrEmpty(model.TitleTroopsWaiting));
			_txtTitleTroopsWaiting.text = model.TitleTroopsWaiting;
			_txtTitleTroopsWaiting.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(model.TitleTroopsWaiting));
			_txtHint.text = model.HintName;
			_btnAction.transform.parent.gameObject.SetActive(model.Button1Action != AssaultsWindowActionType.None);
			_btnCancel.gameObject.SetActive(model.Button2Action != AssaultsWindowActionType.None);
			_btnAction.text = model.Button1Name;
			_btnCancel.text = model.Button2Name;
		}

		void OnActionClicked()
		{
			// Passes the whole slot model; the mediator reads its Info.Id to act on that
			// participant's march.
			_btnActionClickListener.SafeInvoke((Model as ParticipantAssaultSlotModel).Button1Action, Model);
		}

		void OnCancelClicked()
		{
			_btnActionClickListener.SafeInvoke((Model as ParticipantAssaultSlotModel).Button2Action, Model);
		}
	}
}
