/*
 * Holds one reinforcement march stationed at the player: its arrival time, the sender's name and
 * its troops. The constructor keeps the given troops array as it is passed.
 */
using System;
using Pirates.Managers.Data;
using UnityEngine;

namespace Pirates.Managers.Data {
	public sealed class ReinforcementMarchData {
		public readonly double ArrivedTime;
		public readonly String SenderName;
		public readonly TroopsData[] Troops;

		public ReinforcementMarchData( double arrivedTime, String senderName, TroopsData[] troops ) {
			this.ArrivedTime = arrivedTime;
			this.SenderName = senderName;
			this.Troops = troops;
		}
	}
}
