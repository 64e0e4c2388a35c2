/*
 * Exposes battle, bullet and map tuning values on a Unity component, where the Inspector can
 * override each serialized default per scene or prefab.
 */
using System;
using UnityEngine;

namespace Constants
{
	public class GameConfiguration : MonoBehaviour
	{
		public float BattleLandingOffset = 6f;
		public float SelectComponentScale = 1.2f;
		public float SelectComponentDragHeigth = 3f;
		public int BattleLandingTime = 250;
		public float BattleLandingDragThreshould = 1f;
        /// <summary>
        /// NonSerialized stops Unity from saving this field, so it starts true on every load
        /// whatever is set in the Inspector.
        /// </summary>
        [NonSerialized] public bool Tutorial = true;
		public float BarrackUnitLandingDelay = 0.3f;
		public float CanonBulletSpeed = 40.0f; // units per sec
		public float GrenadierBulletSpeed = 1.0f;
		public float DebugBulletGravity = -1.0f; // battle units/sec^2
		public float BulletYToByMinDistance = 5f;
		public float BulletYToByMaxDistance = 10f;
		/// <summary>
		/// Range only shapes the Inspector slider; values assigned from code are not clamped.
		/// </summary>
		[Range(0f, 1f)]
		public float BulletYToDistanceCoef = 0.75f;
		public float ShooterBulletSpeed = 1.0f; // units per sec
		public float ShooterStartAttackOffsetTime = -0.125f;
		public float ShooterSecondBulletOffsetTime = 0.5f;
		public int mapCellShowDistance = 20;
		public int mapCellHideDistance = 30;
		public int NetLogLimit = 500;
        public bool FakeCarpet = false;
	}
}
