/*
 * Manages the ordered list of DITA source files for an import in a DataGridView. Each row keeps
 * the file's Url string in its Tag and the display form in the "SourceFile" cell. Adding, removing
 * and reordering rebuild or edit rows and, when the root dialog has an AcceptPropertyBag, run
 * RunOperation on the grid. OnDialogInit sets up the grid once as a value list read from the row
 * tags, and OnUpdateUI enables the buttons from the current selection. On Next, validation
 * requires a non-empty list of existing files with no forbidden characters and all .ditamap files
 * in one folder. It then saves the page to the property bag and asks the root dialog to scan the
 * sources.
 */
using System;
using System.Text;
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
using TELTATRO.CssKit;                           
using TELTATRO.FileBrowserKit;
using TELTATRO.ReplicatedFileSystemKit;
using TELTATRO.SharePointKit;
using TELTATRO.XmlFormatKit;
using TELTATRO.XmlKit;
using TELTATRO.XmlStylesEditorKit;
using TELTATRO.XmlStylesKit;

namespace TELTATRO.CatapultDitaImportUserInterfaceKit {
//  ImportSelectSourceFilesDialogPage  ImportSelectSourceFilesDialogPage  ImportSelectSourceFilesDialogPage

public class ImportSelectSourceFilesDialogPage : Dialog {

  private System.ComponentModel.IContainer components;
  private System.Windows.Forms.Button mPickSource;
  /// <summary>
  /// Each row's Tag is the Url string; OnDialogInit makes "rowTag" the value column, so the stored
  /// list comes from the tags and not from the display text.
  /// </summary>
  private System.Windows.Forms.DataGridView sync_attribute_SourceFiles;
  private System.Windows.Forms.Button mUp;
  private System.Windows.Forms.Button mDown;
  private System.Windows.Forms.CheckBox sync_attribute_KeepSourceLinks;
  private System.Windows.Forms.Button mOpenFile;
  private System.Windows.Forms.Button mRemove;

  public ImportSelectSourceFilesDialogPage () : base ()
    {
    InitializeComponent();
    }

  public override void InitLocalizedStrings()
    {
    base.InitLocalizedStrings();
    this.mPickSource.Text = S.Get(86, "Add Files...");
    this.mUp.Text = S.Get(87, "Move Up");
    this.mDown.Text = S.Get(88, "Move Down");
    this.sync_attribute_KeepSourceLinks.Text = S.Get(89, "Link Generated Files To Source Files");
    this.mOpenFile.Text = S.Get(90, "Open File");
    this.mRemove.Text = S.Get(91, "Remove");
    this.Text = S.Get(92, "Source Files");
    }

  /// <summary>
  /// New files go in right after the last entry of SelectedRows, or at the end when nothing is
  /// selected. For example, with 4 rows and row 1 selected, two new files land at indexes 2 and 3.
  /// </summary>
  protected void AddFiles ( String[] files )
    {
    int i = this.sync_attribute_SourceFiles.Rows.Count;
    if (this.sync_attribute_SourceFiles.SelectedRows.Count > 0)
      {
      i = this.sync_attribute_SourceFiles.SelectedRows[this.sync_attribute_SourceFiles.SelectedRows.Count-1].Index;
      i++;
      }
    // The duplicate check runs against the grid contents read once, before the loop; a duplicate
    // gets an OK prompt and is skipped without moving the insertion point.
    UrlList list = new UrlList(GetList(this.sync_attribute_SourceFiles));
    foreach (String s in files)
      {
      Url url = new Url(s);
      if (list.IndexOf(url) == -1)
        {
        InsertFile(i,url);
        i++;
        }
      else
        {
        UA.Format(S.Get(77, "{0}:\n\nThis file is already in the list."), new Object[] {url.ToUIString()});
        UA.ConfirmOK();
        }
      }
    // RunOperation on the grid runs only when the root dialog has an AcceptPropertyBag; the same
    // guard follows every list change on this page.
    if (RootDialog.AcceptPropertyBag != null)
      RunOperation(this.sync_attribute_SourceFiles);
    return;
    }

