// Stand-in for the host's CoreKit (TELTATRO.CoreKit): property bags, strings, execution context and logs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace TELTATRO.CoreKit
{
	public static class DialogPropertyPath
	{
		public const char Delimiter = '/';
	}

	//=====================================================================
	//! Named values that dialogs read from and write back to.
	public class PropertyBag
	{
		Dictionary<string, object> mValues = new Dictionary<string, object> ();
		char mDelimiter;

		public PropertyBag (char delimiter)
		{
			mDelimiter = delimiter;
		}

		public object this [string name]
		{
			get { object v; return mValues.TryGetValue (name, out v) ? v : null; }
			set { mValues [name] = value; }
		}

		public string GetString (string name)
		{
			object v = this [name];
			return v == null ? null : v.ToString ();
		}

		public bool GetBoolean (string name, bool defaultValue)
		{
			object v = this [name];
			if (v is bool)
				return (bool) v;
			bool b;
			return v != null && bool.TryParse (v.ToString (), out b) ? b : defaultValue;
		}
	}

	//=====================================================================
	//! Localized strings: this stand-in has no translations and returns the given text.
	public abstract class StringManager
	{
		public static string Get (Type scope, int id, string s) { return s; }
		public static string Get (StringList languages, Type scope, int id, string s) { return s; }
		public static string GetSL (Type scope, int id, string s) { return s; }
	}

	//=====================================================================
	//! Carries a job's log and its abort request between the UI and the worker.
	public class ExecContext
	{
		public static ExecContext Shared { get; } = new ExecContext ();

		public StringList Lines { get; } = new StringList ();
		public event Action<string> LineLogged;
		public object Win32RefWindow { get; set; }
		public Exception LastException { get; set; }
		public volatile bool Aborted;

		public void LogStandard (string format, params object[] args)
		{
			Add (args.Length == 0 ? format : string.Format (format, args));
		}

		public void LogException (LogEntry entry)
		{
			Add (entry.ToString ());
		}

		public void ThrowOnAborted ()
		{
			if (Aborted)
				throw new OperationCanceledException ();
		}

		void Add (string line)
		{
			lock (Lines)
				Lines.Add (line);
			Action<string> handler = LineLogged;
			if (handler != null)
				handler (line);
		}
	}

	public class LogEntry
	{
		public string Message { get; set; }
		public string Subsystem { get; set; }

		public override string ToString ()
		{
			return Subsystem == null ? Message : Subsystem + ": " + Message;
		}
	}

	public class LogEntryException : Exception
	{
		public LogEntry LogEntry { get; }

		public LogEntryException (LogEntry entry) : base (entry.Message)
		{
			LogEntry = entry;
		}
	}

	//=====================================================================
	//! A saved log: its description, date and lines, written as XML.
	public class LogFile
	{
		public const string Extension = "fllog";

		public DateTime Date { get; set; }
		public string Description { get; set; }
		public StringList Lines { get; } = new StringList ();

		public bool TrySaveWithUI (IUrl url, TELTATRO.AppKit.UserAssistent ua)
		{
			try
			{
				Directory.CreateDirectory (url.ToFolderPath ());
				using (XmlWriter w = XmlWriter.Create (url.ToString (), new XmlWriterSettings { Indent = true }))
				{
					w.WriteStartElement ("Log");
					w.WriteAttributeString ("Description", Description);
					w.WriteAttributeString ("Date", Date.ToString ("o"));
					foreach (string line in Lines)
						w.WriteElementString ("Line", line);
					w.WriteEndElement ();
				}
				return true;
			}
			catch (Exception x)
			{
				ua.ReportException (x.Message);
				return false;
			}
		}
	}
}
