/*
 * Sends debug, warning and error messages to a settable delegate, or to the console with a prefix
 * when no delegate is set. Each method first compares `Level` with its own level. Debug messages
 * must also pass the `Silent` flag and a per-`LogName` switch. Warnings and errors ignore both of
 * those.
 */
using System;
using System.Collections.Generic;

namespace Handelabra.Sentinels.Engine
{
	public static class Log
	{

        /// <summary>
        /// Goes through every `LogName` value via `ToggleLogName`. That indexer set also adds names
        /// the starting table lacks, so afterwards any name can be looked up.
        /// </summary>
        public static void ToggleAllLogs(bool toggle)
        {
            foreach (var name in GenericEnumerationExtensions.GetEnumerable<LogName>())
            {
                Log.ToggleLogName(name, toggle);
            }
        }

		public static LogLevel Level = LogLevel.Debug;

        public static bool Silent = false;

		public static LoggerDelegate DebugDelegate;
		public static LoggerDelegate ErrorDelegate;
		public static LoggerDelegate WarningDelegate;

        /// <summary>
        /// Holds the switch for each `LogName` used by `Debug`. `Debug` and `IsLogNameEnabled` read
        /// it with the indexer, so a name missing here throws until `ToggleLogName` adds it.
        /// </summary>
        static Dictionary<LogName, bool> _logToggles = new Dictionary<LogName, bool>
        {
            {LogName.Default, true},
            {LogName.InitiatedAction, false},
            {LogName.InitiatedDamage, true},
            {LogName.MegaComputer, false},
            {LogName.Pretend, false},
            {LogName.ResolvedAction, true},
            {LogName.VeryVerboseDebugging, false},
            {LogName.AutoDecide, false},
            {LogName.BacklashField, false},
            {LogName.Profiling, false},
            {LogName.FastCoroutines, false},
            {LogName.TriggerManager, false},
            {LogName.StatusEffect, true},
            {LogName.PromoCards, true},
            {LogName.TriggerManagerRedirect, false},
            {LogName.ActionInfo, false},
        };

		public static void Debug(string message)
		{
			Debug(LogName.Default, message);
		}

		public static void Debug(LogName name, string message)
		{
			// The conditions short-circuit, so the toggle lookup is reached only when `Level` and
			// `Silent` already allow output.
			if (Level <= LogLevel.Debug && !Silent && _logToggles[name])
			{
				if (DebugDelegate != null)
				{
					DebugDelegate(message);
				}
				else
				{
					Console.WriteLine("DEBUG: " + message);
				}
			}
		}

		public static void Error(string message)
		{
			if (Level <= LogLevel.Error)
			{
				if (ErrorDelegate != null)
				{
					ErrorDelegate(message);
				}
				else
				{
					Console.WriteLine("ERROR: " + message);
				}
			}
		}

        public static bool IsLogNameEnabled(LogName name)
        {
            return _logToggles[name];
        }

        public static void ToggleLogName(LogName name, bool toggle)
        {
            _logToggles[name] = toggle;
        }

		public static void Warning(string message)
		{
            if (Level <= LogLevel.Warning)
			{
				if (WarningDelegate != null)
				{
					WarningDelegate(message);
				}
				else
				{
					Console.WriteLine("WARNING: " + message);
				}
			}
		}
	}
}
