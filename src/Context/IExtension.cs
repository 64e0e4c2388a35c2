namespace Context
{
    /// <summary>
    /// Installs what it brings into the context it extends.
    /// </summary>
    public interface IExtension
    {
        void Extend(IContext context);
    }
}
