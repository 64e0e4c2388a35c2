/*
 * Runs a list of validation results as two child action groups that are handed to the action
 * manager in one call, invalid group first. The invalid group gets an action built with isValid
 * false for each failed result. The valid group gets an action built with isValid true for every
 * result. Do returns false, and the validator completes only when the valid group's COMPLETE
 * fires; it calls Valid first if that result is true. Subclasses override Valid to queue the real
 * work and InvalidProcessed to react to failures.
 */
using System.Collections.Generic;
using UnityEngine;
using Pirates.Records;

namespace Pirates.Managers.Actions
{
    public class ActionValidate : ActionBase
    {
        /// <summary>
        /// Filled only from failed results; its COMPLETE is watched only when at least one result
        /// failed.
        /// </summary>
        private ActionBase _actionsInvalid = new ActionBase();

        /// <summary>
        /// Filled from every result; its COMPLETE decides the validator's own result.
        /// </summary>
        private ActionBase _actionsValid = new ActionBase();

        /// <summary>
        /// Must be set before Do runs, because Do enumerates it twice.
        /// </summary>
        public List<ValidationResult> ValidationResult { get; set; }

        /// <summary>
        /// Payload for subclasses, which cast it to their own data type in Valid, InvalidProcessed
        /// and CancelCompleteHandler.
        /// </summary>
        public ActionData Data { get; set; }

        public ActionValidate()
        {
        }

        public override bool Do()
        {
            bool hasInvalid = false;

            foreach (ValidationResult validationResult in ValidationResult)
            {
                if (!validationResult.IsValid)
                {
                    hasInvalid = true;
                    AddInvalidAction(validationResult.ActorRecord.action, validationResult.RequirementItemRecord, validationResult.IsValid);
                }
            }
            // With no failed results the handler is never attached, so InvalidProcessed is not
            // called for an all-valid list.
            if (hasInvalid)
            {
                _actionsInvalid.COMPLETE += InvalidCompleteHandler;
            }

            // Failed results are added here too, so the valid group holds one action per result,
            // not only per passing result.
            foreach (ValidationResult validationResult in ValidationResult)
            {
                AddValidAction(validationResult.ActorRecord.action, validationResult.RequirementItemRecord, true);
            }

            _actionsValid.COMPLETE += CompleteAllHandler;

            _actionManager.AddAction(new ActionBase[]{
                    _actionsInvalid, _actionsValid
                });
            // Returning false leaves completion to CompleteAllHandler, which calls Complete once
            // the valid group finishes.
            return false;
        }

        private void InvalidCompleteHandler(bool result)
        {
            // The default InvalidProcessed returns true, which lets the valid group run on.
            // Subclasses that return false make the valid group complete with false, so Valid is
            // skipped.
            if (result && !InvalidProcessed())
            {
                _actionsValid.Complete(false);
            }
        }

        private void CompleteAllHandler(bool result)
        {
            COMPLETE -= CompleteAllHandler;

            if (result)
            {
                Valid();
            }

            Complete(result);
        }

        private void AddInvalidAction(Types.GameActionType actionType, RequirementItemRecord requirement, bool isValid)
        {
            var action = _actionManager.CreateAction(actionType, requirement, isValid);
            _actionsInvalid.AddActions(new ActionBase[] { action });
        }

        private void AddValidAction(Types.GameActionType actionType, RequirementItemRecord requirement, bool isValid)
        {
            var action = _actionManager.CreateAction(actionType, requirement, isValid);
            _actionsValid.AddActions(new ActionBase[] { action });
        }

        protected virtual bool InvalidProcessed()
        {
            return true;
        }

        protected virtual void Valid()
        {
        }
    }
}
