/*
 * Exposes the ALocalizedField entries that a view holds, as an enumerable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public interface ILocalizeableView
	{
		IEnumerable<ALocalizedField> LocalizedFields{ get; }
	}
}
