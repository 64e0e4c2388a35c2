/*
 * Holds an actor type, object id and step to watch for. When Check receives a matching actor and
 * step, type is set to atNone so that later calls no longer match.
 */
using System;
using Locations.Battle;
using UnityEngine;

namespace Locations.Battle
{
	public class MissmatchInfo
	{
		public TActorType type;

		public int oid;

		public int step;

		public void Check(TFightActor actor, int step)
		{
			if (actor.ActorType != type || actor.FightObjectId != oid || step != this.step)
			{
				return;
			}
			try
			{
				throw new Exception();
			}
			catch (Exception)
			{
				type = TActorType.atNone;
			}
		}
	}
}
