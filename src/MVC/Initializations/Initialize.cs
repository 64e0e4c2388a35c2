/*
 * Marker attribute for parameterless methods that InitializeProcessor invokes after initializing
 * IInitialize objects.
 */
#region using

	using System;

#endregion

namespace MVC.Initializations
{
	public class Initialize : Attribute {
		
	}
}
