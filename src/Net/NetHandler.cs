/*
 * Routes incoming (key, data) pairs to command objects, to per-key subscribers and to catch-all
 * listeners. Add registers command types under a key, and the instances are built by reflection
 * the first time that key's commands or argument type are requested, each passed through the
 * context's injector. Invoke runs every command under the key whose argument type fits the data,
 * then the key's subscriber, then the RECEIVE listeners. GetCommandType exposes the argument type
 * so a parser can coerce raw values before Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using MVC.Initializations;
using Context;
using Injection;

namespace Net
{
    public class NetHandler : IInitialize, IDisposable
    {
        /// <summary>
        /// Add reads _context when it creates a handler; a handler created while this is still null
        /// keeps that null and throws when it builds its commands.
        /// </summary>
        [Inject]
        private IContext _context;

        public interface INetHanderSubscriber
        {
            event Action<object> RECEIVE;
        }

        /// <summary>
        /// One per key, created by Subscribe; Invoke forwards the value to the RECEIVE handlers
        /// attached to it.
        /// </summary>
        private class NetHandlerSubscriber : INetHanderSubscriber
        {
            private readonly OneListener<object> _receiveListener = new OneListener<object>();

            public event Action<object> RECEIVE
            {
                add { _receiveListener.Add(value);}
                remove { _receiveListener.Remove(value); }
            }

            public void Invoke(object value)
            {
                _receiveListener.Invoke(value);
            }
        }

        /// <summary>
        /// Holds the command types registered under one key: types wait in _types until first use,
        /// then move into _commands as injected instances.
        /// </summary>
        private class NetCommandHandler
        {
            private List<INetCommand> _commands;
            private readonly List<Type> _types;
            private readonly IContext _context;
            private readonly string _key;
            private Type _argumenType;

            public NetCommandHandler(string key, IContext context)
            {
                _key = key;
                _context = context;
                _commands = new List<INetCommand>();
                _types = new List<Type>();
            }

            public Type ArgumentType
            {
                get
                {
                    TryToInitCommands();
                    return _argumenType;
                }
            }

            public void Add(Type type)
            {
                _types.Add(type);
            }

            public List<INetCommand> Commands
            {
                get
                {
                    TryToInitCommands();
                    return _commands;
                }
            }

            /// <summary>
            /// The argument type is fixed once, from the first parameter of Execute on the first
            /// pending type; later types do not change it. Pending types are instantiated from last
            /// to first, so after Add(A) then Add(B) the command list is [B, A] and Invoke runs B
            /// before A.
            /// </summary>
            private void TryToInitCommands()
            {
                if (_argumenType == null && _types.Count > 0)
                {
                    var type = _types.First();
                    var execMethod = type.GetMethod("Execute");
                    _argumenType = execMethod.GetParameters()[0].ParameterType;
                }

                // Walking from the end keeps the remaining indices valid while RemoveAt shrinks
                // the list.
                for (var i = _types.Count - 1; i >= 0; i--)
                {
                    CreateCommand(_types[i]);
                    _types.RemoveAt(i);
                }
            }

            private void CreateCommand(Type type)
            {
                var command = (INetCommand)Activator.CreateInstance(type);
                _context.Injector.Inject(command);
                _commands.Add(command);
            }

            public bool Has(Type type)
            {
                foreach (var t in _types)
                {
                    if(t == type)
                        return true;
                }

                foreach (var com in _commands)
                {
                    if (com.GetType() == type)
                        return true;
                }
                return false;
            }
        }

        private readonly Dictionary<string, NetCommandHandler> _dictionary;
        private readonly OneListener<string, object> _receiveListener = new OneListener<string, object>();
        private readonly Dictionary<string, NetHandlerSubscriber> _subscribers = new Dictionary<string, NetHandlerSubscriber>();

        public NetHandler()
        {
            _dictionary = new Dictionary<string, NetCommandHandler>();
        }

        public event Action<string, object> RECEIVE
        {
            add { _receiveListener.Add(value); }
            remove { _receiveListener.Remove(value);}
        }

        /// <summary>
        /// Repeated calls with one key return the same subscriber, created on first request;
        /// subscribers are never removed, and Dispose leaves them in place.
        /// </summary>
        public INetHanderSubscriber Subscribe(string commandKey)
        {
            NetHandlerSubscriber sub;
            if (!_subscribers.TryGetValue(commandKey, out sub))
            {
                sub = new NetHandlerSubscriber();
                _subscribers[commandKey] = sub;
            }
            return sub;
        }

        private void SubscribeInvoke(string commandKey, object commandValue)
        {
            NetHandlerSubscriber sub;
            if (_subscribers.TryGetValue(commandKey, out sub))
            {
                sub.Invoke(commandValue);
            }
        }

        /// <summary>
        /// There is no duplicate check, so adding the same type twice under a key yields two
        /// instances that both run on Invoke.
        /// </summary>
        public void Add(string key, Type type)
        {
            NetCommandHandler handler;

            if (!_dictionary.TryGetValue(key, out handler))
            {
                handler = new NetCommandHandler(key, _context);
                _dictionary.Add(key, handler);
            }

            handler.Add(type);
        }

        //ADD
        public void Add<T>(string key) where T : INetCommand
        {
            Add(key, typeof (T));
        }

        //REMOVE
        public void Remove(string key, INetCommand command)
        {
            Remove(key, command.GetType());
        }

        public void Remove<T>(string key) where T : INetCommand
        {
            Remove(key, typeof (T));
        }

        /// <summary>
        /// Drops the key's whole handler together with every type under it; the type argument does
        /// not narrow what is removed.
        /// </summary>
        public void Remove(string key, Type type)
        {
            if (_dictionary.ContainsKey(key))
            {
                _dictionary.Remove(key);
            }
        }

        //INVOKE
        public void Invoke(string key, object data)
        {
            NetCommandHandler handler;

            // With no handler for the key, the commands are skipped but the subscriber and
            // listeners still receive the data.
            if (_dictionary.TryGetValue(key, out handler))
            {
                foreach (var command in handler.Commands)
                {
                    var type = command.GetType();
                    try
                    {
                        // Null data skips this check and reaches Execute as null. Otherwise the
                        // data's runtime type must equal the argument type or derive from it; on a
                        // mismatch only this command is skipped, with a logged error.
                        if (data != null && !data.GetType().IsSubclassOf(handler.ArgumentType) && data.GetType() != handler.ArgumentType)
                        {
                            Logger.LogError("Wrong argument type, waiting type = " + handler.ArgumentType.Name + ", incoming type = " + data.GetType().Name);
                            continue;
                        }

                        // Execute is looked up on the concrete command type and called by
                        // reflection, so an exception thrown inside it arrives wrapped in
                        // TargetInvocationException.
                        var executeMethod = type.GetMethod("Execute");
                        if (executeMethod != null)
                        {
                            executeMethod.Invoke(command, new object[] {data});
                        }
                    }
                    catch (Exception)
                    {
                        // These catch blocks rethrow unchanged, so an exception from one command
                        // stops the remaining commands, the subscriber and the RECEIVE listeners
                        // for this call.
                        throw;
                    }
                }
            }
            try
            {
                SubscribeInvoke(key, data);
            }
            catch (Exception)
            {
                throw;
            }

            try
            {
                _receiveListener.Invoke(key, data);
            }
            catch (Exception)
            {
                throw;
            }
        }

        //HAS
        public bool Has(string key)
        {
            return _dictionary.ContainsKey(key);
        }

        public bool Has(string key, INetCommand command)
        {
            return Has(key, command.GetType());
        }

        public bool Has<T>(string key) where T : INetCommand
        {
            return Has(key, typeof (T));
        }

        public bool Has(string key, Type type)
        {
            NetCommandHandler handler;
            if (_dictionary.TryGetValue(key, out handler))
            {
                return handler.Has(type);
            }

            return false;
        }

        /// <summary>
        /// Returns null for an unknown key; for a known key, reading ArgumentType also instantiates
        /// any pending commands.
        /// </summary>
        public Type GetCommandType(string key)
        {
            return _dictionary.ContainsKey(key) ? _dictionary[key].ArgumentType : null;
        }

        /// <summary>
        /// Only the command handlers are cleared; subscribers and RECEIVE listeners stay attached.
        /// </summary>
        public override void Dispose()
        {
            _dictionary.Clear();
        }
    }
}
