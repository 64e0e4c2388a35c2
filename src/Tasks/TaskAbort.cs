/*
 * TaskInstruction is an enumerator that ends on its first MoveNext and whose Current is null
 * unless a subclass overrides it. TaskAbort is a single shared instruction, reachable only through
 * Instance because its constructor is private.
 */
using System.Collections;

namespace Tasks
{
    public class TaskInstruction : IEnumerator
    {
        #region Public

        public TaskInstruction ()
        {
        }

        #endregion

        #region IEnumerator implementation

        public virtual bool MoveNext ()
        {
            return false;
        }

        public virtual void Reset ()
        {
        }

        public virtual object Current
        {
            get;
            private set;
        }

        #endregion    
    }

    public sealed class TaskAbort : TaskInstruction
    {
        TaskAbort ()
        {
        }

        public static readonly TaskAbort Instance = new TaskAbort ();
    }
}
