/*
 * Read-only data for a buy popup: three string keys, an integer count and cost, and a
 * ResourceType.
 */
using System;
using Pirates.Types;

namespace Pirates.UI.Entity
{
	public interface IBuyPopupEntity
	{
		string TitleKey { get; }
		string DescriptionKey { get; }
		string IconGraphicKey { get; }
		int ValueCount { get; }
		int ValueCost { get; }
		ResourceType Type { get; }
	}
}