  /// <summary>
  /// Expects at least one selected row, because SelectedRows[0] is read first; the Remove button is
  /// enabled only then. The grid is rebuilt through AddList from the tags of the unselected rows,
  /// in grid order.
  /// </summary>
  protected void DeleteFiles ()
    {
    int i = this.sync_attribute_SourceFiles.SelectedRows[0].Index;
    i--;
    UrlList list = new UrlList();
    foreach (DataGridViewRow row in this.sync_attribute_SourceFiles.Rows)
      {
      if (row.Selected == false)
        {
        list.Add(new Url((String) row.Tag));
        }
      }
    i = Math.Max(i,0);
    AddList(this.sync_attribute_SourceFiles,list.ToStringList(),true);
    if (RootDialog.AcceptPropertyBag != null)
      RunOperation(this.sync_attribute_SourceFiles);
    OnUpdateUI(null);
    return;
    }

  /// <summary>
  /// Writes one row at index, where an index equal to the row count appends. The InSetControl
  /// increment and decrement must stay paired around the row edit.
  /// </summary>
  protected void InsertFile ( int index, Url url )
    {
    InSetControl++;
    DataGridViewRow row;
    if (index == this.sync_attribute_SourceFiles.Rows.Count)
      {
      int i = this.sync_attribute_SourceFiles.Rows.Add();
      row = this.sync_attribute_SourceFiles.Rows[i];
      }
    else
      {
      // Insert shifts the row at index and every later row down by one, so the new row takes that
      // index.
      this.sync_attribute_SourceFiles.Rows.Insert(index,1);
      row = this.sync_attribute_SourceFiles.Rows[index];
      }
    // The cell shows the UI form of the Url, and the Tag keeps the string form that later Url
    // parsing and GetList use.
    row.Cells["SourceFile"].Value = url.ToUIString();
    row.Tag = url.ToString();
    InSetControl--;
    return;
    }

  /// <summary>
  /// Moves the selected block one place down as a unit. The target is one past the first selected
  /// row's index among the kept rows, clamped to their count. For example, with 5 rows and rows 1
  /// and 2 selected, the block lands after the row that followed it.
  /// </summary>
  protected void MoveDown ()
    {
    // Removing the selected rows first makes first-selected-plus-one the kept-list position right
    // after the row that followed the block.
    int i = GetFirstSelectedRowIndex(this.sync_attribute_SourceFiles);
    i++;
    UrlList moving = new UrlList();
    
    // The moved block keeps the grid order; SelectedRows in WinForms does not.
    foreach (DataGridViewRow row in this.sync_attribute_SourceFiles.Rows)
      {
      if (row.Selected)
        {
        moving.Add(new Url((String) row.Tag));
        }
      }
    
    UrlList keep = new UrlList();
    foreach (DataGridViewRow row in this.sync_attribute_SourceFiles.Rows)
      {
      if (row.Selected == false)
        {
        keep.Add(new Url((String) row.Tag));
        }
      }
    i = Math.Min(i,keep.Count);
    foreach (Url url in moving)
      {
      keep.Insert(i,url);
      i++;
      }
    AddList(this.sync_attribute_SourceFiles,keep.ToStringList(),true);
    // AddList replaces the rows, so the moved Urls are selected again by value to keep the block
    // highlighted.
    SelectList(moving);
    if (RootDialog.AcceptPropertyBag != null)
      RunOperation(this.sync_attribute_SourceFiles);
    OnUpdateUI(null);
    return;
    }

  /// <summary>
  /// Mirrors MoveDown: the target is one before the first selected row, clamped to 0. For example,
  /// with A B C D E and C and D selected, i is 1, the kept rows are A B E, and the result is A C D
  /// B E.
  /// </summary>
  protected void MoveUp ()
    {
    int i = GetFirstSelectedRowIndex(this.sync_attribute_SourceFiles);
    i--;
    UrlList moving = new UrlList();
    
    foreach (DataGridViewRow row in this.sync_attribute_SourceFiles.Rows)
      {
      if (row.Selected)
        {
        moving.Add(new Url((String) row.Tag));
        }
      }
    
    UrlList keep = new UrlList();
    foreach (DataGridViewRow row in this.sync_attribute_SourceFiles.Rows)
      {
      if (row.Selected == false)
        {
        keep.Add(new Url((String) row.Tag));
        }
      }
    i = Math.Max(i,0);
    foreach (Url url in moving)
      {
      keep.Insert(i,url);
      i++;
      }
    AddList(this.sync_attribute_SourceFiles,keep.ToStringList(),true);
    // The moved block is selected again after the rebuild so that repeated clicks keep moving the
    // same rows.
    SelectList(moving);
    if (RootDialog.AcceptPropertyBag != null)
      RunOperation(this.sync_attribute_SourceFiles);
    OnUpdateUI(null);
    return;
    }
    
