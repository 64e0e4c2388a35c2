/*
 * Base model for the pool, march and garrison tabs, carrying the total-count label, count and hint
 * text.
 */
using Core;
using Pirates.Managers.Data;
using Pirates.Managers;
using UnityEngine;

namespace Pirates.UI.Models
{
    public abstract class PoolMarchGarrisonModel : Observable
    {
        protected PoolMarchGarrisonModel()
        {
        }

        public string GeneralNumbersLabel
        {
            get;
            internal set;
        }

        /// <summary>
        /// Null marks no count to show; the views then hide the count panel and show the warning.
        /// </summary>
        public int? GeneralNumbersCount
        {
            get;
            internal set;
        }

        public string Hint
        {
            get;
            internal set;
        }
    }
}
