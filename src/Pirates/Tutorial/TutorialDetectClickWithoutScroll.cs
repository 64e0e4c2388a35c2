/*
 * Variant of the click-detection step for elements inside a scroll list. It sets up the pointer as
 * the base class does, except that it can point with PointRectTarget instead of PointTarget. It
 * also disables the parent ScrollRect so the target stays in place until Dispose re-enables it.
 */
using Pirates.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.Tutorial
{
	public class TutorialDetectClickWithoutScroll : TutorialDetectClickOnTargetAction
	{
		private ScrollRect _scroll;
		
		/// <summary>
		/// When true the arrow uses PointRectTarget, otherwise PointTarget; the other target is
		/// always cleared so only one is set.
		/// </summary>
		private readonly bool _isRectTarget;

		public TutorialDetectClickWithoutScroll(UILinkKey key, ArrowDirection rotation, bool isRectTarget = false) : base(key, rotation)
		{
			_isRectTarget = isRectTarget;
		}

		public override void Dispose()
		{
			base.Dispose();
			
			if (null != _scroll)
			{
				_scroll.enabled = true;
			}
		}

		/// <summary>
		/// Does not call the base version; it repeats the button lookup and adds the rect-target
		/// choice and scroll locking.
		/// </summary>
		protected override void OnLinkAdded(Component component)
		{
			if (null == component)
			{
				return;
			}
			
			_btnAction = (component as Button);
			_btnAction =  null == _btnAction ? component.GetComponent<Button>(): _btnAction;
			_btnAction =  null == _btnAction ? component.GetComponentInChildren<Button>(): _btnAction; 

			TutorialManager.ArrowRotation = _rotation;

			if (_isRectTarget)
			{
				TutorialManager.PointTarget = null;
				TutorialManager.PointRectTarget = component;	
			}
			else
			{
				TutorialManager.PointRectTarget = null;
				TutorialManager.PointTarget = component;
			}
			
			TutorialManager.DetectTarget = component;

			_btnAction.onClick.AddListener(OnBtnActionClicked);
			// The component must have a ScrollRect parent, because the result is used without a
			// check.
			_scroll = component.GetComponentInParent<ScrollRect>();
			_scroll.enabled = false;
		}
	}
}