  /// <summary>
  /// Opens each selected row whose file exists with the "default" action. If no open-with command
  /// is registered for a file, the method shows a message and stops, so later selected rows are not
  /// opened.
  /// </summary>
  protected void OpenFiles()
    {
    foreach (DataGridViewRow row in this.sync_attribute_SourceFiles.SelectedRows)
      {
      Url url = new Url((String) row.Tag);
      if (url != null && url.DoesFileExist())
        {
        OpenWithCommandList openWith = TELTATRO.CoreKit.Registry.GetOpenWithList(url, false);
        if (openWith.Count == 0)
          {
          UserAssistent ua = new UserAssistent(ExecContext.Win32RefWindow as Control);
          ua.Format(S.Get(105, "Failed to open {0}"), new object[] {url.ToUIString()});
          ua.ConfirmOK();
          break;
          }
        FileSystem.Shared.SendFile("default", url);
        }
      }
    }
  
  /// <summary>
  /// Sets Selected on every row, so after the call only rows whose Url is in sel stay selected.
  /// </summary>
  protected void SelectList ( UrlList sel )
    {
    foreach (DataGridViewRow row in this.sync_attribute_SourceFiles.Rows)
      {
      Url url = new Url((String) row.Tag);
      if (sel.IndexOf(url) >= 0)
        {
        row.Selected = true;
        }
      else
        {
        row.Selected = false;
        }
      }
    }

  // TheCommand

  public override bool OnCommand ( CommandContext cc )
    {
    // The delete command is handled only while the grid has focus. The update pass enables it when
    // rows are selected, and the execute pass removes them; every other case goes to the base
    // class.
    if (cc.Command is EditDeleteCommand)
      {
      if (cc.InUpdate && this.sync_attribute_SourceFiles.Focused)
        {
        cc.Enabled = (this.sync_attribute_SourceFiles.SelectedRows.Count > 0);
        return true;
        }
      else
      if (!cc.InUpdate && this.sync_attribute_SourceFiles.Focused)
        {
        DeleteFiles();
        return true;
        }
      }
    return base.OnCommand(cc);
    }

  /// <summary>
  /// Turns one list value into a row with the same Tag and display form that InsertFile uses. A
  /// file that does not exist gets "Missing file" in the Status cell, and an existing one leaves
  /// Status empty.
  /// </summary>
  public override void OnAddDataGridRow ( DataGridView view, Object value, String ui )
    {
    Url url = new Url(value.ToString());
    int i = view.Rows.Add();
    DataGridViewRow row = view.Rows[i];
    row.Tag = url.ToString();
    DataGridViewCell fileCell = row.Cells["SourceFile"];
    fileCell.Value = url.ToUIString();
    DataGridViewCell statusCell = row.Cells["Status"];
    if (url.DoesFileExist() == false)
      statusCell.Value = S.Get(78, "Missing file");
    return;
    }

