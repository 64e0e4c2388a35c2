/*
 * Wraps a Context.Context built over an optional parent and installs the MVC bundle as soon as
 * that context is created. Every IContext member, initialization and disposal is forwarded to the
 * inner context. Callers therefore get configuration, initialization, mediator and logging support
 * without installing them.
 */
#region using

	using System;
	using Context;
	using Injection;
	using MVC.Initializations;
	using System.Collections;

#endregion

namespace MVC
{
	public class MVCContext : IDisposable, IContext
	{
		private readonly Context.Context _context;

		public MVCContext(IContext parent = null)
		{
			_context = new Context.Context(parent);
			_context.Install( new MVCBundle () );
		}

		#region Context

			#region IContext

				public Link[] Links
				{
					get
					{
						return _context.Links;
					}
				}

				public IContext Parent 
				{
					get 
					{
						return _context.Parent;
					}
				}

				public IInjector Injector 
				{
					get 
					{
						return _context.Injector;
					}
				}

				public T Get<T>() where T : class
				{
					return _context.Get<T>();
				}

				public object Get (Type type)
				{
					return _context.Get(type);
				}

				public IContext Install (params object[] objects) 
				{
					return _context.Install(objects);
				}

			#endregion

			#region Initialization
				
				public bool Initialized
				{
					get 
					{
						return _context.Initialized;
					}
				}
				
				public IEnumerable InitializeAsync () 
				{
					// Re-yields the inner context's steps one at a time; because this is an
					// iterator, nothing runs until the caller starts enumerating.
					foreach (var item in _context.InitializeAsync ())
					{
						yield return item;
					}
				}

				public void Initialize () 
				{
					_context.Initialize ();
				}

			#endregion

			#region IDisposable Implementation

				public void Dispose()
				{
					_context.Dispose ();
				}

			#endregion

		#endregion
	}
}
