/*
 * Holds a private FightItemInfo list that starts empty and is not exposed by any member.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Locations.Battle;
using Pirates.Types;
using UnityEngine;

namespace Locations.Logics
{
	public class BattleItemsInfo
	{
		private readonly List<FightItemInfo> _items = new List<FightItemInfo>();
	}
}
