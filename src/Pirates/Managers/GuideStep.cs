/*
 * Base for tutorial steps; it keeps the guide record from which the subclasses build their queued
 * actions.
 */
using Pirates.Records;

namespace Pirates.Managers
{
    public abstract class GuideStep : GuideAction
    {
        protected readonly GuideRecord _record;

        public GuideStep(GuideRecord record)
        {
            _record = record;
        }
    }
}
