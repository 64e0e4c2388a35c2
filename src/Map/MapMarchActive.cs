/*
 * Lightweight live record of an active map march: owner, type, route and timing, refreshed in
 * place by Set. Set turns the server's remaining time into an absolute finish time on the
 * Environment.TickCount clock in seconds. RemainingTime therefore counts down by itself and goes
 * negative after arrival, which is the condition the active-marches manager checks to expire a
 * march.
 */
using System;
using System.Linq;
using Locations.Logics;
using UnityEngine;

namespace Map {
	public class MapMarchActive {
		float _finishTime;

		public MapMarchActive(MapMarchInfo data) {
			Set(data);
		}
		
		public int OwnerId { get; private set; }
		public int MarchId { get; private set; }
		public bool IncludeHero { get; private set; }
		public MarchType Type { get; private set; }
		public bool Any(params MarchType[] types) {
			return Array.IndexOf(types, Type) != -1;
		}
		public Point To { get; private set; }
		public Point From { get; private set; }

		public float RemainingTime { get { return _finishTime - Environment.TickCount / 1000f; } }
		public float PassedTime { get { return TotalTime - RemainingTime; } }
		public float TotalTime { get; private set; }
		public float Progress { get { return Mathf.Clamp01(PassedTime/TotalTime); } }
		
		public void Set(MapMarchInfo data) {
			MarchId = data.marchId;
			OwnerId = data.ownerId;
			IncludeHero = data.includeHero;
			Type = data.type;
			From = data.from;
			To = data.to;
			TotalTime = data.TotalTime;
			
			var timestamp = Environment.TickCount/1000f;
			_finishTime = timestamp + data.remainingTime;
		}
	}
}
