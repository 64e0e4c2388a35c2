/*
 * Keeps links in two lists. Add queues links as raw; Initialize or InitializeAsync then maps the
 * Api of every raw link in the context's injector, turns type links into resolved instances,
 * injects into instance links, and moves all of them into the installed list. Mapping the whole
 * batch before resolving lets links in one batch depend on each other. Find searches installed
 * links only. Collection and Distinct return cached arrays, which are rebuilt after Install marks
 * them stale.
 */
using Injection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Context
{
	public class LinkManager : IDisposable
	{
		/// <summary>
		/// Links count as equal when they hold the same Instance reference, so one object exposed
		/// under two APIs appears once in Distinct.
		/// </summary>
		class Comparer : IEqualityComparer<Link>
		{
			public static readonly Comparer Default = new Comparer();
			public bool Equals(Link x, Link y) { return x.Instance == y.Instance; }
			public int GetHashCode(Link obj) { return obj.Instance.GetHashCode(); }
		}

		private IContext _context;
		private List<Link> _links;
		private List<Link> _raw;
		private Link[] _resultCollection;
		private Link[] _distinctCollection;
		private bool _linksInvalid;

		public LinkManager(IContext context)
		{
			_context = context;
			_links = new List<Link>(64);
			_raw = new List<Link>(64);
		}

		public void Dispose()
		{
			if (_links != null)
			{
				foreach (var item in _links)
					item.Dispose();
				_links.Clear();
				_raw.Clear();
			}
		}


		public Link Find(string name)
		{
			foreach (var item in _links)
				if (item.Name == name)
					return item;
			return null;
		}

		public Link Find (System.Type type) {
			
			foreach(var item in _links)
			{
				// IsSubclassOf is strict, so a link whose Type equals the argument is matched
				// separately.
				if (item.Type == type || item.Type.IsSubclassOf(type)) return item;
			}

			return null;
		}



		public Link Install(Link link)
		{
			_links.Add(link);
			_linksInvalid = true;
			return link;
		}
		
		public System.Collections.IEnumerable InitializeAsync()
		{
			var injector = _context.Injector;
			foreach (var link in _raw)
			{
				var type = link.Instance as Type;
				if (type != null)
					injector.Map(link.Api).ToSingleton(type, true);
				else
					injector.Map(link.Api).ToValue(link.Instance);
                yield return link;
            }
            foreach (var link in _raw)
			{
				//если встретили тип - запрашиваем реальный экземпляр
				if (link.Instance is Type)
					link.Instance = injector.Get(link.Api);
				else
					injector.Inject(link.Instance);
				Install(link);
                yield return link;
            }
            _raw.Clear ();
		}
		
		public void Initialize ()
		{
			var injector = _context.Injector;
			foreach (var link in _raw)
			{
				var type = link.Instance as Type;
				if (type != null)
					injector.Map(link.Api).ToSingleton(type, true);
				else
					injector.Map(link.Api).ToValue(link.Instance);
			}
			foreach (var link in _raw)
			{
				//если встретили тип - запрашиваем реальный экземпляр
				if (link.Instance is Type)
					link.Instance = injector.Get(link.Api);
				else
					injector.Inject(link.Instance);
				Install(link);
			}
			_raw.Clear ();
		}
		// Offer to customize, use Distinct if you want a conscious of duplicates
		public Link[] Collection
		{
			get
			{
				// Both caches are rebuilt together when either is missing or Install has added a
				// link since the last build, so Collection and Distinct come from the same list
				// state.
				if (_resultCollection == null || _distinctCollection == null || _linksInvalid)
				{
					_resultCollection = _links.ToArray();
					_linksInvalid = false;
					_distinctCollection = _links.Distinct(LinkManager.Comparer.Default).ToArray();
					_linksInvalid = false;
				}

				return _resultCollection;
			}
		}
		
		public Link[] Distinct
		{
			get
			{
				if (_resultCollection == null || _distinctCollection == null || _linksInvalid)
				{
					_resultCollection = _links.ToArray();
					_linksInvalid = false;
					_distinctCollection = _links.Distinct(LinkManager.Comparer.Default).ToArray();
					_linksInvalid = false;
				}
				return _distinctCollection;
			}
		}

		internal Link Add(System.Object extension)
		{
			// An object that is already a Link is queued as is. Anything else, including a Type,
			// is wrapped in a new Link whose Api is its own type.
			var link = extension as Link ?? new Link (extension);
			_raw.Add(link);
			return link;
		}
	}
}
