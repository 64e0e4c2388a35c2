/*
 * Boat point kinds, from return point to attack point, valued 0 to 4.
 */
namespace Pirates.Managers {
	public enum BoatPointsPype{
		RETURN_POINT,
		CAMP_POINT,
		LANDING_POINT,
		UNIT_LANDING_POINT,
		ATTACK_POINT
	}
}
