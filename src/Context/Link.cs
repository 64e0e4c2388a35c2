/*
 * Describes one registration: an implementation given as an instance or a Type, the API type it is
 * exposed as, and an optional name. The generic forms pass their type arguments.
 */
using System;

namespace Context
{
	public class Link<TImpl> : Link
	{
		public Link(string name = null) : base(typeof(TImpl), null, name){}
	}
	
	public class Link<TImpl, TApi> : Link
	{
		public Link(string name = null) : base(typeof(TImpl), typeof(TApi), name){}
	}

	public class Link : IDisposable
	{
		public Link(object impl, Type api = null, string name = null)
		{
			Instance = impl;
			// A Type argument is taken as the implementation type itself; any other object
			// supplies its runtime type, and Api falls back to that type.
			Type = impl is Type ? (Type)impl : impl.GetType();
			Api = api ?? Type;
			Name = name;
		}

		public string Name { get; private set; }
		public object Instance { get; internal set; }
		public Type Type { get; private set; }
		public Type Api { get; private set; }

		public void Dispose()
		{
			// Делаем штатную очистку всех ссылок в случае корректной / поздней очистки мусорщиком
			var disposable = Instance as IDisposable;
			if (disposable != null)
				disposable.Dispose();

			Instance = null;
			Name = null;
			Type = null;
			Api = null;
		}

		public override string ToString()
		{
			return base.ToString()
				+ " (Instance:" + Instance
				+ ", Type:" + Type
				+ ", Api:" + Api
				+ ", Name:" + Name
				+ ")";
		}

	}

}
