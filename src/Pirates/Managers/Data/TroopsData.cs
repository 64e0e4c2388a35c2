/*
 * Describes one unit type at one level together with a count. Every field except Count is fixed at
 * construction. Count stays writable so that counts from other sources can be added to it in
 * place. SortId and SortLevel expose Id and Level through IUnitComparer.
 */
using System;
using Map;
using UnityEngine;

namespace Pirates.Managers.Data {
	public sealed class TroopsData : IUnitComparer {
		public readonly Int32 Id;
		public readonly String Icon;
		public readonly String Name;
		public readonly Int32 Level;
		public readonly Int32 TrainPosition;

		public Int32 Count;

		public TroopsData( Int32 id, String icon, String name, Int32 level, Int32 count, Int32 trainPosition ) {
			this.Id = id;
			this.Icon = icon;
			this.Name = name;
			this.Count = count;
			this.Level = level;
			this.TrainPosition = trainPosition;
		}

		/// <summary>
		/// This overload leaves TrainPosition at 0 through default(Int32).
		/// </summary>
		public TroopsData( Int32 id, String icon, String name, Int32 level, Int32 count ) : this( id, icon: icon, name: name, level: level, count: count, trainPosition: default(Int32) ) { }

		public Int32 SortId {
			get { return this.Id; }
		}

		public Int32 SortLevel {
			get { return this.Level; }
		}
	}
}
