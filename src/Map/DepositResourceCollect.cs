/*
 * Wraps a deposit march and exposes its collection progress. The collected and remaining amounts
 * are the march's target maximum scaled by its Progress, and the timing values are read straight
 * from the march. MarchId and Coords are copied at construction, so they stay readable after
 * Dispose drops the march reference, while every march-backed property needs the march until then.
 */
using System;
using Common.Data;

namespace Map
{
    public class DepositResourceCollect : IDisposable
    {
        private bool     _disposed;
        private readonly int      _marchId;
        private readonly Point _coords;
        private          MapMarch _march;

        public DepositResourceCollect(MapMarch march)
        {
            _marchId = march.MarchId;
            _coords = march.To;
            _march = march;
        }

        /// <summary>
        /// Осталось собрать
        /// </summary>
        public float Remaining
        {
            get
            {
                float collectedFinal = MaxCollectedResources;
                // Example: with a maximum of 1000 and a Progress of 0.25, Collected is 250 and
                // Remaining is 750.
                float collectedStep = collectedFinal*_march.Progress;
                return collectedFinal - collectedStep;
            }
        }

        /// <summary>
        /// Собрано ресурсов
        /// </summary>
        public float Collected
        {
            get
            {
                float collectedFinal = MaxCollectedResources;
                float collectedStep = collectedFinal * _march.Progress;

                return collectedStep;
            }
        }

        /// <summary>
        /// Максимум собрать
        /// </summary>
        public float MaxCollectedResources
        {
            get { return _march.TargetMaxCollectedResourcesCount; }
        }

        public float Percent
        {
            // A TotalTime of zero gives NaN or infinity, as float division does, rather than an
            // exception.
            get { return PassedTime/TotalTime; }
        }

        public float TotalTime
        {
            get { return _march.TotalTime; }
        }

        public float RemainingTime
        {
            get { return _march.RemainingTime; }
        }

        public float PassedTime
        {
            get { return _march.PassedTime; }
        }

        public Point Coords
        {
            get { return _coords; }
        }

        public int MarchId { get { return _marchId; } }

        public int UnitsCount
        {
            get { return _march.UnitsCount; }
        }

        public ItemLevelCount[] Units
        {
            get { return _march.Units; }
        }

        public virtual void Dispose()
        {
            _march = null;
            // Disposed lets holders detect that the march-backed properties can no longer be read.
            _disposed = true;
        }

        public bool Disposed { get { return _disposed; } }
    }
}
