/*
 * Static relay that passes server log lines and progress percentages to whatever handlers are
 * installed; with no handler set, reports are dropped.
 */
using System;

namespace ss
{
	class LogBus
	{
		public static Action<string> MessageHandler { get; set; }

		public static Action<int> ProgressHandler { get; set; }

		public static void ReportMessage (string message, params object[] args)
		{
			// Formats the message with args, prefixes the local time and appends a newline, so
			// each message forms its own line.
			MessageHandler?.Invoke ($"{DateTime.Now}: {string.Format(message, args)}{Environment.NewLine}");
		}

		public static void ReportProgress (int progress)
		{
			ProgressHandler?.Invoke (progress);
		}
	}
}
