/*
 * Logging contract taking either an exception or an error message string.
 */
using System;

namespace MVC.Logger
{
    public interface ILogger
    {
        void Exception(Exception exception);
        void Error(string message);
    }
}
