using System.Collections;

namespace Context
{
    /// <summary>
    /// A processor whose Process the context's async initialization runs step by step.
    /// </summary>
    public interface IAsyncProcess
    {
        IEnumerable ProcessAsync(Link[] links);
    }
}
