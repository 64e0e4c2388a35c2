/*
 * Keeps timed action components in an int-keyed dictionary with lookups by object id; Parse and
 * Add take ActionSummary input, and the ADD, CANCEL, COMPLETE and PAUSE events each carry an
 * object id.
 */
using Net.Summary;
using System;
using System.Collections.Generic;

namespace Pirates.Managers
{
    public interface IActionTimeLogic
    {
        Dictionary<int, IActionTimeComponent> Collection { get; }

        void Parse(ActionSummary[] actions);
        IActionTimeComponent GetById(int objectId);
        bool Contains(int objectId);

        void Add(ActionSummary actionInfo);
        event Action<int> ADD;

        void Cancel(int objectId);
        event Action<int> CANCEL;

        event Action<int> COMPLETE;

        event Action<int> PAUSE;
        void Pause(int objectId);

        void Continue(int objectId);
    }
}
