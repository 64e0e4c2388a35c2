/*
 * Exposes a settable Action<Component> named LocaleazableCreated for callers to assign.
 */
using System;

namespace UnityEngine.UI
{
	public interface ILocalizeableContainer
	{
		Action<Component> LocaleazableCreated{get;set;}
	}
}
