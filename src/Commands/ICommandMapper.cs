using System;

namespace Commands
{
    /// <summary>
    /// The command types bound to one event key.
    /// </summary>
    public interface ICommandMapper : ICommandMapperRemove
    {
        void Add(Type commandType, bool oneTime = false);
        void Add<T>(bool oneTime = false) where T : ICommand;
        bool Has<T>() where T : ICommand;
        bool Has(Type type = null);
    }
}
