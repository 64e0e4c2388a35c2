using System;

namespace Injection
{
    /// <summary>
    /// Marks a field the injector fills: private, protected, public, readonly and static fields,
    /// in the class and its base classes. A field whose type nothing maps keeps its value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class Inject : Attribute
    {
    }
}
