/*
 * Id and type pair with a shared comparer that orders by id alone.
 */
using System.Collections.Generic;

namespace Common.Data
{
	public class IdType
	{
		public int id;

		public int type;

		public static readonly Comparer DefaultComparer = new Comparer();

		public class Comparer : IComparer<IdType>
		{
			/// <summary>
			/// Type is ignored, so equal ids compare as 0.
			/// </summary>
			public int Compare (IdType x, IdType y)
			{
				if (x.id > y.id) {
					return 1;
				} else if (x.id < y.id) {
					return -1;
				} else {
					return 0;
				}
			}
		}
	}
}
