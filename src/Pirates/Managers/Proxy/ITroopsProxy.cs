/*
 * Contract for an observable holder that exposes a read-only Data value of type T and can be
 * reset.
 */
using System;
using Core;

namespace Pirates.Managers.Proxy
{
	public interface ITroopsProxy<T> : IObservable
	{	
		T Data { get; }
		void Reset();
	}
}
