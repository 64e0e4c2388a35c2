/*
 * Disposable guide source exposing the current guide and its title, completed guides and count,
 * categories and an empty flag; it checks completion or claim by guide id and raises update,
 * change, completed and claimed events.
 */
using Pirates.Records;
using System;

namespace Pirates.Managers
{
    public interface IGuideProxy : IDisposable
    {
        event Action UPDATE;
        event Action<int> COMPLETED;
        event Action<int> CLAIMED;
        event Action CHANGE;

        string CurrentTitle { get; }
        GuideRecord Current { get; }
        GuideRecord[] Completed { get; }
        GuidCategory[] Collection { get; }
        int CompletedCount { get; }

        string GetTitle(GuideRecord record);
        bool IsCompleted(int guideId);
        bool IsClaimed(int guideId);

        bool IsEmpty { get; }
    }
}
