/*
 * Sets up a dependency-injection scope. Each context owns an Injector, registers itself and that
 * injector for injection, and links to a parent context's injector. Install sorts what it receives
 * into extensions, processors and plain links, each held by its own manager. Initialization always
 * runs extensions, then links, then processors, and then processor setup and processing over the
 * distinct links. InitializeAsync yields those same steps one at a time. Installing after
 * initialization sends only the newly added links through setup and processing straight away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Injection;

namespace Context
{
    public class Context : IDisposable, IContext
    {
        private bool _initialized = false;
        private IContext _parent;
        private Injector _injector;
        private ExtensionManager _extensionManager;
        private LinkManager _linkManager;
        private ProcessorManager _processorManager;
        private List<Link> _tempList;

        /// <summary>
        /// The injector must exist before Parent is assigned, because the Parent setter writes the
        /// parent's injector into it.
        /// </summary>
        public Context(IContext parent = null)
        {
            _injector = new Injector();

            Parent = parent;

            _extensionManager = new ExtensionManager(this);
            _linkManager = new LinkManager(this);
            _processorManager = new ProcessorManager(this);

            // The injector and the context can be injected as IInjector, Injector, IInject and IContext.
            _injector.Map<IInjector>().ToValue(_injector);
            _injector.Map<Injector>().ToValue(_injector);
            _injector.Map<IInject>().ToValue(_injector);
            _injector.Map<IContext>().ToValue(this);
        }

        /// <summary>
        /// Yields each step of the extension, link and processor passes so a caller can spread them
        /// out. _initialized becomes true only after every step has been enumerated, and an already
        /// initialized context yields nothing.
        /// </summary>
        public IEnumerable InitializeAsync()
        {
            if (_initialized == false)
            {
                foreach (var iter in InitializeContextAsync())
                {
                    yield return iter;
                }
                _initialized = true;
            }
        }

        public void Initialize()
        {
            if (_initialized == false)
            {
                InitializeContext();

                _initialized = true;
            }
        }

        /// <summary>
        /// Each item is sorted first by being a Type or an instance, then as IExtension, IProcessor
        /// or neither; anything that is neither becomes a link. Null items are skipped, and the
        /// method returns this so calls can be chained.
        /// </summary>
        public IContext Install(params object[] extensions)
        {
            // _tempList is reused between calls and collects links only when the context is
            // already initialized.
            if (_tempList == null)
            {
                _tempList = new List<Link>();
            }
            else
            {
                _tempList.Clear();
            }

            foreach (var item in extensions)
            {
                if (item is Type)
                {
                    Type type = item as Type;
                    if (typeof(IExtension).IsAssignableFrom(type))
                    {
                        _extensionManager.Add(type);
                    }
                    else if (typeof(IProcessor).IsAssignableFrom(type))
                    {
                        _processorManager.Add(type);
                    }
                    else
                    {
                        var link = _linkManager.Add(type);
                        if (_initialized) _tempList.Add(link);
                    }
                }
                else if (item != null)
                {
                    IExtension instance = item as IExtension;
                    IProcessor processor = item as IProcessor;

                    if (instance != null)
                    {
                        _extensionManager.Add(instance);
                    }
                    else if (processor != null)
                    {
                        _processorManager.Add(processor);
                    }
                    else
                    {
                        var link = _linkManager.Add(item);
                        if (_initialized) _tempList.Add(link);
                    }
                }
            }

            // Before initialization nothing runs here and the items wait for Initialize.
            // Afterwards the managers' Initialize calls run again, and only the links created by
            // this call are set up and processed.
            if (_initialized)
            {
                // The batch is copied and the list cleared before the calls below, so an Install
                // nested inside setup or processing can reuse _tempList without changing this
                // array.
                var array = _tempList.ToArray();
                _tempList.Clear();

                _extensionManager.Initialize();
                _linkManager.Initialize();
                _processorManager.Initialize();

                _processorManager.Setup(array);
                _processorManager.Process(array);
            }

            return this;
        }

        public virtual void Dispose()
        {
            _injector.Dispose();
            _extensionManager.Dispose();
            _linkManager.Dispose();
            _processorManager.Dispose();
        }

        public IContext Parent
        {
            get { return _parent; }
            // Links this context's injector to the parent's injector, or to null when the parent
            // is cleared.
            set
            {
                _parent = value;
                _injector.Parent = value == null ? null : value.Injector;
            }
        }

        public bool Initialized
        {
            get { return _initialized; }
        }

        public IInjector Injector
        {
            get { return _injector; }
        }

        public T Get<T>() where T : class
        {
            return _injector.Get<T>();
        }

        public object Get(Type type)
        {
            return _injector.Get(type);
        }

        public Link GetLink(string name)
        {
            return _linkManager.Find(name);
        }

        public Link GetLink(Type type)
        {
            return _linkManager.Find(type);
        }

        public Link GetLink<T>()
        {
            return _linkManager.Find(typeof(T));
        }

        public Link[] Links
        {
            get { return _linkManager.Collection;}
        }

        /// <summary>
        /// The processor manager is initialized in one step, between the stepwise link pass and the
        /// processor setup.
        /// </summary>
        private IEnumerable InitializeContextAsync ()
        {
            foreach (var ext in _extensionManager.InitializeAsync())
            {
                yield return ext;
            }

            foreach (var link in _linkManager.InitializeAsync())
            {
                yield return link;
            }

            _processorManager.Initialize();

            foreach (var processor in _processorManager.SetupAsync(_linkManager.Distinct))
            {
                yield return processor;
            }

            foreach (var processor in _processorManager.ProcessAync(_linkManager.Distinct))
            {
                yield return processor;
            }
        }

        private void InitializeContext()
        {
            _extensionManager.Initialize();
            _linkManager.Initialize();
            _processorManager.Initialize();

            _processorManager.Setup(_linkManager.Distinct);
            _processorManager.Process(_linkManager.Distinct);
        }
    }

}
