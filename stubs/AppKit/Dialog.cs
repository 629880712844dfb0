// Stand-in for the host's AppKit (TELTATRO.AppKit): the dialog base class. A control named
// "sync_attribute_X" holds the property bag value "attribute_X"; pages are Dialogs shown inside a
// WizardDialog.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
	public class Dialog : Form
	{
		Dictionary<Control, Dictionary<string, object>> mControlProperties = new Dictionary<Control, Dictionary<string, object>> ();
		UserAssistent mUA;
		bool mInitialized;
		volatile bool mBackgroundRunning;
		internal WizardDialog mWizard;

		public string HelpSystemCSHID { get; set; }
		public PropertyBag PropertyBag { get; set; }
		public PropertyBag AcceptPropertyBag { get; set; }
		public bool PreviewMode { get; set; }
		public IUrl TempUrl { get; set; }
		public IUrl TempUrl2 { get; set; }
		public int InSetControl { get; set; }
		public bool EnableBackgroundThread { get; set; }
		public bool Aborted { get; set; }
		public bool UserAborted { get; set; }
		public ExecContext ExecContext { get; } = new ExecContext ();

		public UserAssistent UA
		{
			get { return mUA ?? (mUA = new UserAssistent (this)); }
		}

		//! The wizard this dialog is a page of; null for a dialog of its own.
		public WizardDialog WizardDialog
		{
			get { return mWizard; }
		}

		public Dialog RootDialog
		{
			get { return mWizard == null ? this : mWizard.RootDialog; }
		}

		public virtual IOutputControl OutputControl { get { return null; } }
		public virtual ProgressBar ProgressBar { get { return null; } }
		public virtual ProgressBar ProgressBar2 { get { return null; } }

		public DialogResult Run (Control owner)
		{
			return OnUIThread (owner, () => ShowDialog (owner));
		}

		//! Called from a worker thread, runs the call on the thread of the owner, or else of an
		//! open form, and hands back its result: forms are shown on the UI thread only.
		internal static T OnUIThread<T> (Control owner, Func<T> call)
		{
			Control ui = owner != null && owner.IsHandleCreated ? owner : System.Windows.Forms.Application.OpenForms.Cast<Form> ().FirstOrDefault (f => f.IsHandleCreated);
			return ui != null && ui.InvokeRequired ? (T) ui.Invoke (call) : call ();
		}

		//=================
		// Calls into the dialog

		public virtual void InitLocalizedStrings () { }
		protected virtual void OnDialogInit (EventArgs e) { LoadControls (RootDialog.PropertyBag, true); }
		protected virtual void OnDialogVisible (EventArgs e) { }
		protected virtual void OnDialogActivated (EventArgs e) { }
		protected virtual void OnUpdateUI (Control c) { }
		protected virtual void OnSelectedIndexChanged (Control c) { }
		protected virtual bool OnControlClicked (Control c) { return false; }
		protected virtual void OnLoadInitialRegistryItems (Control c)
		{
			if (IsSet (c, "saveitems") && c is ComboBox)
				SetItems ((ComboBox) c, new StringList (Registry.GetString (RegistryKey (c, "items"), "").Split (new[] { '|' }, StringSplitOptions.RemoveEmptyEntries)));
		}
		protected virtual void OnDoBackgroundThreadTask (EventArgs e) { }
		protected virtual void OnBackgroundThreadFinished (EventArgs e) { }
		public virtual bool OnCommand (CommandContext cc) { return false; }
		public virtual object GetDefaultValue (Control c) { return null; }

		//! The base saves the dialog's controls into the root property bag.
		protected virtual void OnValidateInput (CancelEventArgs e)
		{
			if (RootDialog.PropertyBag != null)
				SaveToPropertyBag (RootDialog.PropertyBag);
		}

		public virtual void OnAddDataGridRow (DataGridView view, object value, string ui)
		{
			AddRow (view, ui).Tag = value.ToString ();
		}

		internal bool IsInitialized
		{
			get { return mInitialized; }
		}

		internal void InitDialog ()
		{
			if (mInitialized)
				return;
			mInitialized = true;
			foreach (Control c in AllControls (this))
				HookControl (c);
			InitLocalizedStrings ();
			OnDialogInit (EventArgs.Empty);
		}

		internal void ShowAsCurrent ()
		{
			OnDialogVisible (EventArgs.Empty);
			OnDialogActivated (EventArgs.Empty);
			OnUpdateUI (null);
		}

		internal bool ValidateInput ()
		{
			CancelEventArgs e = new CancelEventArgs ();
			OnValidateInput (e);
			return !e.Cancel;
		}

		protected override void OnLoad (EventArgs e)
		{
			base.OnLoad (e);
			InitDialog ();
		}

		protected override void OnShown (EventArgs e)
		{
			base.OnShown (e);
			if (mWizard != null)
				return;
			ShowAsCurrent ();
			if (EnableBackgroundThread)
				StartBackgroundThread ();
			else
				AskModal ();
		}

		void AskModal ()
		{
			if (ModalHost.Answer != null && !IsDisposed && Visible)
			{
				DialogResult r = ModalHost.Answer (this);
				if (r != DialogResult.None && !IsDisposed)
					CloseDialog (r);
			}
		}

		protected override void OnFormClosing (FormClosingEventArgs e)
		{
			base.OnFormClosing (e);
			if (mBackgroundRunning)
			{
				// Cancel during the job asks the job to stop; the dialog stays until it has.
				e.Cancel = true;
				DialogResult = DialogResult.None;
				Aborted = UserAborted = ExecContext.Aborted = true;
			}
			else if (DialogResult == DialogResult.OK && !ValidateInput ())
			{
				e.Cancel = true;
				DialogResult = DialogResult.None;
			}
		}

		protected override bool ProcessCmdKey (ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Delete)
			{
				CommandContext update = new CommandContext (new EditDeleteCommand (), true);
				if (OnCommand (update) && update.Enabled && OnCommand (new CommandContext (update.Command, false)))
					return true;
			}
			return base.ProcessCmdKey (ref msg, keyData);
		}

		public void UpdateUI ()
		{
			OnUpdateUI (null);
		}

		public virtual void UpdateUITree (Control c)
		{
			OnUpdateUI (c);
		}

		void HookControl (Control c)
		{
			// Changes made while InSetControl is raised are the program's own and raise no calls.
			EventHandler changed = (s, e) => { if (InSetControl == 0) { OnSelectedIndexChanged (c); OnUpdateUI (c); } };
			EventHandler updated = (s, e) => { if (InSetControl == 0) OnUpdateUI (c); };
			if (c is Button)
				c.Click += (s, e) => OnControlClicked (c);
			else if (c is ComboBox)
				((ComboBox) c).SelectedIndexChanged += changed;
			else if (c is DataGridView)
				((DataGridView) c).SelectionChanged += changed;
			else if (c is CheckBox)
				((CheckBox) c).CheckedChanged += updated;
			if (c is ComboBox || c is TextBox)
				c.TextChanged += updated;
		}

		internal static IEnumerable<Control> AllControls (Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				if (c is Dialog)
					continue;
				yield return c;
				foreach (Control child in AllControls (c))
					yield return child;
			}
		}

		//=================
		// Property bag

		static string AttributeName (Control c)
		{
			return c.Name.StartsWith ("sync_") ? c.Name.Substring (5) : null;
		}

		string RegistryKey (Control c, string what)
		{
			return GetType ().Name + "." + c.Name + "." + what;
		}

		void LoadControls (PropertyBag bag, bool withDefaults)
		{
			foreach (Control c in AllControls (this).Where (c => AttributeName (c) != null).ToList ())
			{
				if (withDefaults)
					OnLoadInitialRegistryItems (c);
				object value = bag == null ? null : bag [AttributeName (c)];
				if (value == null && withDefaults)
				{
					if (IsSet (c, "savevalue"))
						value = Registry.GetString (RegistryKey (c, "value"), null);
					if (value == null)
						value = GetDefaultValue (c);
				}
				if (value != null)
					SetControl (c, value);
			}
		}

		public virtual void ReloadFromPropertyBag (PropertyBag bag)
		{
			if (mInitialized)
				LoadControls (bag, false);
		}

		public void SaveToPropertyBag (PropertyBag bag)
		{
			foreach (Control c in AllControls (this).Where (c => AttributeName (c) != null))
			{
				bag [AttributeName (c)] = GetControlValue (c);
				if (IsSet (c, "savevalue"))
					Registry.Set (RegistryKey (c, "value"), GetControlString (c));
				if (IsSet (c, "saveitems") && c is ComboBox && c.Text.Length > 0)
				{
					StringList items = GetList (c);
					items.Remove (c.Text);
					items.Insert (0, c.Text);
					Registry.Set (RegistryKey (c, "items"), string.Join ("|", items));
				}
			}
		}

		//! Writes the control's value into the root dialog's accept property bag.
		public void RunOperation (Control c)
		{
			RunOperation (AttributeName (c), GetControlValue (c), null);
		}

		public void RunOperation (string name, object value, string description)
		{
			if (RootDialog.AcceptPropertyBag != null)
				RootDialog.AcceptPropertyBag [name] = value;
		}

		public void SetControlProperty (Control c, string name, object value)
		{
			if (!mControlProperties.ContainsKey (c))
				mControlProperties [c] = new Dictionary<string, object> ();
			mControlProperties [c] [name] = value;
		}

		object GetControlProperty (Control c, string name)
		{
			object v = null;
			if (mControlProperties.ContainsKey (c))
				mControlProperties [c].TryGetValue (name, out v);
			return v;
		}

		bool IsSet (Control c, string name)
		{
			return true.Equals (GetControlProperty (c, name));
		}

		//! The delimiter that joins a value list's items in the property bag.
		string Delimiter (Control c)
		{
			return (string) GetControlProperty (c, "delimiter") ?? "|";
		}

		object GetControlValue (Control c)
		{
			if (c is CheckBox)
				return ((CheckBox) c).Checked;
			if (c is DataGridView)
				return string.Join (Delimiter (c), GetList (c));
			return c.Text;
		}

		public string GetControlString (Control c)
		{
			object v = GetControlValue (c);
			return v == null ? "" : v.ToString ();
		}

		public void SetControl (Control c, object value)
		{
			InSetControl++;
			try
			{
				if (c is CheckBox)
					((CheckBox) c).Checked = value is bool ? (bool) value : string.Equals (value.ToString (), "true", StringComparison.OrdinalIgnoreCase);
				else if (c is DataGridView)
					AddList (c, new StringList (value.ToString ().Split (new[] { Delimiter (c) }, StringSplitOptions.RemoveEmptyEntries)), true);
				else
					c.Text = value.ToString ();
			}
			finally
			{
				InSetControl--;
			}
		}

		public StringList GetList (Control c)
		{
			StringList list = new StringList ();
			if (c is DataGridView)
			{
				foreach (DataGridViewRow row in ((DataGridView) c).Rows)
					list.Add ("rowTag".Equals (GetControlProperty (c, "valueColumn")) ? (string) row.Tag : row.Cells [0].Value + "");
			}
			else if (c is ComboBox)
				list.AddRange (((ComboBox) c).Items.Cast<object> ().Select (o => o.ToString ()));
			return list;
		}

		public void AddList (Control c, StringList list, bool clear)
		{
			InSetControl++;
			if (c is DataGridView)
			{
				DataGridView view = (DataGridView) c;
				if (clear)
					view.Rows.Clear ();
				foreach (string s in list)
					OnAddDataGridRow (view, s, s);
			}
			else if (c is ComboBox)
			{
				StringList items = clear ? new StringList () : GetList (c);
				items.AddRange (list.Where (s => !items.Contains (s)).ToList ());
				SetItems ((ComboBox) c, items);
			}
			InSetControl--;
		}

		static void SetItems (ComboBox combo, StringList items)
		{
			string text = combo.Text;
			combo.Items.Clear ();
			combo.Items.AddRange (items.ToArray ());
			combo.Text = text;
		}

		public DataGridViewRow AddRow (DataGridView view, string text)
		{
			DataGridViewRow row = view.Rows [view.Rows.Add ()];
			row.Cells [0].Value = text;
			return row;
		}

		public int GetFirstSelectedRowIndex (DataGridView view)
		{
			return view.SelectedRows.Count == 0 ? -1 : view.SelectedRows.Cast<DataGridViewRow> ().Min (r => r.Index);
		}

		//=================
		// Validation

		bool Refuse (Control c, string message)
		{
			UA.ReportException (message);
			ShowValidationError (c);
			return false;
		}

		public void ShowValidationError (Control c)
		{
			c.Focus ();
		}

		public bool ValidateFileName (Control c, string label, bool allowEmpty)
		{
			string s = GetControlString (c);
			if (s.Length == 0)
				return allowEmpty || Refuse (c, string.Format ("{0}: please enter a name.", label));
			if (s.IndexOfAny ("\\/:*?\"<>|".ToCharArray ()) >= 0 || s.Trim ('.').Length == 0)
				return Refuse (c, string.Format ("{0}: \"{1}\" is not a legal name.", label, s));
			return true;
		}

		public bool ValidatePath (Control c, string label, bool allowEmpty)
		{
			string s = GetControlString (c);
			if (s.Length == 0)
				return allowEmpty || Refuse (c, string.Format ("{0}: please enter a folder.", label));
			if (s.IndexOfAny ("*?\"<>|".ToCharArray ().Concat (Path.GetInvalidPathChars ()).ToArray ()) >= 0 || !Path.IsPathRooted (s))
				return Refuse (c, string.Format ("{0}: \"{1}\" is not a legal path.", label, s));
			return true;
		}

		public bool ValidateExistingFile (Control c, bool allowEmpty, string label)
		{
			string s = GetControlString (c);
			if (s.Length == 0)
				return allowEmpty || Refuse (c, string.Format ("{0}: please enter a file.", label));
			if (!File.Exists (s))
				return Refuse (c, string.Format ("{0}: the file \"{1}\" does not exist.", label, s));
			return true;
		}

		//! Appends a number to the name until no file or folder of that name is in the folder.
		public void GenerateAndSetUniqueFile (ComboBox name, ComboBox folder, IUrl defaultFolder)
		{
			IUrl parent = folder.Text.Trim ().Length > 0 ? new Url (folder.Text) : defaultFolder;
			string stem = name.Text.Trim ().TrimEnd ("0123456789".ToCharArray ());
			for (int i = 1; ; i++)
			{
				IUrl candidate = parent.AddFile (stem + i);
				if (!candidate.DoesFileExist () && !candidate.DoesDirectoryExist ())
				{
					SetControl (name, stem + i);
					return;
				}
			}
		}

		//! A row of OK and Cancel at the bottom of a stand-in's own dialog.
		internal void AddOkCancelButtons ()
		{
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
			Button cancel = new Button { Text = SharedStrings.DialogCancel, DialogResult = DialogResult.Cancel };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.AddRange (new Control[] { cancel, ok });
			Controls.Add (buttons);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		//=================
		// File dialogs and previews

		public void RestoreFileDialog (FileDialog dlg, string key)
		{
			string folder = Registry.GetString ("FileDialog." + key, null);
			if (folder != null && Directory.Exists (folder))
				dlg.InitialDirectory = folder;
		}

		public void StoreFileDialog (FileDialog dlg, string key)
		{
			if (!string.IsNullOrEmpty (dlg.FileName))
				Registry.Set ("FileDialog." + key, Path.GetDirectoryName (dlg.FileName));
		}

		public void AddFilterExtension (FileDialog dlg, string description, string extension)
		{
			string entry = string.Format ("{0} (*.{1})|*.{1}", description, extension);
			dlg.Filter = string.IsNullOrEmpty (dlg.Filter) ? entry : dlg.Filter + "|" + entry;
		}

		public static Stream GetEmptyPreviewStream ()
		{
			return HtmlStream ("");
		}

		public Stream GetPreviewStream (string text)
		{
			return HtmlStream ("<p>" + TELTATRO.XmlKit.XmlNodeCreator.ToXmlText (text) + "</p>");
		}

		static Stream HtmlStream (string body)
		{
			return new MemoryStream (Encoding.UTF8.GetBytes ("<html><body>" + body + "</body></html>"));
		}

		//! Puts the two controls side by side in a split container where they stood.
		public void WrapInVerticalSplitter (Control left, Control right)
		{
			Rectangle bounds = Rectangle.Union (left.Bounds, right.Bounds);
			SplitContainer split = new SplitContainer ();
			split.Bounds = bounds;
			split.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			split.SplitterDistance = left.Width;
			left.Parent.Controls.Add (split);
			left.Dock = right.Dock = DockStyle.Fill;
			split.Panel1.Controls.Add (left);
			split.Panel2.Controls.Add (right);
		}

		//=================
		// Background thread

		void StartBackgroundThread ()
		{
			mBackgroundRunning = true;
			// Asked before the job starts, so that a Cancel here stops it at its first check.
			AskModal ();
			ExecContext.Win32RefWindow = this;
			ExecContext.LineLogged += line => BeginInvoke ((Action) (() => Log ("Output", line)));
			Thread worker = new Thread (() => {
				try
				{
					OnDoBackgroundThreadTask (EventArgs.Empty);
				}
				catch (Exception x)
				{
					ExecContext.LastException = x;
					ExecContext.LogStandard ("{0}", x.Message);
				}
				finally
				{
					BeginInvoke ((Action) BackgroundThreadFinished);
				}
			});
			worker.IsBackground = true;
			worker.Start ();
		}

		void BackgroundThreadFinished ()
		{
			mBackgroundRunning = false;
			OnBackgroundThreadFinished (EventArgs.Empty);
			AskModal ();
		}

		public void Log (string tab, string message)
		{
			if (OutputControl != null)
				OutputControl.AppendLine (tab, message);
		}

		public void SetProgress (int value, int maximum)
		{
			SetProgress (ProgressBar, value, maximum);
		}

		public void SetProgress2 (int value, int maximum)
		{
			SetProgress (ProgressBar2, value, maximum);
		}

		static void SetProgress (ProgressBar bar, int value, int maximum)
		{
			if (bar != null)
			{
				bar.Maximum = Math.Max (maximum, 0);
				bar.Value = Math.Min (Math.Max (value, 0), bar.Maximum);
			}
		}

		public void MakeCancelButtonCloseButton ()
		{
			if (CancelButton is Button)
				((Button) CancelButton).Text = SharedStrings.DialogClose;
		}

		public void EnableCancelButton (bool enable)
		{
			if (CancelButton is Button)
				((Button) CancelButton).Enabled = enable;
		}

		public void CloseDialog (DialogResult result)
		{
			DialogResult = result;
			if (!Modal)
				Close ();
		}
	}
}