  protected override bool OnControlClicked ( Control c )
    {
    if (c == this.mPickSource)
      {
      // The using block disposes the dialog on every path, including the early return.
      using (FileExplorerFileDialog dlg = new FileExplorerFileDialog())
        {
        // The last folder from "SaveFileLastFolder" is used as the start folder only if it still
        // exists.
        String initialDir = Registry.GetString("SaveFileLastFolder", null);
        if (initialDir != null && SharePointFileSystem.Shared.DoesDirectoryExist(new Url(initialDir)))
          dlg.InitialDirectory = initialDir;
        dlg.AddFilterExtensionList(S.Get(102, "DITA Files"),"ditamap;dita;xml");
        dlg.AddFilterExtensionList(S.Get(103, "DITA Map Files"),"ditamap");
        dlg.AddFilterExtensionList(S.Get(104, "DITA Topic Files"),"dita");
        dlg.MultiSelect = true;
        DialogResult res = dlg.Run(this);
        if (res == DialogResult.OK)
          {
          // The folder of the chosen file is stored so that the next "Add Files..." opens there.
          String folder = new Url(dlg.FileName).ToFolderPath();
          Registry.Set("SaveFileLastFolder", folder);
          AddFiles(dlg.SelectedUrls.ToFileSystemPathStringList().ToArray());
          OnUpdateUI(null);
          }
        return true;
        }
      }
    else
    if (c == this.mOpenFile)
      {
      OpenFiles();
      return true;
      }
    else
    if (c == this.mRemove)
      {
      DeleteFiles();
      return true;
      }
    else
    if (c == this.mUp)
      {
      MoveUp();
      return true;
      }
    else
    if (c == this.mDown)
      {
      MoveDown();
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
      WizardDialog.WizardSubheading = S.Get(79, "Select DITA documents to import...");
      WizardDialog.SetNextPage("ProjectInfo");
      }
    }

  /// <summary>
  /// Returns at once if the columns already exist, so the settings, the double-click handler and
  /// the columns are added only once. The base OnDialogInit runs only on that first pass.
  /// </summary>
  protected override void OnDialogInit ( EventArgs e )
    {
    if (this.sync_attribute_SourceFiles.Columns.Count > 0)
      return;
    SetControlProperty(this.sync_attribute_SourceFiles,"valueList",true);
    // "|" is also among the characters OnValidateInput rejects in file names.
    SetControlProperty(this.sync_attribute_SourceFiles,"delimiter","|");
    SetControlProperty(this.sync_attribute_SourceFiles,"valueColumn","rowTag");
    this.sync_attribute_SourceFiles.AllowUserToDeleteRows = true;
    this.sync_attribute_SourceFiles.AllowUserToResizeColumns = false;
    this.sync_attribute_SourceFiles.AllowUserToAddRows = false;
    this.sync_attribute_SourceFiles.AllowUserToResizeRows = false;
    this.sync_attribute_SourceFiles.BackgroundColor = Color.White;
    this.sync_attribute_SourceFiles.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
    // Registered inside the once-only block, so a double-click opens the selected files a single
    // time.
    this.sync_attribute_SourceFiles.CellContentDoubleClick += delegate(object sender, DataGridViewCellEventArgs args) {
      OpenFiles();
      };
    // Clears any designer columns, so the grid ends up with exactly the three columns added below.
    this.sync_attribute_SourceFiles.Columns.Clear();

    DataGridViewTextBoxColumn fileColumn = new DataGridViewTextBoxColumn();
    fileColumn.Name = "SourceFile";
    fileColumn.HeaderText = S.Get(80, "DITA Files");
    fileColumn.MinimumWidth = 150;
    fileColumn.ReadOnly = true;
    fileColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
    this.sync_attribute_SourceFiles.Columns.Add(fileColumn);

    DataGridViewTextBoxColumn statusColumn = new DataGridViewTextBoxColumn();
    statusColumn.Name = "Status";
    statusColumn.HeaderText = S.Get(81, "Status");
    statusColumn.MinimumWidth = 80;
    statusColumn.ReadOnly = true;
    statusColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
    this.sync_attribute_SourceFiles.Columns.Add(statusColumn);

    DataGridViewTextBoxColumn fillerColumn = new DataGridViewTextBoxColumn();
    fillerColumn.Name = "Filler";
    fillerColumn.HeaderText = "";
    fillerColumn.ReadOnly = true;
    // The Fill column takes the leftover width, so the two auto-sized columns keep their content
    // width.
    fillerColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
    this.sync_attribute_SourceFiles.Columns.Add(fillerColumn);

    base.OnDialogInit(e);
    return;
    }

  protected override void OnDialogVisible ( EventArgs e )
    {
    base.OnDialogVisible(e);
    return;
    }


