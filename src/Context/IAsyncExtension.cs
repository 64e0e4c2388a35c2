using System.Collections;

namespace Context
{
    /// <summary>
    /// An extension that can spread its work over steps; the context's async initialization
    /// enumerates AsyncExtend in place of Extend.
    /// </summary>
    public interface IAsyncExtension : IExtension
    {
        IEnumerable AsyncExtend(IContext context);
    }
}
