/*
 * Contract for a queue of elements kept as TrainElementSummary entries, each added with a queue
 * position and quantity, removed by quantity or whole, and looked up by id, index or position; it
 * also exposes size, time and price totals, a tick hook and a separate finish-time update
 * interface.
 */
using Common.Data;
using System.Collections.Generic;

namespace Locations.Components
{
    public interface ITrain
    {
        int ObjectId { get; }
        int TotalSize { get; }
        int TotalTime { get; set; }
        int RemainingTime { get; set; }
        int TotalPrice { get; }

        List<TrainElementSummary> Collection { get; set; }

        void Add(int elementId, int queuePosition, int quantity = 1);
        void AddElements(TrainElementsSummary element);

        void Remove(int elementId, int quantity, bool isCancel = false);
        void Remove(int elementId);
        void RemoveAll();

        int GetElementCount(int id);
        int GetQueuePosition(int elementId);
        int GetIndex(int elementId);

        TrainElementSummary GetElement(int elementId);
        void UpdateQueuePosition();

        void OnTick();
    }


    public interface IUpdateFinishTime
    {
        void UpdateFinishTime();
    }
}