  /// <summary>
  /// Open File needs exactly one selected row whose file exists. Move Up needs SelectedRows[0] not
  /// to be the top row, and Move Down needs the last entry of SelectedRows not to be the bottom
  /// row.
  /// </summary>
  protected override void OnUpdateUI ( Control c )
    {
    base.OnUpdateUI(c);
    Url url = null;
    if (this.sync_attribute_SourceFiles.SelectedRows.Count == 1)
      {
      url = new Url(this.sync_attribute_SourceFiles.SelectedRows[0].Tag.ToString());
      }

    this.mOpenFile.Enabled = (url != null && url.DoesFileExist());
    this.mRemove.Enabled = (this.sync_attribute_SourceFiles.SelectedRows.Count > 0);
    this.mUp.Enabled = (this.sync_attribute_SourceFiles.SelectedRows.Count > 0 && this.sync_attribute_SourceFiles.SelectedRows[0].Index > 0);
    this.mDown.Enabled = (this.sync_attribute_SourceFiles.SelectedRows.Count > 0 && this.sync_attribute_SourceFiles.SelectedRows[this.sync_attribute_SourceFiles.SelectedRows.Count-1].Index < (this.sync_attribute_SourceFiles.Rows.Count - 1));
    return;
    }

  protected override void OnValidateInput ( CancelEventArgs e )
    {
    // Going back skips every check below; closing returns without calling the base and without
    // cancelling.
    if (this.WizardDialog != null)
      {
      if (this.WizardDialog.IsGoingBack)
        {
        base.OnValidateInput(e);
        return;
        }
      if (this.WizardDialog.InClosing)
        return;
      }
      
    // An empty list cancels the move and marks the "Add Files..." button as the control in error.
    StringList files = GetList(this.sync_attribute_SourceFiles);
    if (files.Count == 0)
      {
      UA.ReportException(S.Get(82, "Click \"Add Files...\" to add DITA files for import."));
      ShowValidationError(this.mPickSource);
      e.Cancel = true;
      return;
      }
    int numDitaMapFiles = 0;
    IUrl firstMapFileFolder = null;
    foreach (String file in files)
      {
      // The first name containing any of these characters is reported with the full set, and the
      // move is cancelled.
      String illegalChars = "?*\"<>|%#";
      if (file.IndexOfAny(illegalChars.ToCharArray()) >= 0)
        {
        UA.Format(S.Get(83, "Illegal filename: {0}\n\nFilenames cannot contain any of these characters: {1}"), new Object[] {file, illegalChars});
        UA.ReportException();
        e.Cancel = true;
        return;
        }
      Url url = new Url(file);
      if (url.DoesFileExist() == false)
        {
        UA.Format(S.Get(84, "Missing source file: {0}"), new Object[] {file});
        UA.ReportException();
        e.Cancel = true;
        return;
        }
      // The extension is lower-cased, so ".DITAMAP" also counts as a map file.
      if (url.Extension.ToLower() == "ditamap")
        {
        numDitaMapFiles++;
        if (firstMapFileFolder == null)
          firstMapFileFolder = url.ToFolder();
        // Every map after the first must be in the first map's folder, compared without case. For
        // example, a\x.ditamap and A\y.ditamap pass, but a later b\z.ditamap cancels the move.
        if (numDitaMapFiles > 1 && firstMapFileFolder.EqualsPlainNoCase(url.ToFolder()) == false)
          {
          UA.Format(S.Get(106, "You cannot select multiple DITAMAP files from different folders during the same import process. You must first import the DITAMAP file(s) from one folder; then create another import file (Project>Import File>Add DITA Import File) and import the DITAMAP file(s) from a second folder."), new Object[] {});
          UA.ReportException();
          e.Cancel = true;
          return;
          }
        }
      }
      
    // The page is saved into the root dialog's property bag before ScanSourceFiles runs, so the
    // scan works on the list that was just validated.
    SaveToPropertyBag(this.RootDialog.PropertyBag);

    // A failed scan cancels the move; base validation runs only after a successful scan.
    if (((IDitaImportDialog)this.RootDialog).ScanSourceFiles() == false)
      {
      e.Cancel = true;
      }
    else
      {
      base.OnValidateInput(e);
      }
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
  /// Lays out the grid and the buttons; the grid columns are built later in OnDialogInit, and
  /// InitLocalizedStrings overwrites the English texts set here.
  /// </summary>
  private void InitializeComponent ()
    {
      this.mPickSource = new System.Windows.Forms.Button();
      this.sync_attribute_SourceFiles = new System.Windows.Forms.DataGridView();
      this.mUp = new System.Windows.Forms.Button();
      this.mDown = new System.Windows.Forms.Button();
      this.sync_attribute_KeepSourceLinks = new System.Windows.Forms.CheckBox();
      this.mOpenFile = new System.Windows.Forms.Button();
      this.mRemove = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this.sync_attribute_SourceFiles)).BeginInit();
      this.SuspendLayout();
      // 
      // mPickSource
      // 
      this.mPickSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.mPickSource.Location = new System.Drawing.Point(386, 244);
      this.mPickSource.Name = "mPickSource";
      this.mPickSource.Size = new System.Drawing.Size(116, 22);
      this.mPickSource.TabIndex = 6;
      this.mPickSource.Text = "Add Files...";
      // 
      // sync_attribute_SourceFiles
      // 
      this.sync_attribute_SourceFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                  | System.Windows.Forms.AnchorStyles.Left) 
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.sync_attribute_SourceFiles.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.sync_attribute_SourceFiles.Location = new System.Drawing.Point(12, 12);
      this.sync_attribute_SourceFiles.Name = "sync_attribute_SourceFiles";
      this.sync_attribute_SourceFiles.Size = new System.Drawing.Size(490, 192);
      this.sync_attribute_SourceFiles.TabIndex = 0;
      // 
      // mUp
      // 
      this.mUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.mUp.Location = new System.Drawing.Point(254, 216);
      this.mUp.Name = "mUp";
      this.mUp.Size = new System.Drawing.Size(126, 22);
      this.mUp.TabIndex = 2;
      this.mUp.Text = "Move Up";
      // 
      // mDown
      // 
      this.mDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.mDown.Location = new System.Drawing.Point(254, 244);
      this.mDown.Name = "mDown";
      this.mDown.Size = new System.Drawing.Size(126, 22);
      this.mDown.TabIndex = 5;
      this.mDown.Text = "Move Down";
      // 
      // sync_attribute_KeepSourceLinks
      // 
      this.sync_attribute_KeepSourceLinks.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.sync_attribute_KeepSourceLinks.AutoSize = true;
      this.sync_attribute_KeepSourceLinks.Location = new System.Drawing.Point(12, 248);
      this.sync_attribute_KeepSourceLinks.Name = "sync_attribute_KeepSourceLinks";
      this.sync_attribute_KeepSourceLinks.Size = new System.Drawing.Size(200, 17);
      this.sync_attribute_KeepSourceLinks.TabIndex = 4;
      this.sync_attribute_KeepSourceLinks.Text = "Link Generated Files To Source Files";
      this.sync_attribute_KeepSourceLinks.UseVisualStyleBackColor = true;
      // 
      // mOpenFile
      // 
      this.mOpenFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.mOpenFile.Location = new System.Drawing.Point(12, 216);
      this.mOpenFile.Name = "mOpenFile";
      this.mOpenFile.Size = new System.Drawing.Size(82, 22);
      this.mOpenFile.TabIndex = 1;
      this.mOpenFile.Text = "Open File";
      // 
      // mRemove
      // 
      this.mRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.mRemove.Location = new System.Drawing.Point(386, 216);
      this.mRemove.Name = "mRemove";
      this.mRemove.Size = new System.Drawing.Size(116, 22);
      this.mRemove.TabIndex = 3;
      this.mRemove.Text = "Remove";
      // 
      // ImportSelectSourceFilesDialogPage
      // 
      this.MinimumSize = new System.Drawing.Size(487, 209);
      this.ClientSize = new System.Drawing.Size(514, 278);
      this.Controls.Add(this.mRemove);
      this.Controls.Add(this.mOpenFile);
      this.Controls.Add(this.sync_attribute_KeepSourceLinks);
      this.Controls.Add(this.mDown);
      this.Controls.Add(this.mUp);
      this.Controls.Add(this.sync_attribute_SourceFiles);
      this.Controls.Add(this.mPickSource);
      this.MinimizeBox = false;
      this.Name = "ImportSelectSourceFilesDialogPage";
      this.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      this.Text = "Source Files";
      ((System.ComponentModel.ISupportInitialize)(this.sync_attribute_SourceFiles)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }

}
