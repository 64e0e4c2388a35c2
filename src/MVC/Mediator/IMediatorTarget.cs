/*
 * Target calls return the map again, so binding and targeting calls can alternate; a target is
 * named by type, optionally with a provider, or by provider type.
 */
using System;

namespace MVC.Mediator
{
    public interface IMediatorTarget
    {
        IMediatorMap Target<T>(IMediatorProvider provider = null) where T : class;
        IMediatorMap Target(Type type, IMediatorProvider provider = null);
        IMediatorMap TargetProvider<T>() where T : IMediatorProvider;
    }

    public interface IMediatorTarget<T> 
		where T:class 
	{
		IMediatorMap<T> Target<TTypeTo>(IMediatorProvider<T> provider = null) where TTypeTo:class;
	}
}
