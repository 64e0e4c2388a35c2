/*
 * Named byte masks of move directions out of a square: NONE and ALL clear or set every bit, and
 * the other eight are fixed patterns used as they stand.
 */
namespace Locations.PathSearchers
{
	public class MoveFromSquareDirections
	{
		public const byte NONE			= 0;
		public const byte ALL           = 255;

		public const byte UP_LEFT_SQUARE	= 127;
		public const byte UP_RIGHT_SQUARE	= 191;
		public const byte DOWN_LEFT_SQUARE	= 223;
		public const byte DOWN_RIGHT_SQUARE	= 239;

		public const byte UP_SQUARE			= 61;
		public const byte DOWN_SQUARE		= 206;
		public const byte LEFT_SQUARE		= 87;
		public const byte RIGHT_SQUARE		= 171;
	}
}
