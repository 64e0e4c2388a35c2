/*
 * Disposable observer contract that builds statistics with or without a view object and adds or
 * removes its listeners.
 */
using System;
using Core;
using Pirates.Types;

namespace Pirates.UI.Mediators
{
	public interface IStatisticsBuilder : IDisposable, IObserver
	{
		void Build();
		void Build(object view);

		void AddListeners();
		void RemoveListeners();
	}
}
