/*
 * Validator whose Valid only calls the base Valid, which is empty, so a successful validation
 * queues no further work.
 */
using UnityEngine;
using Pirates.Managers.Actions;

namespace Pirates.Managers.ValidationActions
{
    public class ActionValidateAvailableBuilder : ActionValidate
    {
        public ActionValidateAvailableBuilder()
        {
        }

        protected override void Valid()
        {
            base.Valid();
		}
    }
}
