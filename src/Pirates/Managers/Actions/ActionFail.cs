/*
 * Ends at once as failed by calling Complete(false) before returning the base result.
 */
namespace Pirates.Managers.Actions
{
    public class ActionFail : ActionBase
    {
        public ActionFail()
        {
        }

        public override bool Do()
        {
            Complete(false);
            return base.Do();
        }
    }
}
