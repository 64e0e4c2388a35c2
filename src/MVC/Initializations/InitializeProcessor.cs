/*
 * Initializes linked objects in two passes. When attribute use is on, Setup collects every
 * parameterless method marked Initialize for each described type, and it also records each linked
 * instance that derives from IInitialize. Process calls InitializeObject on each recorded instance
 * and afterwards invokes the first marked method matching each link's type. ProcessAsync runs only
 * the first pass and yields after each object. Setup must run before either process method, since
 * both read only the lists it fills.
 */
#region using

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using Context;
	using Injection;

#endregion

namespace MVC.Initializations
{
	public class InitializeProcessor : IDisposable, IProcessor, IAsyncProcess
	{
		#region InitInfo

			/// <summary>
			/// Pairs a marked method with the type whose description provider reported it.
			/// </summary>
			public class InitializeInfo
			{
				public MethodInfo method;
				public Type type;

				public InitializeInfo (MethodInfo method, Type type)
				{
					this.method = method;
					this.type = type;
				}
			}

		#endregion

		[Inject]
		private IContext _context;

		private readonly List<InitializeInfo> _methods = new List<InitializeInfo>();
		private readonly List<IInitialize> _initializes = new List<IInitialize>();

		private readonly bool _useInitializeAttribute;

		public InitializeProcessor (bool useInitializeAttribute)
		{
			_useInitializeAttribute = useInitializeAttribute;
		}

		#region Process

			public void Setup (Link[] links)
			{
				if (_useInitializeAttribute)
				{
					var providers = _context.Injector.DescriptionProvider.GetProvidersByAttribute<Initialize>();
					if (providers != null)
					{
						foreach (var typeProvider in providers)
						{
							var members = typeProvider.GetByAttribute<Initialize>(false);
							foreach (var member in members)
							{
								if (member.Kind == MemberKind.Method)
								{
									var method = member.MemberInfo as MethodInfo;
									if (method != null)
									{
										// Methods that take parameters are skipped, since marked
										// methods are invoked with no arguments.
										if (method.GetParameters().Count() == 0)
										{
											_methods.Add(new InitializeInfo(method, typeProvider.Type));
										}
									}
								}
							}
						}
					}
				}

				foreach (var link in links)
				{
					var initializable = link.Instance as IInitialize;
					if (initializable != null)
					{
						_initializes.Add(initializable);
					}
				}
			}

			public void Process (Link[] links)
			{
				foreach (var item in _initializes)
				{
					item.InitializeObject();
				}

				if (_useInitializeAttribute)
				{
					foreach (var link in links)
					{
						// Matching uses the link's exact type, and only the first recorded method
						// runs, so a type with two marked methods gets a single call.
						var info = _methods.FirstOrDefault(m => m.type == link.Type);
						if (info != null)
						{
							info.method.Invoke (link.Instance, null);
						}
					}
				}
			}

		#endregion

		#region Disposable
	
			public void Dispose ()
			{
				_context = null;
				_methods.Clear ();
				_initializes.Clear ();
			}

		#endregion

		#region Async process
	
			public IEnumerable ProcessAsync(Link[] links)
			{
				foreach (var initializable in _initializes)
				{
					initializable.InitializeObject ();
					yield return initializable;
				}
			}

		#endregion
	}
}
