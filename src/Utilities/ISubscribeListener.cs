/*
 * Exposes a parameterless CHANGE event for subscribers to attach to.
 */
using System;

namespace Utilities
{
	public interface ISubscribeListener
	{
		event Action CHANGE;
	}
}
