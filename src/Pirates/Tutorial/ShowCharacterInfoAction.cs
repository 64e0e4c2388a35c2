/*
 * Shows a tutorial character with text through the character info mediator. The direction, index
 * and wait-for-click flag come from TutorialConfig for the current step. When the text finishes,
 * the action either completes or switches to waiting for a blocker click that completes it at
 * once. A blocker click before the text finishes forces the full text, then completes. Dispose
 * removes every handler this action adds.
 */
using UnityEngine;

namespace Pirates.Tutorial {
    public class ShowCharacterInfoAction : TutorialAction {
        public readonly string Description;
        public readonly string BtnLabel;

	    protected bool _isWaitForClick;

        private Pirates.UI.Tutorial.TutorialCharacterInfoMediator _mediator;
        
        public ShowCharacterInfoAction( string description, string btnLabel = null ) {
            Description = description;
            BtnLabel = btnLabel;
        }

        public override void Dispose() {
            base.Dispose();

            if (_mediator != null) {
                _mediator.TEXT_SHOWED -= MediatorOnTextShowed;
            }
            
            TutorialManager.ON_BLOCKER_CLICK -= OnBlockerClick;
            TutorialManager.ON_BLOCKER_CLICK -= OnBlockerImmediateCloseClick;
        }

        /// <summary>
        /// Schedules the same handling as a blocker click after the delay, 5 seconds by default. It
        /// returns this so the call can be chained at construction.
        /// </summary>
        public ShowCharacterInfoAction WaitAndContinue(float delay = 5.0f) {
            DelayCall(OnBlockerClick, delay);
            return this;
        }

	   public override bool Do() {
            _mediator = TutorialManager.GetTutorialMediator<Pirates.UI.Tutorial.TutorialCharacterInfoMediator>();
            _mediator.TEXT_SHOWED += MediatorOnTextShowed;

            // StepIndex is passed as a 1-based step, since TutorialConfig subtracts 1 before
            // indexing its tables.
            int step = TutorialManager.StepIndex;
            int direction = TutorialManager.TutorialConfig.CharacterDirectionByStep(step);
            int index = TutorialManager.TutorialConfig.CharacterIndexByStep(step);
            _isWaitForClick = TutorialManager.TutorialConfig.IsWaitForClickOnCharacterMap(step);
            _mediator.ShowText(Description, BtnLabel, direction, index);

           
             // The character view's sibling index is set relative to the blocker's: one after it
             // without a button label and one before it with one. For example, blocker index 4
             // gives 5 or 3. Later siblings are drawn on top in Unity UI.
             var siblingIndex = TutorialManager.GetTutorialMediator<Pirates.UI.Tutorial.TutorialBlockMediator>().Target.transform.GetSiblingIndex();
             if (string.IsNullOrEmpty(BtnLabel)) {
                 siblingIndex++;
             } else {
                 siblingIndex--;
             }

            _mediator.Target.transform.SetSiblingIndex(siblingIndex);


            // Subscribed after the text has started, so a click during the text reveal goes to
            // OnBlockerClick.
            TutorialManager.ON_BLOCKER_CLICK += OnBlockerClick;
            base.Do();

            // The result of base.Do is ignored. The action always waits for one of its handlers to
            // call Complete.
            return false;
	    }

	    private void MediatorOnTextShowed() {
		 if (_isWaitForClick) {
	            WaitForClick();
		 } else {
			Complete(true);
		 }
	    }

	    private void WaitForClick() {
	        // Once the text is shown, this removes the text handler and swaps the click handler. A
	        // later click then completes without forcing text.
	        _mediator.TEXT_SHOWED -= MediatorOnTextShowed;

	        TutorialManager.ON_BLOCKER_CLICK -= OnBlockerClick;
	        TutorialManager.ON_BLOCKER_CLICK += OnBlockerImmediateCloseClick;
	    }

	    private void OnBlockerClick() {
	        // Finishes the text at once before completing, so skipping still leaves the full
	        // description visible.
	        _mediator.ForceShowText(Description);
	        Complete(true);
	    }

	    private void OnBlockerImmediateCloseClick() {
            Complete(true);
	    }
    }
}
