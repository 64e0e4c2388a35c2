/*
 * Timer contract exposing a single argumentless TICK event.
 */
using System;

namespace Managers
{
    public interface ITimer
    {
        event Action TICK;
    }
}
