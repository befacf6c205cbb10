// Stand-in for the maker's Lornevia.CommonAndInterfaces message log (the real library is not available).
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility.Logging
{
    /// <summary>
    /// Keeps every message logged, with its kind, and raises MessageLogged for each, so an alarm
    /// display can list them. Safe to call from any thread.
    /// </summary>
    public static class MsgLog
    {
        private static readonly List<KeyValuePair<string, MessageType>> LoggedMessages = new List<KeyValuePair<string, MessageType>>();

        /// <summary>
        /// Raised on the logging thread with the text and the kind.
        /// </summary>
        public static event Action<string, MessageType> MessageLogged;

        /// <summary>
        /// A copy of the messages logged so far, oldest first.
        /// </summary>
        public static KeyValuePair<string, MessageType>[] Messages
        {
            get
            {
                lock (LoggedMessages)
                {
                    return LoggedMessages.ToArray();
                }
            }
        }

        public static void LogDebugMessage(string text)
        {
            Log(text, MessageType.Debug);
        }

        public static void LogExMessage(string text, Exception exception)
        {
            LogExMessage(text, exception, MessageType.Error);
        }

        public static void LogExMessage(string text, Exception exception, MessageType messageType)
        {
            LogExMessage(text, exception, messageType, false);
        }

        /// <summary>
        /// The exception's message is added to the text; with withStackTrace the whole exception.
        /// </summary>
        public static void LogExMessage(string text, Exception exception, MessageType messageType, bool withStackTrace)
        {
            Log(text + (withStackTrace ? exception.ToString() : exception.Message), messageType);
        }

        private static void Log(string text, MessageType messageType)
        {
            lock (LoggedMessages)
            {
                LoggedMessages.Add(new KeyValuePair<string, MessageType>(text, messageType));
            }
            MessageLogged?.Invoke(text, messageType);
        }
    }
}
