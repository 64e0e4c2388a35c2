/*
 * Base step that darkens the screen, finds a UI element by link key, points the tutorial arrow at
 * it and waits for its button to be clicked. The element may already be registered or arrive later
 * through LINK_ADDED. If its RectTransform still has zero width, the action polls each tick until
 * layout gives it a size. Completion needs both the darkness animation to finish and the click, in
 * either order, and then DetectedSuccess runs before Complete(true).
 */
using Pirates.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pirates.Tutorial
{
	public class TutorialDetectClickOnTargetAction : DarknessScreenAction
	{
		[Injection.Inject]
		private UILinkStorageManager _uiLinkStorageManager;
		[Injection.Inject]
		protected global::Managers.TimerManager Timer;


		protected Button _btnAction;
		
		/// <summary>
		/// Set when the base darkness animation has finished, either from base.Do's result or from
		/// OnAnimationCompleted.
		/// </summary>
		private bool _isAnimationCompleted;
		
		private bool _isActionClicked;
		
		protected readonly UILinkKey _key;
		/// <summary>
		/// Arrow direction kept as int because TutorialManager.ArrowRotation is assigned from it.
		/// </summary>
		protected readonly int _rotation;

		public TutorialDetectClickOnTargetAction(UILinkKey key, ArrowDirection rotation)
		{
			_key = key;
			_rotation = (int)rotation;
		}

		public override void Dispose()
		{
			base.Dispose();

			Timer.TICK -= TimerOnTick;
			_uiLinkStorageManager.LINK_ADDED -= ProcessLinkAdded;
			if (null != _btnAction)
			{
				_btnAction.onClick.RemoveListener(OnBtnActionClicked);
			}
		}

		public override bool Do()
		{
			_isAnimationCompleted = base.Do();
			// Clears any earlier click, so a rerun needs a fresh click.
			_isActionClicked = false;
			
			Component component = _uiLinkStorageManager.GetComponent(_key);
			if (null == component)
			{
				_uiLinkStorageManager.LINK_ADDED += ProcessLinkAdded;
				return false;
			}
			ProcessLinkAdded(_key, component);
			// Returns false in both branches; completion comes later through CheckOnClose.
			return false;
		}

		private void ProcessLinkAdded(UILinkKey key, Component component)
		{
			if (key != _key)
			{
				return;
			}

			RectTransform tr = component.GetComponent<RectTransform>();
			// An element with no RectTransform is used at once, and so is one that already has
			// width. A zero-width rect is treated as not laid out yet.
			if (null == tr || tr.rect.width > 0f)
			{
				OnLinkAdded(component);
				return;
			}

			Timer.TICK += TimerOnTick;
		}

		private void TimerOnTick()
		{
			Component component = _uiLinkStorageManager.GetComponent(_key);
			// Keeps polling while the element is missing or still zero-width.
			if (null == component || component.GetComponent<RectTransform>().rect.width == 0f)
			{
				return;
			}
			Timer.TICK -= TimerOnTick;
			OnLinkAdded(component);
		}

		protected virtual void OnLinkAdded(Component component)
		{
			if (null == component)
			{
				return;
			}
			
			// Looks for the button on the component itself, then on its GameObject, then on its
			// children. One must be found, because the listener is added to it unconditionally.
			_btnAction = component as Button;
			_btnAction =  null == _btnAction ? component.GetComponent<Button>(): _btnAction; 
			_btnAction =  null == _btnAction ? component.GetComponentInChildren<Button>(): _btnAction; 
			
			TutorialManager.ArrowRotation = _rotation;
			TutorialManager.PointTarget = component;
			TutorialManager.DetectTarget = component;

			_btnAction.onClick.AddListener(OnBtnActionClicked);
		}

		protected virtual void OnBtnActionClicked()
		{
			TutorialManager.DetectTarget = null;
			
			_isActionClicked = true;
			CheckOnClose();
		}

		protected override void OnAnimationCompleted()
		{
			_isAnimationCompleted = true;
			CheckOnClose();
		}

		private void CheckOnClose()
		{
			// Both conditions are required, so a click during the animation finishes the step only
			// when the animation ends, and vice versa.
			if (_isAnimationCompleted && _isActionClicked)
			{
				DetectedSuccess();
				Complete(true);
			}
		}

		/// <summary>
		/// Clears the pointer and detection targets; subclasses extend this with their own cleanup.
		/// </summary>
		protected virtual void DetectedSuccess()
		{
			TutorialManager.PointTarget = null;
			TutorialManager.DetectTarget = null;
		}

		public override string ToString()
		{
			return GetType() + " " + _key;
		}
	}
}
