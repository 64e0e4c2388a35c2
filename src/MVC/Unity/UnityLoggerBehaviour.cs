/*
 * Implements ILogger as a component by passing messages, errors and exceptions to Debug.Log,
 * Debug.LogError and Debug.LogException.
 */
using System;
using MVC.Logger;
using UnityEngine;

namespace MVC.Unity
{
    public class UnityLoggerBehaviour : MonoBehaviour, ILogger
    {
        public void Log(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        public void Exception(Exception exception)
        {
            UnityEngine.Debug.LogException(exception);
        }

        public void Error(string message)
        {
            UnityEngine.Debug.LogError(message);
        }
    }
}
