/*
 * Describes how one system-message type is displayed and which action type it triggers. Clone
 * returns a new instance with equal field values that shares the same string and Type references.
 */
using UnityEngine;
using System;

namespace Pirates.UI.Components
{
	public class SystemMessageInfo
	{
		public string iconKey;
		public string localizationKey;
		public string localizationSecondKey;
		public SystemMessageArgumentType localizationArgumentType;
		public bool needLabel;
		public Type action;

		public SystemMessageInfo()
		{
		}

		public SystemMessageInfo Clone()
		{
			SystemMessageInfo clone = new SystemMessageInfo()
			{
				iconKey = this.iconKey,
				localizationKey = this.localizationKey,
				localizationSecondKey = this.localizationSecondKey,
				localizationArgumentType = this.localizationArgumentType,
				needLabel = this.needLabel,
				action = this.action,
			};
			return clone;
		}
	}
}
