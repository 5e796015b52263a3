/*
 * Routes the Trello library's log calls to the Unity console. Debug and info messages are filled
 * in with string.Format and prefixed with their level. Error logs the exception and does not
 * rethrow it.
 */
using System;
using Manatee.Trello.Contracts;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class TrelloLog : ILog
    {
        public void Debug(string message, params object[] parameters)
        {
            string finalMessage = string.Format(message, parameters);
            UnityEngine.Debug.Log("DEBUG: " + finalMessage);
        }

        public void Error(Exception e, bool shouldThrow = true)
        {
            UnityEngine.Debug.LogException(e);
        }

        public void Info(string message, params object[] parameters)
        {
            string finalMessage = string.Format(message, parameters);
            UnityEngine.Debug.Log("INFO: " + finalMessage);
        }
    }
}
