/*
 * Same as TaskNextTick with an explicit tick count, where counts below 1 become 1.
 */
namespace Tasks
{
    public class TaskSkipTick : TaskNextTick
    {
        #region Public

        public TaskSkipTick (int ticks): base (ticks)
        {
        }

        #endregion
    }
}
