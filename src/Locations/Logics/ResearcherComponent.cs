/*
 * Holds the state of one researcher slot: the object it serves, its timed action and its timing
 * values. Busy needs both a positive ObjectId and an action, and Dispose clears both to free the
 * slot.
 */
using System;
using Pirates.Managers;
using Injection;
using UnityEngine;

namespace Locations.Logics
{
    public class ResearcherComponent : IDisposable
    {
        public int ObjectId { get; set; }

        public IActionTimeComponent Research { get; internal set; }

        public float RemainingTime { get; set; }

        public float FinishTime { get; set; }
        
        public bool IsMain { get; set; }

        public bool Busy
        {
            get
            {
                return ObjectId > 0 && Research != null;
            }
        }

        public void Dispose()
        {
            ObjectId = 0;
            Research = null;
        }
    }
}
