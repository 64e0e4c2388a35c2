/*
 * Timed action state: remaining, total, finish and free-finish times as floats, flags for
 * completion, finish, pause, clan and instant, an int type and object id, a localization key, and
 * an argumentless UpdateTime.
 */
using System;

namespace Pirates.Managers
{
    public interface IActionTimeComponent
    {
        bool CanComplete { get; set; }
        float RemainingTime { get; set; }
        float TotalTime { get; set; }
        float FinishTime { get; set; }
        float FinishFreeTime { get; set; }
        bool IsFinish { get; set; }
        int Type { get; set; }
        bool Paused { get; set; }
        bool HasClan { get; set; }
        bool ClanRequestSend { get; set; }
        string LocalizationKey { get; }
        bool Instant { get; set; }
        int ObjectId { get; set; }

        void UpdateTime();
    }
}
