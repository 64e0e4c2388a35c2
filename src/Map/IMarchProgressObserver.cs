/*
 * Declares a map grid change event, a sort id and level pair for unit ordering, and an observable
 * request carrying typed data.
 */
using System;
using UnityEngine;

namespace Map
{
	public interface IMapGridSubscribe
    {
        event Action CHANGE;
    }

	public interface IUnitComparer
	{
		int SortId { get; }
		int SortLevel { get; }
    }

	public interface IMapNavigatorRequest<T> : Core.IObservable
	{
		T Data { get; }
	}

}
