using System;

namespace Injection
{
    /// <summary>
    /// Marks a parameterless method the injector calls once the object's fields are filled.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class PostInject : Attribute
    {
    }
}
