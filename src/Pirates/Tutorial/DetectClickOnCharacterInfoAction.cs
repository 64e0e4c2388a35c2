/*
 * Waits for the player to click the character-info button and also counts a click on the tutorial
 * blocker as that click. Once the click is detected, it hides the character-info mediator.
 */
using Pirates.Managers;
using Pirates.UI.Tutorial;
using UnityEngine;

namespace Pirates.Tutorial
{
	public sealed class DetectClickOnCharacterInfoAction : TutorialDetectClickOnTargetAction
	{
		public DetectClickOnCharacterInfoAction(UILinkKey key, ArrowDirection rotation) : base(key, rotation)
		{
		}

		public override void Dispose()
		{
			base.Dispose();
			
			TutorialManager.ON_BLOCKER_CLICK -= OnBtnActionClicked;
		}

		public override bool Do()
		{
			// A blocker click runs the same handler as the button, so either input can satisfy the
			// click half of the completion check.
			TutorialManager.ON_BLOCKER_CLICK += OnBtnActionClicked;
			
			return base.Do();
		}
		
		protected override void DetectedSuccess()
		{
			base.DetectedSuccess();
			
			TutorialManager.GetTutorialMediator<TutorialCharacterInfoMediator>().Hide();
		}
		
		protected override float Value
		{
			get { return base.Value; }
			// Assignments to Value are discarded in this class.
			set { }
		}
	}
}
