/*
 * Application lifecycle events: pause, resume, start, quit, and focus carrying a flag.
 */
using System;

namespace MVC.Applications
{
    public interface IApplication
    {
        event Action PAUSE;
        event Action RESUME;
        event Action START;
        event Action QUIT;
        event Action<bool> FOCUS;
    }
}
