using System;

namespace Locations.Components
{
    /// <summary>
    /// A location object's health, as its tool tip and the fight mediators read and set it.
    /// </summary>
    public interface IHealth
    {
        event Action<IHealth> CHANGE;
        float Current { get; }
        float Total { get; }
        int Count { get; }
        int TotalCount { get; }
        void Set(Health health);
    }
}
