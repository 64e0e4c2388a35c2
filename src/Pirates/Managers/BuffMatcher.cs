/*
 * Defines the shared contract for buff sources: one call adds matching records into a BuffValue
 * and the other appends them to a list. Nested helper types wrap an enumerator of records.
 */
using Pirates.Records;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Pirates.Managers
{
	public abstract class BuffMatcher
	{
		public abstract BuffValue GetBuff(IBuffMatch match);
		public abstract List<BuffRecord> GetBuffs(IBuffMatch match, List<BuffRecord> result = null);
		protected BuffMatcher()
		{

		}

		protected interface Enumerator : IEnumerator, IDisposable, IEnumerator<BuffRecord>
		{
			void Match (IBuffMatch match);
		}
		/// <summary>
		/// Hands out the same enumerator instance from both GetEnumerator forms, so two loops over
		/// one Enumerable share a position.
		/// </summary>
		protected class Enumerable : IEnumerable, IEnumerable<BuffRecord>
		{
		    private readonly Enumerator _enumerator;

			public Enumerable (Enumerator enumerator)
			{
			    _enumerator = enumerator;
			}


			#region IEnumerable implementation
			
			IEnumerator IEnumerable.GetEnumerator ()
			{
			    return _enumerator;
			}

			#endregion

			public void Match (IBuffMatch match)
			{
			}

			public void Reset()
			{
			    ((IEnumerator)_enumerator).Reset();
			}

			public IEnumerator<BuffRecord> GetEnumerator ()
			{
			    return _enumerator;
			}
		}
	}
}
