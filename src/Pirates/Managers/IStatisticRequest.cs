/*
 * Observable statistic request carrying typed data that can be reset.
 */
using Net.Statistics;

namespace Pirates.Managers
{
    public interface IStatisticRequest<T> : IStatisticRequest, Core.IObservable
    {
        T Data { get; }
        void ResetData();
    }
}
