/*
 * Base MonoBehaviour that receives its LocationObject through InitializeObject and then runs the
 * overridable Initialize hook. Subclasses read the object through the protected property, and
 * Dispose clears it.
 */
using System;
using UnityEngine;
using Locations.Data;

namespace Locations
{
	public class LocationObjectBehaviour : MonoBehaviour, IDisposable	
	{
	    LocationObject _locationObject;
	    
	    internal void InitializeObject(LocationObject locationObject)
	    {
	        _locationObject = locationObject;

	        Initialize();
	    }
	    
	    public void Dispose()
        {
            _locationObject = null;
        }
        
        protected LocationObject LocationObject
        {
            get { return _locationObject; }
        }

        protected virtual void Initialize()
		{
		}
	}
}
