/*
 * Linear congruential generator x' = (A·x + C) mod 2^32 with seedable state, so equal seeds always
 * give equal sequences.
 */
namespace Locations.PathSearchers
{
	public class Random
	{
		private const System.Int64 A = 1664525;
		private const System.Int64 C = 1013904223;
		private const System.Int64 M = 4294967296; //2^32
		private System.Int64 _fx;
		private System.Int64 _randomSeed;

		public Random()
		{
			_randomSeed = 0;
			_fx = 0;
		}

		public Random(System.Int32 randomSeed)
		{
			_randomSeed = randomSeed;
			_fx = _randomSeed;
		}

		public System.Int32 Next()
		{
			// A·x fits easily in Int64 for x below 2^32; the Int32 cast wraps values of 2^31 and
			// above to negatives.
			_fx = (A*_fx + C)%M;
			System.Int32 result = (System.Int32) _fx;
			return result;
		}

		public System.Int32 Next(System.Int32 range)
		{
			// Adding M and taking the remainder again keeps the state non-negative even after a
			// negative seed.
			_fx = ((A*_fx + C)%M + M)%M;
			// Scales the state to [0, 1) and then to [0, range); a state of 2^31 with range 4
			// gives 2.
			double vvalue = (1.0*_fx)/(4294967296.0);
			double vresult = vvalue*range;
			System.Int32 result = (System.Int32) vresult;
			return result;
		}

		public System.Int64 RandomSeed
		{
			get { return _randomSeed; }
			// Setting the seed also resets the state, restarting the sequence.
			set
			{
				_randomSeed = value;
				_fx = _randomSeed;
			}
		}
	}
}
