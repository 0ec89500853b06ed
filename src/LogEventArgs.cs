/*
 * Defines log categories and the immutable record passed with each log event. The record renders
 * as one of two text lines: a bar-separated line with a timestamp, or a tab-separated line without
 * one. The static PrintTime setting chooses between them for every instance.
 */
using System;
using System.Diagnostics;
using System.Text;
using Peltaro.Text;

namespace Peltaro
{
	/// <summary>
	/// Most values are character codes that the log lines print through a (char) cast; the MsgBox
	/// members hold small integers that print as control characters.
	/// </summary>
	public enum LogCategory : int
	{
		Audit = 'A',
		Status = 'S',
		Progress = 'P',
		Information = 'I',
		Warning = 'W',
		Error = 'E',
		Exception = 'X',
		Fatal = 'F',

		MsgBoxOkCancel = 1,
		MsgBoxYesNo = 4,
		MsgBoxYesNoCancel = 3,
		MsgBoxRetryCancel = 5,
		MsgBoxAbortRetryIgnore = 2,

		Break = 'B',

		UnitTest = 'U',
		Trace = 'T',

		Enter = '+',
		Leave = '-',

		Todo = '.',

		Debug = 'D',
	}

	public delegate void LogEventHandler(object sender, LogEventArgs e);

	public class LogEventArgs : EventArgs
	{
		public readonly DateTime Timestamp;
		public readonly int Counter;
		public readonly LogCategory Category;
		public readonly string Namespace;
		public readonly string TypeName;
		public readonly string MethodName;
		public readonly string[] Messages;
		/// <summary>
		/// Static, so changing PrintTime changes ToString for every instance at once.
		/// </summary>
		private static bool printTime = false;

		[DebuggerStepThrough]
		public LogEventArgs
			(
			DateTime aTimestamp,
			int aCounter,
			LogCategory aCategory,
			string aNamespace,
			string aTypeName,
			string aMethodName,
			string[] someMessages
			)
		{
			Timestamp = aTimestamp;
			Counter = aCounter;
			Category = aCategory;
			Namespace = aNamespace;
			TypeName = aTypeName;
			MethodName = aMethodName;
			Messages = someMessages;
		}

		public string Logline
		{
			[DebuggerStepThrough]
			get
			{
				StringBuilder sb = new StringBuilder();
				// Produces "<date>|<time>|0042|W|" for Counter 42; D4 pads the counter to at least
				// four digits, so 12345 stays five digits.
				sb.AppendFormat("{0:yyyy-MM-dd|HH:mm:ss.fff}|{1:D4}|", Timestamp, Counter);
				sb.Append((char)this.Category);
				sb.Append('|');
				sb.Append(this.Namespace);
				sb.Append('|');
				sb.Append(this.TypeName);
				sb.Append('|');
				sb.Append(this.MethodName);
				if (null != Messages)
				{
					for (int i = 0; i < Messages.Length; i++)
					{
						sb.Append('|');
						// Each message goes through TextString.Escaped before it is placed between
						// bars.
						sb.Append(TextString.Escaped(Messages[i]));
					}
				}
				// The closing bar is written even when Messages is null or empty.
				sb.Append('|');
				return sb.ToString();
			}
		}

		public static bool PrintTime
		{
			get { return printTime; }
			set { printTime = value; }
		}

		[DebuggerStepThrough]
		public override string ToString()
		{
			if (printTime)
				return this.Logline;

			{
				StringBuilder sb = new StringBuilder();
				// Produces, for example, "0042\tW\tns.Type.Method\t|m1|m2|"; with no messages the
				// line ends in "\t|".
				sb.AppendFormat("{0:D4}", Counter);
				sb.Append('\t');
				sb.Append((char)this.Category);
				sb.Append('\t');
				sb.Append(this.Namespace);
				sb.Append('.');
				sb.Append(this.TypeName);
				sb.Append('.');
				sb.Append(this.MethodName);
				sb.Append('\t');
				sb.Append('|');
				if (null != Messages)
				{
					for (int i = 0; i < Messages.Length; i++)
					{
						sb.Append(TextString.Escaped(Messages[i]));
						sb.Append('|');
					}
				}
				return sb.ToString();
			}
		}
	}
}
