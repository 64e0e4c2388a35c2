using System;
using System.Collections.Generic;

namespace Commands
{
    /// <summary>
    /// Reuses command instances per command type: FromPool takes one back or makes a new one,
    /// ToPool returns it.
    /// </summary>
    public static class CommandFactory
    {
        private static readonly Dictionary<Type, Stack<ICommand>> Pool = new Dictionary<Type, Stack<ICommand>>();

        /// <summary>
        /// Null for a type that is not a command.
        /// </summary>
        public static ICommand FromPool(Type commandType)
        {
            lock (Pool)
            {
                Stack<ICommand> stack;
                if (Pool.TryGetValue(commandType, out stack) && stack.Count != 0) return stack.Pop();
            }
            return Activator.CreateInstance(commandType) as ICommand;
        }

        public static void ToPool(ICommand command)
        {
            lock (Pool)
            {
                Stack<ICommand> stack;
                if (!Pool.TryGetValue(command.GetType(), out stack)) Pool.Add(command.GetType(), stack = new Stack<ICommand>());
                stack.Push(command);
            }
        }
    }
}
