/*
 * Defense building that tracks its targets as a list of ids. On every step an attack is possible
 * it asks to pick targets, and it counts as having a target only while that list is non-empty. The
 * ids are folded into its state hash.
 */
using System;
using System.Collections.Generic;
using Locations.Battle;
using Pirates.Records;
using Locations.Battle.Mediator;

namespace Locations.Battle
{
	public class TFightDefenseMultiTargetBuilding: TFightDefenseBuilding {
		//цели, по которым стреляет данное сооружени
		private List<int> FTargetsIDs;
		
		public TFightDefenseMultiTargetBuilding(FightBuildingInfo ABuildingInfo, TFightActors AFightActors, TFightContext AFightInfo):
			base(ABuildingInfo, AFightActors, AFightInfo)
		{
			FTargetsIDs = new List<int>();
		}

		public override bool NeedSelectTargets() {
			return true;
		}

		public override void SelectTargets() {
			
		}
		
		public override bool TargetAvailable() {
			return (FTargetsIDs.Count != 0);
		}
		
		protected override void AddDamageInternal() {
			throw new NotImplementedException ("TFightDefenseMultiTargetBuilding.AddDamage");
		}
		
		public override int Hash() {
			int result = base.Hash();
			
			// Each id is added to the hash, so the hash changes whenever the target set changes.
			foreach (int i in FTargetsIDs) {
				result += i;
			}
			return result;
		}
		public override void Dispose () {
			base.Dispose ();
			FTargetsIDs = null;
		}
	}
}
