/*
 * Base class for objects that are initialized exactly when the processor calls InitializeObject.
 * That call runs the overridable Initialize first and then the handlers added to the INITIALIZE
 * event. It sets Initialized to true last.
 */
#region using

	using System;

#endregion

namespace MVC.Initializations
{
	public abstract class IInitialize : IDisposable {

		private readonly OneListener _initializeListener = new OneListener();
		private bool _initState;

		#region Initalize

			internal void InitializeObject()
			{
				_initState = true;
				this.Initialize ();
				_initializeListener.Invoke();
				_initState = false;
				this.Initialized = true;
			}

			protected event Action INITIALIZE
			{
				add { _initializeListener.Add (value); }
				remove { _initializeListener.Remove (value); }
			}

			protected virtual void Initialize()
			{
				// Overrides that call the base reject calls made outside InitializeObject, because
				// the flag is set only while that method runs.
				if (!_initState) throw new InvalidOperationException ("can't invoke method directly");
			}

		#endregion

		public virtual bool Initialized { get; private set; }

		#region Disposable
	
			public abstract void Dispose ();
	
		#endregion

		/// <summary>
		/// Lets an instance be tested as a bool, giving true for any non-null reference.
		/// </summary>
		public static implicit operator bool(IInitialize value)
		{
			return !object.ReferenceEquals (value, null);
		}
	}
}
