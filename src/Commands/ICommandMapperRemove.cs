/*
 * This is the removal half of one event key's command mapping, which ICommandMapper extends with
 * adding and queries.
 */
using System;

namespace Commands
{
    public interface ICommandMapperRemove
    {
        void Remove<T>() where T : ICommand;
        void Remove(Type commandType);
    }
}
