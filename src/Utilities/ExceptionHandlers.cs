/*
 * Forwards unhandled AppDomain exceptions and exception-level Unity log messages to
 * JeopardyLogger.UnhandledException. Register and Unregister add and remove both handlers.
 */
using UnityEngine;
using System;

namespace Utilities {
    public static class ExceptionHandlers {
        /* Call this like so: ExceptionHandlers.Register(); */
        public static void Register() {
            // Each call to Register adds the handlers again, so two calls report each exception
            // twice.
            AppDomain.CurrentDomain.UnhandledException += HandleException;
            Application.logMessageReceived += HandleLog;
        }

        public static void Unregister() {
            AppDomain.CurrentDomain.UnhandledException -= HandleException;
            Application.logMessageReceived -= HandleLog;
        }

        private static void HandleException(object sender, UnhandledExceptionEventArgs eArgs) {
            // AppDomain exceptions go through the same filter as log messages, and only their
            // message is sent.
            var exception = (Exception)eArgs.ExceptionObject;
            HandleLog(exception.Message, exception.StackTrace, LogType.Exception);
        }

        private static void HandleLog(string message, string stackTraceString, LogType type) {
            // Errors, warnings and every other log type are ignored.
            if (type != LogType.Exception) return;

            JeopardyLogger.UnhandledException(message);
        }


    }
}
