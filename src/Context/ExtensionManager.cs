/*
 * Collects extensions, given either as instances or as types, and installs them into a context in
 * batches. Each batch goes through two passes: first every item is mapped in the context's
 * injector, then each item is resolved or taken as is, unmapped and installed. This way, while one
 * item is resolved, the rest of its batch is already mapped. Initialize and InitializeAsync repeat
 * until the pending list is empty after a pass, and the async forms yield after each step for a
 * caller that drives the enumeration. Dispose disposes the installed extensions that implement
 * IDisposable and clears the list.
 */
using Injection;
using System;
using System.Collections.Generic;

namespace Context
{
    public class ExtensionManager : IDisposable
	{
		private IContext _context;
		private List<IExtension> _extensions;
		private List<System.Object> _rawList;
		
		public ExtensionManager(IContext context)
		{
			_context = context;
			_extensions = new List<IExtension>(256);
			_rawList = new List<System.Object>(256);
		}

		public System.Collections.IEnumerable InitializeAsync()
		{
			// Each pass snapshots and clears the pending list first, so items added while a batch
			// installs are not mixed into that batch; the next loop iteration picks them up.
			while (_rawList.Count != 0)
			{
				var list = _rawList.ToArray();
				_rawList.Clear();
				foreach (var item in InitializeExtensionsAsync(list))
				{
                    yield return item;
                }
            }
        }
        public void Initialize()
        {
			while(_rawList.Count != 0)
			{
				var list = _rawList.ToArray();
				_rawList.Clear();
				InitializeExtensions(list);
			}

		}

		public void Dispose()
		{
			if (_extensions != null)
			{
				foreach (var item in _extensions)
				{
					var disposable = item as System.IDisposable;
					if (disposable != null)
						disposable.Dispose();
				}
				_extensions.Clear();
			}
		}

		public System.Collections.IEnumerable InstallAsync(IExtension extension)
		{
            // An extension already in the list (compared with Equals) is skipped, so it is not
            // extended again here. It is recorded before Extend runs.
            if (!_extensions.Contains(extension))
            {
                _extensions.Add(extension);
               
                // Async extensions stream their own steps to the caller; any other extension runs
                // Extend synchronously and yields nothing.
                if (extension is IAsyncExtension)
				{
					foreach (var item in ((IAsyncExtension)extension).AsyncExtend(_context))
						yield return item;
				}
				else
				{
					extension.Extend(_context);
				}
			}
		}
		
		public void Install(IExtension extension)
		{
			if (!_extensions.Contains(extension))
			{
				_extensions.Add(extension);
				extension.Extend(_context);
			}
		}
		
		//при одновременном добавлении расширений мэппинг нужно делать заранее, 
		//чтобы при созранении одного расширения, другое можно было бы автоматически внедрить зависимость
		//даже если оно пока что еще не было проинициализированно
		public void Add(IExtension item)
		{
			_rawList.Add(item);
		}

		public void Add(System.Type item)
		{
			_rawList.Add(item);
		}
		private System.Collections.IEnumerable InitializeExtensionsAsync(object[] list)
		{
			foreach (var item in list)
			{
				var type = item as System.Type;
				if (type != null)
				{
					// A type gets a singleton mapping so the second pass can create it with Get;
					// an instance is mapped to itself under its runtime type.
					_context.Injector.Map(type)
						.AsSingleton();
				}
				else
				{
					_context.Injector.Map(item.GetType()).ToValue(item);
				}
                yield return item;
            }

			foreach (var item in list)
			{
				IExtension extension = null;

				var type = item as System.Type;
				if (type != null)
				{
					// Resolves the instance for the type, then drops the temporary mapping so it
					// does not outlive installation.
					extension = _context.Injector.Get(type) as IExtension;
					_context.Injector.Unmap(type);
				}
				else
				{
					extension = item as IExtension;
					//что бы не иметь двух ($ExtensionType и ExtensionType) маппингов мы сразу-же удаляем маппинг
					if (item != null)
						_context.Injector.Unmap(item.GetType());
				}



				foreach (var installItem in InstallAsync(extension))
				{
                    yield return installItem;
                }
                yield return item;
            }
        }
		private void InitializeExtensions(object[] list)
		{
			foreach (var item in list)
			{
				var type = item as System.Type;
				if (type != null)
				{
					_context.Injector.Map(type)
						.AsSingleton();
				}
				else
				{
					_context.Injector.Map(item.GetType()).ToValue(item);
				}
			}			
			
			foreach (var item in list)
			{
				IExtension extension = null;

				var type = item as System.Type;
				if (type != null)
				{
					extension = _context.Injector.Get(type) as IExtension;
					_context.Injector.Unmap(type);
				}
				else
				{
					extension = item as IExtension;
					//что бы не иметь двух ($ExtensionType и ExtensionType) маппингов мы сразу-же удаляем маппинг
					if (item != null)
						_context.Injector.Unmap(item.GetType());
				}

				

				Install(extension);

            }
		}
	}

	

}
