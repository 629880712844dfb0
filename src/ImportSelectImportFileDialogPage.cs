/*
 * Lets the user pick a previously saved DITA import data file and, when moving forward, loads it
 * and hands it to the root wizard dialog. The button opens a file dialog filtered to the
 * "flimpdita" extension, writes the chosen path into the combo box and refreshes the UI. Each
 * activation sets the wizard subheading and makes "SourceFiles" the next page. Validation does
 * nothing extra when the wizard goes back or closes. Otherwise it requires an existing file, loads
 * it into a CatapultImportDitaFile and, on success, stores it on the root dialog through
 * IDitaImportDialog; a failed load cancels the move.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.ComponentModel;  
using TELTATRO;
using TELTATRO.AppKit;
using TELTATRO.CatapultDitaImportKit;
using TELTATRO.CatapultDitaImportStylesEditorKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;  
using S = TELTATRO.CatapultDitaImportUserInterfaceKit.StringResources;
using TELTATRO.FileBrowserKit;
using TELTATRO.ReplicatedFileSystemKit;
using TELTATRO.SharePointKit;
using TELTATRO.XmlFormatKit;
using TELTATRO.XmlKit;
using TELTATRO.XmlStylesEditorKit;
using TELTATRO.XmlStylesKit;

namespace TELTATRO.CatapultDitaImportUserInterfaceKit {
//  ImportSelectImportFileDialogPage  ImportSelectImportFileDialogPage  ImportSelectImportFileDialogPage

public class ImportSelectImportFileDialogPage : Dialog {

  /// <summary>
  /// Disposed in Dispose only when it is not null; InitializeComponent here never assigns it.
  /// </summary>
  private System.ComponentModel.IContainer components;
  private System.Windows.Forms.Button mPickSource;
  /// <summary>
  /// Holds the path of the chosen import data file; both the button handler and validation read or
  /// write it through the base class helpers.
  /// </summary>
  private System.Windows.Forms.ComboBox sync_attribute_ImportDocument;
  private System.Windows.Forms.Label label1;

  public ImportSelectImportFileDialogPage () : base ()
    {
    InitializeComponent();
    // Must follow InitializeComponent, because the combo box does not exist until that call
    // creates it.
    SetControlProperty(this.sync_attribute_ImportDocument,"saveitems",true);
    }

  public override void InitLocalizedStrings()
    {
    base.InitLocalizedStrings();
    // Localized texts replace the designer defaults set in InitializeComponent; each lookup has a
    // numeric id and an English fallback.
    this.mPickSource.Text = S.Get(41, "Saved Import Data...");
    this.label1.Text = S.Get(42, "Click \"Saved Import Data...\" to import a project using previously selected data or click \"Next\" to start from scratch.");
    this.Text = S.Get(43, "Import File");
    }

  // TheCommand

  protected override bool OnControlClicked ( Control c )
    {
    // Returning true marks the click as handled, so the base class does not also process the
    // button.
    if (c == this.mPickSource)
      {
      OpenFileDialog dlg = null;
      try
        {
        dlg = new OpenFileDialog();
        // Restore and Store use the same key, so the dialog reopens where it was last left; Store
        // runs even when the user cancels.
        RestoreFileDialog(dlg,"ImportDitaWizardImportDoc");
        AddFilterExtension(dlg,Branding.GetBrandedString(S.Get(37, "Flare DITA Import Data")),"flimpdita");
        dlg.Multiselect = false;
        DialogResult res = dlg.ShowDialog();
        StoreFileDialog(dlg,"ImportDitaWizardImportDoc");
        if (res == DialogResult.OK)
          {
          // The path goes into the combo box first so that the following UI refresh sees the new
          // value.
          SetControl(this.sync_attribute_ImportDocument,dlg.FileName);
          OnUpdateUI(null);
          }
        }
      finally
        {
        // The finally block disposes the dialog even when ShowDialog or the restore and store
        // calls throw.
        if (dlg != null)
          dlg.Dispose();
        }
      return true;
      }
    return base.OnControlClicked(c);
    }
    
  // TheDialog

  protected override void OnDialogActivated ( EventArgs e )
    {
    base.OnDialogActivated(e);
    if (WizardDialog != null)
      {
      WizardDialog.WizardSubheading = S.Get(38, "Reuse Previous Import Data...");
      // Runs on every activation, so the next page is reset to "SourceFiles" each time this page
      // is shown.
      WizardDialog.SetNextPage("SourceFiles");
      }
    }

  protected override void OnDialogInit ( EventArgs e )
    {
    base.OnDialogInit(e);
    return;
    }

  protected override void OnDialogVisible ( EventArgs e )
    {
    base.OnDialogVisible(e);
    return;
    }

  protected override void OnSelectedIndexChanged ( Control c )
    {
    base.OnSelectedIndexChanged(c);
    }

  protected override void OnUpdateUI ( Control c )
    {
    base.OnUpdateUI(c);
    }

  protected override void OnValidateInput ( CancelEventArgs e )
    {
    if (this.WizardDialog != null)
      {
      // Going back runs only the base validation and skips the file checks, so the user can leave
      // a page that has no valid file yet.
      if (this.WizardDialog.IsGoingBack)
        {
        base.OnValidateInput(e);
        return;
        }
      // During closing the method returns without calling the base and without cancelling.
      if (this.WizardDialog.InClosing)
        return;
      }

    // A failed check cancels navigation and leaves the root dialog's ImportDocument unchanged.
    if (ValidateExistingFile(this.sync_attribute_ImportDocument,true,S.Get(39, "Import Data File")) == false)
      {
      e.Cancel = true;
      return;
      }
      
    String file = GetControlString(this.sync_attribute_ImportDocument);
    Url url = new Url(file);
    CatapultImportDitaFile importDoc = new CatapultImportDitaFile(null);
    // The document is loaded and handed over only for a non-empty path.
    if (url.IsEmpty == false)
      {
      // On a failed load the message shows the loader's LastExceptionString, and navigation is
      // cancelled before the root dialog gets the document.
      if (importDoc.TryLoad(url,false) == false)
        {
        UA.Format(S.Get(40, "Failed to load import document [{0}]"), new Object[] {importDoc.LastExceptionString});
        UA.ReportException();
        e.Cancel = true;
        return;
        }
      ((IDitaImportDialog)this.RootDialog).ImportDocument = importDoc;
      }
    // Base validation runs only after a successful load or an empty path.
    base.OnValidateInput(e);
    return;
    }
  
  // Dispose

  protected override void Dispose ( bool disposing )
    {
    // Releases the component container only on an explicit dispose, and always passes the call on
    // to the base class.
    if (disposing && components != null)
      components.Dispose();
    base.Dispose(disposing);
    }

  /// <summary>
  /// Builds and positions the three controls; the Text values set here are the English defaults
  /// that InitLocalizedStrings overwrites.
  /// </summary>
  private void InitializeComponent ()
    {
      this.mPickSource = new System.Windows.Forms.Button();
      this.sync_attribute_ImportDocument = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // mPickSource
      // 
      this.mPickSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.mPickSource.Location = new System.Drawing.Point(298, 99);
      this.mPickSource.Name = "mPickSource";
      this.mPickSource.Size = new System.Drawing.Size(270, 22);
      this.mPickSource.TabIndex = 2;
      this.mPickSource.Text = "Saved Import Data...";
      // 
      // sync_attribute_ImportDocument
      // 
      this.sync_attribute_ImportDocument.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.sync_attribute_ImportDocument.FormattingEnabled = true;
      this.sync_attribute_ImportDocument.Location = new System.Drawing.Point(21, 72);
      this.sync_attribute_ImportDocument.Name = "sync_attribute_ImportDocument";
      this.sync_attribute_ImportDocument.Size = new System.Drawing.Size(547, 21);
      this.sync_attribute_ImportDocument.TabIndex = 5;
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.label1.Location = new System.Drawing.Point(18, 12);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(550, 54);
      this.label1.TabIndex = 6;
      this.label1.Text = "Click \"Saved Import Data...\" to import a project using previously selected data o" +
          "r click \"Next\" to start from scratch.";
      // 
      // ImportSelectImportFileDialogPage
      // 
      this.ClientSize = new System.Drawing.Size(599, 342);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.sync_attribute_ImportDocument);
      this.Controls.Add(this.mPickSource);
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(615, 380);
      this.Name = "ImportSelectImportFileDialogPage";
      this.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      this.Text = "Import File";
      this.ResumeLayout(false);
    }
  }

}
