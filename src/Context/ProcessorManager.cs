/*
 * Registers processors given as instances or as types, and runs them over link arrays. Initialize
 * makes three passes over the queued items: it maps each one into the injector, then creates or
 * injects it, then installs it, so processors can depend on each other. Setup and Process call
 * every installed processor in installation order. The async forms yield after each processor and
 * let IAsyncProcess processors stream their own steps.
 */
using Injection;
using System;
using System.Collections.Generic;

namespace Context
{
    public class ProcessorManager : IDisposable
	{
		private IContext _context;
		private List<IProcessor> _processors;
		private List<System.Object> _raw;
		

		public ProcessorManager (IContext context)
		{
			_context = context;
			_processors = new List<IProcessor> (64);
			_raw = new List<System.Object> (64);
		}

		public void Dispose ()
		{
			if (_processors != null) {
				foreach (var item in _processors) {
					var disable = item as IDisposable;
					if (disable != null)
						disable.Dispose ();
				}
				_processors.Clear ();
				_raw.Clear ();
			}
		}


		public void Initialize()
		{
			var injector = _context.Injector;
			foreach (var item in _raw) {
				var type = item as Type;
				if (type != null)
					injector.Map (type).AsSingleton ();
				else
					injector.Map (item.GetType ()).ToValue (item);
			}
			foreach (var item in _raw) {
				var type = item as Type;
				if (type != null)
					injector.Get (type);
				else
					injector.Inject (item);
			}
			foreach (var item in _raw) {
				var type = item as Type;
				// Queued instances are used directly; for a type, Get is asked again for the
				// singleton mapped in the first pass.
				var processor = item as IProcessor ?? injector.Get(type) as IProcessor;
				Install (processor);
			}
			_raw.Clear ();
		}
		

		public void Install(IProcessor processor, bool inject = false)
		{
			if (!_processors.Contains(processor))
			{
				_processors.Add(processor);
                // Installing also maps the processor's runtime type to this instance so others can
                // receive it; when inject is set, the processor's dependencies are filled as well.
                _context.Injector.Map(processor.GetType()).ToValue(processor);
				if (inject)
					_context.Injector.Inject (processor);
			}
		}
		
		public System.Collections.IEnumerable SetupAsync(Link[] links)
		{
			foreach (var processor in _processors)
			{
				processor.Setup(links);
                yield return processor;
            }
		}
		
		public void Setup(Link[] links)
		{
			foreach (var processor in _processors)
			{
				processor.Setup(links);
			}
		}
		
		public System.Collections.IEnumerable ProcessAync(Link[] links)
		{
			foreach (var processor in _processors)
			{
				// Async processors yield their own steps first; in both cases the processor itself
				// is yielded afterwards.
				if (processor is IAsyncProcess)
				{
					foreach (var init in ((IAsyncProcess)processor).ProcessAsync(links))
					{
                        yield return init;
                    }
                }
				else
				{
					processor.Process(links);
				}
                yield return processor;
            }
		}
		
		public void Process(Link[] links)
		{
			foreach (var processor in _processors)
			{
				processor.Process(links);
			}
		}


		public void Add (System.Type type)
		{
			_raw.Add (type);
		}

		public void Add(IProcessor processor)
		{
			_raw.Add (processor);
		}
	}
}
