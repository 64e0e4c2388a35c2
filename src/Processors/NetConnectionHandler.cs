/*
 * Lets classes react to connection events through marked methods. When the processor is set up, it
 * subscribes once to the injected connection's connected, close and error events. It scans each
 * new INetConnectionHandler among the links for methods carrying the attribute and files them into
 * one list per action. When an event fires, every method in the matching list is invoked with no
 * arguments, in the order it was registered.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Net;
using UnityEngine;

namespace Processors
{
    /// <summary>
    /// Attribute placed on a handler's methods; its action decides which list the method is filed
    /// under.
    /// </summary>
    public class NetConnectionHandler : Attribute
    {
        public NetConnectionHandler(NetConnectionAction action)
        {
            Action = action;
        }

        public NetConnectionAction Action { get; private set; }
    }

    public class NetConnectionProcessor : Context.IProcessor
    {
        [Injection.Inject]
        private NetConnection _connection;

        /// <summary>
        /// Ensures the connection events are subscribed only on the first Setup; _connection must
        /// already be injected by then.
        /// </summary>
        private bool _initialized;
        private readonly Type _attributeType = typeof (NetConnectionHandler);

        private readonly List<Method> ConnectList = new List<Method>();
        private readonly List<Method> CloseList = new List<Method>();
        private readonly List<Method> ErrorList = new List<Method>();

        /// <summary>
        /// Instances already scanned are skipped, so a repeated Setup with the same handler does
        /// not register its methods twice.
        /// </summary>
        private readonly HashSet<INetConnectionHandler> HandlerSet = new HashSet<INetConnectionHandler>();

        public void Setup(Context.Link[] links)
        {
            if (!_initialized)
            {
                _connection.CONNECTED += ConnectionConnected;
                _connection.CLOSE += connection_CLOSE;
                _connection.ERROR += connection_ERROR;

                _initialized = true;
            }

            foreach (Context.Link link in links)
            {
                INetConnectionHandler o = link.Instance as INetConnectionHandler;

                if(o != null && !HandlerSet.Contains(o))
                {
                    HandlerSet.Add(o);
                    
                    // Returns public and non-public instance methods, including inherited public
                    // ones; private methods declared in base classes are not returned.
                    MethodInfo[] methodInfos = o.GetType().GetMethods(BindingFlags.Public |
                                                                      BindingFlags.Instance |
                                                                      BindingFlags.NonPublic);
                    foreach (MethodInfo m in methodInfos)
                    {
                        object[] attributes = m.GetCustomAttributes(_attributeType, true);
                        if (attributes.Length > 0)
                        {
                            foreach (object attr in attributes)
                            {
                                // Actions other than the three handled here are ignored.
                                switch (((NetConnectionHandler) attr).Action)
                                {
                                    case NetConnectionAction.Close:
                                        CloseList.Add(new Method {method = m, value = link.Instance});
                                        break;

                                    case NetConnectionAction.Connect:
                                        ConnectList.Add(new Method {method = m, value = link.Instance});
                                        break;

                                    case NetConnectionAction.Error:
                                        ErrorList.Add(new Method {method = m, value = link.Instance});
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does no work; all registration happens in Setup.
        /// </summary>
        public void Process(Context.Link[] bean)
        {

        }

        /// <summary>
        /// The exception is not passed on, so every marked method must take no parameters or Invoke
        /// throws. An exception from one handler is thrown wrapped by reflection, and the rest of
        /// the list is not called.
        /// </summary>
        private void connection_ERROR(Exception exception)
        {
            object[] objs = new object[0];
            foreach (Method m in ErrorList)
            {
                m.method.Invoke(m.value, objs);
            }
        }

        private void connection_CLOSE()
        {
            object[] objs = new object[0];
            foreach (Method m in CloseList)
            {
                m.method.Invoke(m.value, objs);
            }
        }



        private void ConnectionConnected()
        {
            object[] objs = new object[0];
            foreach (Method m in ConnectList)
            {
                m.method.Invoke(m.value, objs);
            }
        }


        /// <summary>
        /// Pairs a marked method with the handler instance it is invoked on.
        /// </summary>
        private struct Method
        {
            public MethodInfo method;
            public object value;
        }
    }
}
