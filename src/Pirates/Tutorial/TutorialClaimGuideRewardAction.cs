/*
 * Points the player at the pick-up button of one guide quest inside a training quest group view.
 * When the group link appears, it polls every tick for the quest item with the given id. Once
 * found, it points at that item's button through the base class. If the group disappears, the
 * action fails. If the item never shows up within five seconds, the action completes without
 * pointing.
 */
using Pirates.Managers;
using Pirates.UI.Views;
using UnityEngine;

namespace Pirates.Tutorial
{
	public sealed class TutorialClaimGuideRewardAction : TutorialDetectClickWithoutScroll
	{
		private const float kWaitDurationTime = 5f;
		
		private readonly int _guideId;

		private Component _component;
		private float _endTime;

		public TutorialClaimGuideRewardAction(int guideId, UILinkKey key, ArrowDirection rotation) : base(key, rotation)
		{
			_guideId = guideId;
		}

		public override void Dispose()
		{
			base.Dispose();
			
			Timer.TICK -= TimerOnTick;
		}

		protected override void OnLinkAdded(Component component)
		{
			// For example, a link added at t=10 gives up waiting at any tick after t=15.
			_endTime = Time.time + kWaitDurationTime;
			
			_component = component;

			Timer.TICK += TimerOnTick;
		}

		private void TimerOnTick()
		{
			if (null == _component)
			{
				// The group view is gone, so the action is completed with false.
				Complete(false);
				return;
			}

			TrainingQuestItemView questItemView = ((TrainingQuestGroupItemView)_component).GetItemById(_guideId);
			if (null == questItemView && Time.time > _endTime)
			{
				Complete(true);
				return;
			}

			if (null == questItemView)
			{
				return;
			}
			
			Timer.TICK -= TimerOnTick;
			
			// Hands the button to the base class, which disables scrolling and points at it.
			base.OnLinkAdded(questItemView.PickUpQuestButton);
		}
	}
}
