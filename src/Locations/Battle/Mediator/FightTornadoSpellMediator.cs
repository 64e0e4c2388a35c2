/*
 * Tornado spell that hands its movement path and duration to a SpellMoveComponent on its map
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Locations.Battle.Mediator;

namespace Locations.Battle.Mediator
{
	public class FightTornadoSpellMediator : FightSpellMediator
	{
		public void SetPath(List<PointF> path, List<Point> fullPath, float time)
		{
			SpellMoveComponent orAddComponent = base.LocationObject.GetOrAddComponent<SpellMoveComponent>();
			orAddComponent.TotalTime = time;
			// FullPath becomes a new reversed list with each point divided by 8. Path is reversed
			// in place, so the caller's list changes.
			orAddComponent.FullPath = fullPath.Select((Point s) => (PointF)s / 8f).Reverse().ToList();
			path.Reverse();
			orAddComponent.Path = path;
		}
	}
}
