/*
 * Renders the assault window from its model and forwards clicks as an action type plus an
 * argument. On each model change, the window releases every pooled slot view and takes one per
 * slot model from the participant, locked or free pool, keeping list order. It re-raises the slot
 * views' action events. Its two window buttons raise the model's Button1Action or Button2Action
 * with a null argument.
 */
using Utilities;
namespace Pirates.UI.Views
{
	using Core;
	using System;
	using System.Collections.Generic;
	using UI.Entity;
	using UI.Models;
	using UI.Items;
	using UnityEngine;
	using UnityEngine.UI;
	using Utilities;

	/// <summary>
	/// Base of the slot views; subclasses raise BTN_ACTION_CLICK through the protected listener and
	/// report newly created children through LocaleazableCreated.
	/// </summary>
	public abstract class AssaultSlotView : BehaviourWithModel<AssaultSlotModel>, ILocalizeableContainer
	{
		private Action<Component> _localeazableCreated;
		
		protected readonly OneListener<AssaultsWindowActionType, object> _btnActionClickListener = new OneListener<AssaultsWindowActionType, object>();
		
		public event Action<AssaultsWindowActionType, object> BTN_ACTION_CLICK
		{
			add
			{
				_btnActionClickListener.Add(value);
			}
			remove
			{
				_btnActionClickListener.Remove(value);
			}
		}
		
		public Action<Component> LocaleazableCreated
		{
			get
			{
				return _localeazableCreated;
			}

			set
			{
				_localeazableCreated = value;
			}
		}

		protected override void OnModelChanged(AssaultSlotModel model)
		{

		}

		/// <summary>
		/// Hands a newly created child component to the LocaleazableCreated callback.
		/// </summary>
		protected void AddLocalizedField(Component item)
		{
			_localeazableCreated.SafeInvoke(item);
		}
	}

	public sealed class AssaultsWindowView : LocalizedWindowViewWithModel<AssaultsWindowModel>
	{
		[SerializeField]
		internal AssaultClanItemView AssaultsClan;

		[SerializeField]
		ComponentPoolFactory _assaultsSlotPoolPoolFactory;

		[SerializeField]
		ComponentPoolFactory _freeSlotPoolPoolFactory;

		[SerializeField]
		ComponentPoolFactory _lockSlotPoolPoolFactory;

		[SerializeField]
		Text _txtStormHint;

		[SerializeField]
		internal global::UnityEngine.UI.ButtonLabel BtnStormAction;
		[SerializeField]
		internal global::UnityEngine.UI.ButtonLabel BtnStormCancel;

		private readonly OneListener<AssaultsWindowActionType, object> _btnActionClickListener = new OneListener<AssaultsWindowActionType, object>();
		private OneListener<int> _onBtnInfoClickListener = new OneListener<int>();

		public event Action<AssaultsWindowActionType, object> BTN_ACTION_CLICK
		{
			add
			{
				_btnActionClickListener.Add(value);
			}
			remove
			{
				_btnActionClickListener.Remove(value);
			}
		}
		public event Action<int> BTN_INFO_CLICK
		{
			add
			{
				_onBtnInfoClickListener.Add(value);
			}
			remove
			{
				_onBtnInfoClickListener.Remove(value);
			}
		}


		protected override void OnEnable()
		{
			base.OnEnable();
			BtnStormAction.onClick.AddListener(OnBtnStormDoClick);
			BtnStormCancel.onClick.AddListener(OnBtnStormCancelClick);
			AssaultsClan.BTN_INFO_CLICK += _onBtnInfoClickListener.Invoke;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			// Clears the listeners added in OnEnable, so re-enabling does not stack handlers.
			BtnStormAction.onClick.RemoveAllListeners();
			BtnStormCancel.onClick.RemoveAllListeners();
			AssaultsClan.BTN_INFO_CLICK -= _onBtnInfoClickListener.Invoke;
		}

		public override IEnumerable<ALocalizedField> LocalizedFields
		{
			get
			{
				return GetComponentsInChildren<ALocalizedField>(true);
			}
		}

		/// <summary>
		/// Each window button is shown only when its action is not None.
		/// </summary>
		protected override void OnModelChanged(AssaultsWindowModel model)
		{
			_txtStormHint.text = model.HintName;
			BtnStormAction.gameObject.SetActive(model.Button1Action != AssaultsWindowActionType.None);
			BtnStormCancel.gameObject.SetActive(model.Button2Action != AssaultsWindowActionType.None);

			_assaultsSlotPoolPoolFactory.ReleaseAllInstances();
			_freeSlotPoolPoolFactory.ReleaseAllInstances();
			_lockSlotPoolPoolFactory.ReleaseAllInstances();
			var index = 0;
			foreach (var v in model.Slots)
			{
				AssaultSlotView slot;
				// The participant check must come first: participant models are also unlocked and
				// would otherwise land in the free pool.
				if (v is ParticipantAssaultSlotModel)
				{
					slot = _assaultsSlotPoolPoolFactory.Get<ParticipantAssaultSlotView> ();
				}
				else if (v.IsLocked)
				{
					slot = _lockSlotPoolPoolFactory.Get<AssaultSlotView>();
				}
				else
				{
					slot = _freeSlotPoolPoolFactory.Get<AssaultSlotView>();
				}

				// The sibling index follows list order, so reused pool instances appear in model
				// order.
				slot.transform.SetSiblingIndex(index++);
				AddLocalizedField (slot);
				slot.BTN_ACTION_CLICK += OnBtnActionClick;
				slot.Model = v;
			}
		}

		void OnBtnActionClick(AssaultsWindowActionType type, object arg)
		{
			_btnActionClickListener.SafeInvoke(type, arg);
		}

		void OnBtnStormCancelClick()
		{
			// A null argument makes the mediator act on the assault itself rather than on a
			// participant.
			_btnActionClickListener.SafeInvoke(Model.Button2Action, null);
		}

		void OnBtnStormDoClick()
		{
			_btnActionClickListener.SafeInvoke(Model.Button1Action, null);
		}
	}
}
