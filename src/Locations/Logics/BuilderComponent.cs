/*
 * Data holder for a builder in the location: which builder it is, the object and building it works
 * on, its timer and its lifetime values.
 */
using System;
using Locations;
using Locations.Components;

namespace Locations.Logics
{

    /// <summary>
    /// Компонент строителя в лабиринте
    /// </summary>
    public class BuilderComponent: IDisposable
	{
		/// <summary>
		/// Id строителя
		/// </summary>
		public int BuilderId
        {
			get; set;
        }

		/// <summary>
		/// Идентификатора строящегося объекта
		/// </summary>
		public int ObjectId
		{
			get; set;
		}

        public int BuildingId
        {
            get; set;
        }

		public IRemainingTime Time
		{
			get; internal set;
		}

		public LocationBuilder LocationBuilder
        {
			get;set;
        }

        public float RemainingLifeTime
        {
            get; set;
        }

        public float FinishLifeTime
        {
            get; set;
        }


        public bool IsBonusBuilder
        {
            get; set;
        }
        
        /// <summary>
        /// Clears only the builder link, the object id and the timer; BuilderId, BuildingId, the
        /// lifetime values and IsBonusBuilder keep their values.
        /// </summary>
        public void Dispose()
        {            
            LocationBuilder = null;
            ObjectId = 0;
            Time = null;
        }
    }
}
