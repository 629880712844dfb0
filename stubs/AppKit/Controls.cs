// Stand-in for the host's AppKit (TELTATRO.AppKit): the application object, message boxes,
// commands, editors and the custom controls that the import dialogs use.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TELTATRO.CoreKit;
using TELTATRO.CommonInterfacesKit.SourceControl;

namespace TELTATRO.AppKit
{
	//! Where a caller that drives the program (a test) answers modals: it is handed each Dialog
	//! when it shows, and the text of each message box, and returns the answer (None: leave it
	//! open). Unset, modals run as usual.
	public static class ModalHost
	{
		public static Func<object, DialogResult> Answer;
	}

	public class Application
	{
		public static Application Shared { get; } = new Application ();

		public DialogResult RunModalEditor (Editor editor, Url url)
		{
			editor.Open (url);
			return editor.Run (null);
		}
	}

	public static class SharedStrings
	{
		public static string DialogCancel { get { return StringManager.Get (typeof (SharedStrings), 1, "Cancel"); } }
		public static string DialogClose { get { return StringManager.Get (typeof (SharedStrings), 2, "Close"); } }
	}

	//=====================================================================
	//! Formats a message and shows it in a message box.
	public class UserAssistent
	{
		Control mOwner;
		string mMessage = "";

		public UserAssistent () { }

		public UserAssistent (Control owner)
		{
			mOwner = owner;
		}

		public void Format (string format, params object[] args)
		{
			mMessage = string.Format (format, args);
		}

		public void ReportException () { Show (mMessage, MessageBoxIcon.Error); }
		public void ReportException (string message) { Show (message, MessageBoxIcon.Error); }
		public void ConfirmOK () { Show (mMessage, MessageBoxIcon.Information); }

		void Show (string message, MessageBoxIcon icon)
		{
			Dialog.OnUIThread (mOwner, () => ModalHost.Answer != null ? ModalHost.Answer (message)
				: MessageBox.Show (mOwner, message, System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, icon));
		}
	}

	//=====================================================================
	public class EditDeleteCommand { }

	public class CommandContext
	{
		public object Command { get; }
		public bool InUpdate { get; }
		public bool Enabled { get; set; }

		public CommandContext (object command, bool inUpdate)
		{
			Command = command;
			InUpdate = inUpdate;
		}
	}

	public enum DialogAllResult { OK, Cancel }

	//! A document window of the host.
	public class Editor : Dialog
	{
		public virtual void Open (Url url) { }

		//! Makes the listed files that exist writable; Cancel where one of them cannot be.
		public DialogAllResult TryCheckOut (UrlList files, CheckOutAction action)
		{
			foreach (Url url in files.Where (u => FileSystem.Shared.IsReadOnly (u)))
			{
				try { File.SetAttributes (url.ToString (), FileAttributes.Normal); }
				catch (Exception) { return DialogAllResult.Cancel; }
			}
			return DialogAllResult.OK;
		}
	}

	public static class CommandRouter
	{
		//! The editor that holds the control, or null.
		public static Editor FindEditor (Control c)
		{
			for (; c != null; c = c.Parent)
				if (c is Editor)
					return (Editor) c;
			return null;
		}
	}

	//! Runs its BackgroundJob on a worker thread and closes when it is done.
	public class ThreadProgressDialog : Dialog
	{
		public event EventHandler BackgroundJob;

		public ThreadProgressDialog ()
		{
			EnableBackgroundThread = true;
			Text = "Progress";
			Button cancel = new Button { Text = SharedStrings.DialogCancel, DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
			Controls.Add (cancel);
			CancelButton = cancel;
			ClientSize = new Size (300, 60);
		}

		protected override void OnDoBackgroundThreadTask (EventArgs e)
		{
			if (BackgroundJob != null)
				BackgroundJob (this, e);
		}

		protected override void OnBackgroundThreadFinished (EventArgs e)
		{
			CloseDialog (Aborted ? DialogResult.Cancel : DialogResult.OK);
		}
	}

	//=====================================================================
	public interface IOutputControl
	{
		void AppendLine (string tab, string line);
	}

	//! Tabs of output text, one per named output.
	public class OutputTabControl : TabControl, IOutputControl
	{
		public OutputTabControl ()
		{
			Tab ("Output");
		}

		TextBox Tab (string name)
		{
			TabPage page = TabPages [name];
			if (page == null)
			{
				page = new TabPage (name) { Name = name };
				page.Controls.Add (new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill });
				TabPages.Add (page);
			}
			return (TextBox) page.Controls [0];
		}

		public void AppendLine (string tab, string line)
		{
			Tab (tab).AppendText (line + Environment.NewLine);
		}

		public void WriteToFile (LogFile log)
		{
			foreach (TabPage page in TabPages)
				log.Lines.AddRange (page.Controls [0].Text.Split (new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
		}
	}

	public class CustomDataGridView : DataGridView
	{
		public bool AutoPatchHeaderCellsWithNonBreakingSpaces { get; set; }
		public bool AutoSelectOnRightClick { get; set; }
		public Color BorderColor { get; set; }
		public bool DisplayRowIndeces { get; set; }
		public bool HandleClipboardCommands { get; set; }
		public string ListValueColumn { get; set; }
		public bool RemoveRowsOnDelete { get; set; }
		public bool RemoveSelectedRowsOnDelete { get; set; }
		public StringFormat RowIndexFormat { get; set; }
		public int RowIndexFormatRightMargin { get; set; }
		public bool SupportsFind { get; set; }
		public bool SupportsReplace { get; set; }
		public bool SyncXml { get; set; }
		public string SyncXmlChild { get; set; }
		public bool SyncXmlFromChildValues { get; set; }
		public string SyncXmlRoot { get; set; }
		public bool WithinInit { get; set; }
	}

	//! The host's browser control. This stand-in does not render: it shows the text of what it
	//! is told to show, or the address of a file that holds no text.
	public class CustomWebBrowser : Panel
	{
		TextBox mView = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };
		Stream mDocumentStream;

		public Color BorderColor { get; set; }
		public Uri Url { get; set; }

		public CustomWebBrowser ()
		{
			Controls.Add (mView);
		}

		public string DocumentText
		{
			get { return mView.Text; }
			set { mView.Text = (value ?? "").TrimEnd ('\0'); }
		}

		public Stream DocumentStream
		{
			get { return mDocumentStream; }
			set
			{
				mDocumentStream = value;
				if (value != null)
					using (StreamReader reader = new StreamReader (value, Encoding.UTF8, true, 4096, true))
						DocumentText = reader.ReadToEnd ();
			}
		}

		public void Navigate (string path)
		{
			Url = new Uri (Path.GetFullPath (path));
			byte[] bytes = File.ReadAllBytes (path);
			DocumentText = bytes.Contains ((byte) 0) ? Url.LocalPath : Encoding.UTF8.GetString (bytes);
		}
	}
}

namespace TELTATRO
{
	//! The host's product branding: a "Branding.From" text in a string is replaced by the
	//! "Branding.To" text of the settings.
	public static class Branding
	{
		public static string GetBrandedString (string s)
		{
			string from = TELTATRO.CoreKit.Registry.GetString ("Branding.From", null);
			string to = TELTATRO.CoreKit.Registry.GetString ("Branding.To", null);
			return from == null || to == null ? s : s.Replace (from, to);
		}
	}
}
