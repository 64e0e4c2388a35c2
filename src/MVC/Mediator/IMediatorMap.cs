/*
 * Fluent mapping contract: each binding call returns an IMediatorTarget, so a chain continues by
 * naming a target; bindings go to a factory, a value, a singleton, a provider, or the mapped type
 * itself.
 */
using Injection;

namespace MVC.Mediator
{
    public interface IMediatorMap : IMediatorTarget
	{
        IMediatorTarget ToFactory<TF>() where TF : class;
        IMediatorTarget ToFactory(System.Type type);
        IMediatorTarget AsFactory();
        IMediatorTarget ToValue(object value);
        IMediatorTarget ToSingleton<TS>(bool oneInstance = true) where TS : class;
        IMediatorTarget ToSingleton(System.Type type,bool oneInstance = true);
        IMediatorTarget ToProvider(IProvider provider);
        IMediatorTarget AsSingleton();
	}

    public interface IMediatorMap<T> : IMediatorMap, IMediatorTarget<T> where T : class
    {
    }
}
