/*
 * Publishes a shared static array of four attribute types for other code to read.
 */
using System;
using Injection;
using MVC.Initializations;
using Processors;

public class InjectionAttributes  
{
	public static Type[] AttributeTypes = new Type[]
	{
		typeof(Inject),
		typeof(PostInject),
		typeof(MVC.Initializations.Initialize),
		typeof(NetConnectionHandler),
	};
}
