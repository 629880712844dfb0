/*
 * Runs queued test bodies one after another on a single background STA thread and stands in for
 * the user at modal dialogs. Show hands the dialog to that thread, answers its modals through
 * ModalHost.Answer, waits for it to close and rethrows any error caught there. Messages is static
 * state shared by all tests and is cleared at the start of each Show.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TELTATRO.AppKit;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace DitaImportTests
{
	//! Runs test bodies on one UI thread and answers the modals that they open.
	public static class Ui
	{
		static readonly BlockingCollection<Action> mQueue = new BlockingCollection<Action> ();
		public static readonly List<string> Messages = new List<string> ();

		static Ui ()
		{
			Environment.SetEnvironmentVariable ("XDG_CONFIG_HOME", NewFolder ());
			Thread t = new Thread (() => { foreach (Action a in mQueue.GetConsumingEnumerable ()) a (); });
			t.IsBackground = true;
			// Windows Forms modal dialogs and pickers need a single-threaded apartment.
			t.SetApartmentState (ApartmentState.STA);
			t.Start ();
		}

		public static string NewFolder ()
		{
			string path = Path.Combine (Path.GetTempPath (), "ditatest-" + Guid.NewGuid ().ToString ("N"));
			Directory.CreateDirectory (path);
			return path;
		}

		//! Shows the dialog modally on the UI thread; body runs once it is shown, others answers
		//! every other modal (message box texts are recorded in Messages and answered OK).
		public static void Show (Dialog dialog, Func<DialogResult> body, Func<object, DialogResult> others = null)
		{
			Exception error = null;
			using (ManualResetEventSlim done = new ManualResetEventSlim ())
			{
				mQueue.Add (() => {
					Messages.Clear ();
					bool ran = false;
					ModalHost.Answer = o => {
						if (o is string) { Messages.Add ((string) o); return DialogResult.OK; }
						// Only the first answer for the dialog itself runs body; a body exception
						// is kept, and Cancel closes the dialog.
						if (o == dialog && !ran) { ran = true; try { return body (); } catch (Exception x) { error = x; return DialogResult.Cancel; } }
						return others == null ? DialogResult.Cancel : others (o);
					};
					// Run blocks until the dialog closes; a body error wins over one from Run, and
					// the finally always wakes the waiting test thread.
					try { dialog.Run (null); }
					catch (Exception x) { error = error ?? x; }
					finally { ModalHost.Answer = null; dialog.Dispose (); done.Set (); }
				});
				Assert.True (done.Wait (TimeSpan.FromMinutes (2)), "the dialog did not close");
			}
			if (error != null)
				throw new Exception ("failed on the UI thread", error);
		}

		public static T Find<T> (Control root, string name) where T : Control
		{
			// Searches all descendants; First throws when no control has the name.
			return (T) root.Controls.Find (name, true).First ();
		}

		public static void Click (Control root, string name)
		{
			Find<Button> (root, name).PerformClick ();
		}

		//! Answers the next file or folder picker of Windows Forms that opens with the path.
		public static void AnswerPicker (string path)
		{
			// Call this on the UI thread before opening the picker: the ticks then run inside the
			// picker's modal loop, polling every 50 ms.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
			timer.Tick += (s, e) => {
				Form form = System.Windows.Forms.Application.OpenForms.Cast<Form> ().FirstOrDefault (f => f.GetType ().Name == "DialogForm");
				if (form == null)
					return;
				timer.Stop ();
				// These field names are private members of the Windows Forms implementation in
				// use; a missing one makes the lookup throw.
				object dlg = Field (form, form.GetType (), "owner");
				if (dlg is FileDialog)
				{
					((ComboBox) Field (dlg, typeof (FileDialog), "fileNameComboBox")).Text = path;
					((Button) Field (dlg, typeof (FileDialog), "openSaveButton")).PerformClick ();
				}
				else
				{
					typeof (FolderBrowserDialog).GetField ("selectedPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue (dlg, path);
					((Button) Field (dlg, typeof (FolderBrowserDialog), "okButton")).PerformClick ();
				}
			};
			timer.Start ();
		}

		static object Field (object o, Type type, string name)
		{
			return type.GetField (name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue (o);
		}
	}
}
