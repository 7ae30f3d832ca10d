/*
 * A WinForms user control for viewing, editing, adding, renaming, deleting and saving plain-text
 * note files in a "Notes" folder on an iPod drive. On Load it works out the folder from the drive
 * string given to the constructor, or from iTunesDB.GetiPodDrive when that string is null. It
 * creates the folder if needed and fills the list with the folder's file names. Selecting an item
 * reads that file into the text box, and typing enables Save, which rewrites the file through a
 * backup copy. Adding and renaming share the list's label-edit events, told apart by _isRenaming,
 * and _noteSelected names the file that Save writes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using zalrador.itunesdb;
using System.IO;

namespace dalrotix
{
	public class noteeditorcontrol1 : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Full paths of the files in the notes folder, cleared and refilled on every
		/// LoadNotesList.
		/// </summary>
		private System.Collections.ArrayList _notes;
		/// <summary>
		/// Set in Load by joining the drive string directly to "Notes" with no separator, so that
		/// string must already end in a path separator (for example "E:\" gives "E:\Notes").
		/// </summary>
		private String _notesRoot;
		/// <summary>
		/// Name the item had when its label edit began; the timer writes it back into the item when
		/// a new name is rejected.
		/// </summary>
		private String _labelEditTitleOriginal;
		private String _labelEditTitleNew;
		/// <summary>
		/// File name of the note shown in the text box, or null while an information message is
		/// shown; Save and TextChanged do nothing while it is null.
		/// </summary>
		private String _noteSelected;
		/// <summary>
		/// Character count of the text box, shown in the status label.
		/// </summary>
		private int _noteSize;
		/// <summary>
		/// True only for edits started by double-click or Rename; when false, AfterLabelEdit treats
		/// the edit as naming a newly added note and creates its file.
		/// </summary>
		private bool _isRenaming;
		/// <summary>
		/// Index of the item under label edit, used by the timer to reopen that edit.
		/// </summary>
		private int _noteEditIndex;
		/// <summary>
		/// Index of the first selected item; the context menu reselects it when the right-click
		/// misses every item.
		/// </summary>
		private int _noteIndexSelected;
		private System.Windows.Forms.Panel panelNoteList;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Button buttonNoteDelete;
		private System.Windows.Forms.ListView listViewNotes;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		/// <summary>
		/// One-shot 500 ms timer that reopens a label edit after AfterLabelEdit has rejected the
		/// name.
		/// </summary>
		private System.Windows.Forms.Timer timerInvalidRenameCorrection;
		private System.Windows.Forms.Button buttonSave;
		private System.Windows.Forms.ContextMenu contextMenuNotesList;
		private System.Windows.Forms.MenuItem menuItemAddNote;
		private System.Windows.Forms.MenuItem menuItemRenameNote;
		private System.Windows.Forms.MenuItem menuItemDeleteNote;
		private System.Windows.Forms.TextBox textBoxNote;
		private System.Windows.Forms.ImageList imageListNotes;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelStatus;
		/// <summary>
		/// True while the mouse button is held down on the title or status label, so mouse moves
		/// drag the parent.
		/// </summary>
		private bool _metalMoveMode;
		private string _podDrive;
		private System.Windows.Forms.MenuItem menuItem1;
		/// <summary>
		/// Mouse position at the press, in the pressed label's own coordinates.
		/// </summary>
		private System.Drawing.Point _initialMousePosition;
		private System.Windows.Forms.PictureBox pictureBoxNotes;
		private System.Windows.Forms.Panel panelBottomBar;
		private System.Windows.Forms.Button buttonNoteAdd;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button buttonBarOutlook;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Outlook import panel, created on the first Outlook click and reused after that.
		/// </summary>
		NotesOutlook _impOutlook;

		#region Control Functions
		/// <summary>
		/// podDrive may be null, in which case Load asks iTunesDB for the drive.
		/// </summary>
		public noteeditorcontrol1(string podDrive)
		{
			_podDrive = podDrive;
			noteEditorInit();
		}

		/// <summary>
		/// NoteEditor Initialiser
		/// </summary>
		private void noteEditorInit()
		{
			// Must run first, because the tooltips and the column width below use controls that it
			// creates.
			InitializeComponent();
			
			toolTip1.SetToolTip(this.buttonNoteAdd,"Create new Note");
			toolTip1.SetToolTip(this.buttonSave,"Save note to iPod");
			toolTip1.SetToolTip(this.buttonBarOutlook,"Import Notes from Microsoft Outlook");
			toolTip1.SetToolTip(this.buttonNoteDelete,"Delete Selected Note");
			// Loads "metal.bmp" as an embedded resource located through this type's assembly and
			// namespace.
			this.BackgroundImage = new Bitmap(this.GetType(),"metal.bmp");
			_notes = new ArrayList();
			_isRenaming = false;
			_metalMoveMode = false;
			// Sizes the single headerless column to the panel so names use the full width;
			// splitter1_Move repeats this after each resize.
			listViewNotes.Columns[0].Width = panelNoteList.Width;
		}

		/// <summary>
		/// Runs the same path as the Save button, including its early return when no note is
		/// selected.
		/// </summary>
		public void SaveNote()
		{
			this.buttonSave_Click(this,new EventArgs());
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(noteeditorcontrol1));
			this.panelNoteList = new System.Windows.Forms.Panel();
			this.listViewNotes = new System.Windows.Forms.ListView();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.contextMenuNotesList = new System.Windows.Forms.ContextMenu();
			this.menuItemAddNote = new System.Windows.Forms.MenuItem();
			this.menuItemRenameNote = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemDeleteNote = new System.Windows.Forms.MenuItem();
			this.imageListNotes = new System.Windows.Forms.ImageList(this.components);
			this.buttonNoteDelete = new System.Windows.Forms.Button();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.timerInvalidRenameCorrection = new System.Windows.Forms.Timer(this.components);
			this.labelStatus = new System.Windows.Forms.Label();
			this.buttonSave = new System.Windows.Forms.Button();
			this.textBoxNote = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBoxNotes = new System.Windows.Forms.PictureBox();
			this.panelBottomBar = new System.Windows.Forms.Panel();
			this.buttonBarOutlook = new System.Windows.Forms.Button();
			this.buttonNoteAdd = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panelNoteList.SuspendLayout();
			this.panelBottomBar.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelNoteList
			// 
			this.panelNoteList.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelNoteList.BackgroundImage")));
			this.panelNoteList.Controls.Add(this.listViewNotes);
			this.panelNoteList.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelNoteList.Location = new System.Drawing.Point(0, 23);
			this.panelNoteList.Name = "panelNoteList";
			this.panelNoteList.Size = new System.Drawing.Size(160, 265);
			this.panelNoteList.TabIndex = 0;
			// 
			// listViewNotes
			// 
			this.listViewNotes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listViewNotes.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							 this.columnHeaderName});
			this.listViewNotes.ContextMenu = this.contextMenuNotesList;
			this.listViewNotes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewNotes.FullRowSelect = true;
			this.listViewNotes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewNotes.LabelWrap = false;
			this.listViewNotes.Location = new System.Drawing.Point(0, 0);
			this.listViewNotes.Name = "listViewNotes";
			this.listViewNotes.Size = new System.Drawing.Size(160, 265);
			this.listViewNotes.SmallImageList = this.imageListNotes;
			this.listViewNotes.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listViewNotes.TabIndex = 1;
			this.listViewNotes.View = System.Windows.Forms.View.Details;
			this.listViewNotes.DoubleClick += new System.EventHandler(this.listViewNotes_DoubleClick);
			this.listViewNotes.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listViewNotes_KeyUp);
			this.listViewNotes.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewNotes_AfterLabelEdit);
			this.listViewNotes.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewNotes_BeforeLabelEdit);
			this.listViewNotes.SelectedIndexChanged += new System.EventHandler(this.listViewNotes_SelectedIndexChanged);
			// 
			// columnHeaderName
			// 
			this.columnHeaderName.Text = "";
			// 
			// contextMenuNotesList
			// 
			this.contextMenuNotesList.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								  this.menuItemAddNote,
																								  this.menuItemRenameNote,
																								  this.menuItem1,
																								  this.menuItemDeleteNote});
			this.contextMenuNotesList.Popup += new System.EventHandler(this.contextMenuNotesList_Popup);
			// 
			// menuItemAddNote
			// 
			this.menuItemAddNote.Index = 0;
			this.menuItemAddNote.Text = "Add Note";
			this.menuItemAddNote.Click += new System.EventHandler(this.menuItemAddNote_Click);
			// 
			// menuItemRenameNote
			// 
			this.menuItemRenameNote.Index = 1;
			this.menuItemRenameNote.Text = "Rename";
			this.menuItemRenameNote.Click += new System.EventHandler(this.menuItemRenameNote_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.Text = "-";
			// 
			// menuItemDeleteNote
			// 
			this.menuItemDeleteNote.Index = 3;
			this.menuItemDeleteNote.Text = "Delete";
			this.menuItemDeleteNote.Click += new System.EventHandler(this.menuItemDeleteNote_Click);
			// 
			// imageListNotes
			// 
			this.imageListNotes.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListNotes.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListNotes.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListNotes.ImageStream")));
			this.imageListNotes.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// buttonNoteDelete
			// 
			this.buttonNoteDelete.BackColor = System.Drawing.Color.LightGray;
			this.buttonNoteDelete.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonNoteDelete.Enabled = false;
			this.buttonNoteDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonNoteDelete.Image = ((System.Drawing.Image)(resources.GetObject("buttonNoteDelete.Image")));
			this.buttonNoteDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonNoteDelete.Location = new System.Drawing.Point(80, 4);
			this.buttonNoteDelete.Name = "buttonNoteDelete";
			this.buttonNoteDelete.Size = new System.Drawing.Size(64, 24);
			this.buttonNoteDelete.TabIndex = 1;
			this.buttonNoteDelete.TabStop = false;
			this.buttonNoteDelete.Text = "Delete";
			this.buttonNoteDelete.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonNoteDelete.Click += new System.EventHandler(this.buttonNoteDelete_Click);
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.Color.Silver;
			this.splitter1.Location = new System.Drawing.Point(160, 23);
			this.splitter1.MinExtra = 50;
			this.splitter1.MinSize = 100;
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(5, 265);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			this.splitter1.Move += new System.EventHandler(this.splitter1_Move);
			// 
			// timerInvalidRenameCorrection
			// 
			this.timerInvalidRenameCorrection.Interval = 500;
			this.timerInvalidRenameCorrection.Tick += new System.EventHandler(this.timerInvalidRenameCorrection_Tick);
			// 
			// labelStatus
			// 
			this.labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelStatus.BackColor = System.Drawing.Color.Transparent;
			this.labelStatus.ForeColor = System.Drawing.SystemColors.ControlText;
			this.labelStatus.Location = new System.Drawing.Point(240, 8);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(192, 16);
			this.labelStatus.TabIndex = 1;
			this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.labelStatus.MouseUp += new System.Windows.Forms.MouseEventHandler(this.metalModeFinish);
			this.labelStatus.MouseMove += new System.Windows.Forms.MouseEventHandler(this.metalModeMove);
			this.labelStatus.MouseDown += new System.Windows.Forms.MouseEventHandler(this.metalMoveStart);
			// 
			// buttonSave
			// 
			this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonSave.BackColor = System.Drawing.Color.LightGray;
			this.buttonSave.Enabled = false;
			this.buttonSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonSave.Image = ((System.Drawing.Image)(resources.GetObject("buttonSave.Image")));
			this.buttonSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonSave.Location = new System.Drawing.Point(440, 4);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(112, 24);
			this.buttonSave.TabIndex = 0;
			this.buttonSave.Text = "Save Changes";
			this.buttonSave.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// textBoxNote
			// 
			this.textBoxNote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxNote.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxNote.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBoxNote.Location = new System.Drawing.Point(165, 23);
			this.textBoxNote.MaxLength = 4000;
			this.textBoxNote.Multiline = true;
			this.textBoxNote.Name = "textBoxNote";
			this.textBoxNote.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxNote.Size = new System.Drawing.Size(395, 265);
			this.textBoxNote.TabIndex = 4;
			this.textBoxNote.Text = "";
			this.textBoxNote.TextChanged += new System.EventHandler(this.textBoxNote_TextChanged);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Silver;
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(560, 23);
			this.label1.TabIndex = 1;
			this.label1.Text = "  iPod Note Editor";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.metalModeFinish);
			this.label1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.metalModeMove);
			this.label1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.metalMoveStart);
			// 
			// pictureBoxNotes
			// 
			this.pictureBoxNotes.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.pictureBoxNotes.BackColor = System.Drawing.Color.White;
			this.pictureBoxNotes.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxNotes.BackgroundImage")));
			this.pictureBoxNotes.Location = new System.Drawing.Point(408, 168);
			this.pictureBoxNotes.Name = "pictureBoxNotes";
			this.pictureBoxNotes.Size = new System.Drawing.Size(128, 112);
			this.pictureBoxNotes.TabIndex = 2;
			this.pictureBoxNotes.TabStop = false;
			this.pictureBoxNotes.Visible = false;
			// 
			// panelBottomBar
			// 
			this.panelBottomBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelBottomBar.BackgroundImage")));
			this.panelBottomBar.Controls.Add(this.buttonBarOutlook);
			this.panelBottomBar.Controls.Add(this.buttonNoteAdd);
			this.panelBottomBar.Controls.Add(this.buttonNoteDelete);
			this.panelBottomBar.Controls.Add(this.buttonSave);
			this.panelBottomBar.Controls.Add(this.labelStatus);
			this.panelBottomBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottomBar.Location = new System.Drawing.Point(0, 288);
			this.panelBottomBar.Name = "panelBottomBar";
			this.panelBottomBar.Size = new System.Drawing.Size(560, 32);
			this.panelBottomBar.TabIndex = 2;
			// 
			// buttonBarOutlook
			// 
			this.buttonBarOutlook.BackColor = System.Drawing.Color.LightGray;
			this.buttonBarOutlook.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonBarOutlook.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonBarOutlook.Image = ((System.Drawing.Image)(resources.GetObject("buttonBarOutlook.Image")));
			this.buttonBarOutlook.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonBarOutlook.Location = new System.Drawing.Point(152, 4);
			this.buttonBarOutlook.Name = "buttonBarOutlook";
			this.buttonBarOutlook.Size = new System.Drawing.Size(72, 24);
			this.buttonBarOutlook.TabIndex = 14;
			this.buttonBarOutlook.Text = "Outlook";
			this.buttonBarOutlook.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonBarOutlook.Click += new System.EventHandler(this.buttonBarOutlook_Click);
			// 
			// buttonNoteAdd
			// 
			this.buttonNoteAdd.BackColor = System.Drawing.Color.LightGray;
			this.buttonNoteAdd.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonNoteAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonNoteAdd.Image = ((System.Drawing.Image)(resources.GetObject("buttonNoteAdd.Image")));
			this.buttonNoteAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonNoteAdd.Location = new System.Drawing.Point(8, 4);
			this.buttonNoteAdd.Name = "buttonNoteAdd";
			this.buttonNoteAdd.Size = new System.Drawing.Size(64, 24);
			this.buttonNoteAdd.TabIndex = 2;
			this.buttonNoteAdd.Text = "Add";
			this.buttonNoteAdd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonNoteAdd.Click += new System.EventHandler(this.buttonNoteAdd_Click);
			// 
			// noteeditorcontrol1
			// 
			this.Controls.Add(this.pictureBoxNotes);
			this.Controls.Add(this.textBoxNote);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panelNoteList);
			this.Controls.Add(this.panelBottomBar);
			this.Controls.Add(this.label1);
			this.Name = "noteeditorcontrol1";
			this.Size = new System.Drawing.Size(560, 320);
			this.Load += new System.EventHandler(this.noteeditorcontrol1_Load);
			this.panelNoteList.ResumeLayout(false);
			this.panelBottomBar.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The status count is written after LoadNotesList because ShowNoteGraphic, which that
		/// method may call, clears the status label.
		/// </summary>
		private void noteeditorcontrol1_Load(object sender, System.EventArgs e)
		{
			if(_podDrive == null) //not called from main app
				_notesRoot = iTunesDB.GetiPodDrive() + "Notes";
			else
				_notesRoot = _podDrive + "Notes";

			if(!Directory.Exists(_notesRoot))
				Directory.CreateDirectory(_notesRoot);

			LoadNotesList();
			labelStatus.Text = listViewNotes.Items.Count + " Notes Available.";
			
		}

		/// <summary>
		/// Loads the note contents into the window and lists them in the left hand pane	
		/// </summary>
		private void LoadNotesList()
		{
			// Opens and reads every file and discards the text, so a file that cannot be opened
			// raises an exception before the list is touched.
			InitDates(); //for all notes
			_notes.Clear();
			listViewNotes.BeginUpdate();
			listViewNotes.Items.Clear();
			// GetFiles returns full paths of files only, so subfolders never show; each list item
			// below shows just the file name.
			this._notes.AddRange(Directory.GetFiles(_notesRoot));

			foreach (string note in _notes)
			{
				string noteName = Path.GetFileName(note);
				ListViewItem newItem = new ListViewItem(noteName);
				// Every note uses the first image in imageListNotes.
				newItem.ImageIndex = 0;
				listViewNotes.Items.Add(newItem);
			}
			ColoriseNotes();
			listViewNotes.EndUpdate();

			// Three outcomes: an empty folder shows instructions, items with no selection show a
			// prompt, and a selection clears the message.
			if (listViewNotes.Items.Count == 0)
				ShowNoteGraphic("\r\n  No Notes present on your iPod.\r\n  To add a note to your iPod you can:-\r\n    -Click \"Add Note\" to create a new Note\r\n    -Click \"Outlook\" to import Notes from Microsoft Outlook.");
			else
			{
				if (listViewNotes.SelectedItems.Count == 0)
					ShowNoteGraphic("\r\n  Select a Note from the list to begin.\r\n ");
				else
					ClearNoteGraphic();
			}
			//grey out the textbox so the user cant edit the text
			textBoxNote.Enabled = false;
			// The text box is disabled in every case, so the user must select a note before
			// typing.
			this.Refresh();
		}

		/// <summary>
		/// Reads through every note file
		/// </summary>
		private void InitDates()
		{
			foreach (string note in Directory.GetFiles(_notesRoot))
			{
				StreamReader sr  = File.OpenText(note);
				string tagText = sr.ReadToEnd();
				sr.Close();
			}
		}

		/// <summary>
		/// Shows the Information note background
		/// </summary>
		/// <param name="messageText"></param>
		private void ShowNoteGraphic(string messageText)
		{
			// Setting Text fires TextChanged while _noteSelected still holds the old name, so the
			// status label is cleared last to overwrite the size it may have written.
			textBoxNote.Text = messageText;
			_noteSelected = null;
			pictureBoxNotes.Visible = true;
			textBoxNote.Enabled = false;
			textBoxNote.BackColor = Color.White;
			labelStatus.Text = "";
		}

		/// <summary>
		/// Lets the user type in the note
		/// </summary>
		private void ClearNoteGraphic()
		{
			// Clear fires TextChanged, and empty text never enables Save.
			textBoxNote.Clear();
			pictureBoxNotes.Visible = false;
			textBoxNote.Enabled = true;
		}

		#endregion		

		#region List Control Functions
		private void splitter1_Move(object sender, System.EventArgs e)
		{
			listViewNotes.Columns[0].Width  = panelNoteList.Width;
		}
		
		private void listViewNotes_BeforeLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			// Records the name and index before editing so that AfterLabelEdit and the timer can
			// restore them.
			_labelEditTitleOriginal = listViewNotes.Items[e.Item].Text;
			this._noteEditIndex = e.Item;
		}

		private void listViewNotes_DoubleClick(object sender, System.EventArgs e)
		{
			if (this.listViewNotes.SelectedIndices.Count == 0)
				return;

			// LabelEdit is turned on only for this edit and turned off again when AfterLabelEdit
			// accepts or ends it, so ordinary clicks do not start edits.
			listViewNotes.LabelEdit = true;
			listViewNotes.Items[listViewNotes.SelectedIndices[0]].BeginEdit();
			_isRenaming = true;
		}

		private void listViewNotes_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			// e.Label is null when the edit ends without a change; checks run in this order:
			// illegal characters, unchanged, empty, null, then rename or create.
			_labelEditTitleNew  = e.Label;

			// For example, renaming "Shopping" to "Shop?" shows the message; 500 ms later the
			// timer puts "Shopping" back and reopens the editor.
			if(this.NoteNameHasIllegalCharacters(_labelEditTitleNew))
			{
				MessageBox.Show("Note name has some illegal characters in it.\r\nPlease choose a different name.","Note name not allowed.",MessageBoxButtons.OK,MessageBoxIcon.Information);
				this._noteSelected = this._labelEditTitleOriginal;
				timerInvalidRenameCorrection.Enabled = true;
				return;
			}

			if (this._labelEditTitleNew == this._labelEditTitleOriginal)
			{
				listViewNotes.LabelEdit = false;
				this._isRenaming = false;
				return;
			}

			if (this._labelEditTitleNew == "")
			{
				this._noteSelected = this._labelEditTitleOriginal;
				timerInvalidRenameCorrection.Enabled = true;
				return;
			}

			// A null label reaches here only if the original name was not null; for a new note
			// left as "New Note", the name becomes "New Note" and the create branch makes that
			// file.
			if(this._labelEditTitleNew == null)
				this._labelEditTitleNew = this._labelEditTitleOriginal;

			if (this._isRenaming)
			{
				if (this._labelEditTitleNew != this._labelEditTitleOriginal)
				{
					if (File.Exists(this._notesRoot + "\\" + this._labelEditTitleNew))
					{
						MessageBox.Show("A note by this name already exists.","Rename Error..",MessageBoxButtons.OK,MessageBoxIcon.Information);
						this._noteSelected = this._labelEditTitleOriginal;
						timerInvalidRenameCorrection.Enabled = true;
						return;
					}

					//otherwise if it doesnt already exist then do damage control
					//make a copy of the previous file under the new name
					//delete the original
					try
					{
						// Copies first and deletes second, so if the copy fails the original file
						// is left in place and the edit is reopened.
						File.Copy(this._notesRoot + "\\" + this._labelEditTitleOriginal,this._notesRoot + "\\" + this._labelEditTitleNew);
						File.Delete(this._notesRoot + "\\" + this._labelEditTitleOriginal);
					}
					catch (Exception ex)
					{
						Console.WriteLine(ex.ToString());
						this._noteSelected = this._labelEditTitleOriginal;
						timerInvalidRenameCorrection.Enabled = true;
						return;
					}
				}
			}
			else // if this _isRenaming is false
			{
				//if it exists then dont create another file
				if (File.Exists(this._notesRoot + "\\" + this._labelEditTitleNew))
				{
					MessageBox.Show("A note by this name already exists.","Rename Error..",MessageBoxButtons.OK,MessageBoxIcon.Information);
					timerInvalidRenameCorrection.Enabled = true;
					return;
				}
				else //if it doesnt exist then go forth and create it
				{		
					if(this._labelEditTitleNew == "" || this._labelEditTitleNew == null)
						this._labelEditTitleNew = "New Note";
					
					//create a new file at root named 
					FileStream fs = File.Create(this._notesRoot + "\\" + this._labelEditTitleNew);
					fs.Close();
				}
			}

			// Accepting the name selects the item and points _noteSelected at the new file name,
			// so a later save writes there.
			listViewNotes.Items[e.Item].Selected = true;
			this._noteSelected = this._labelEditTitleNew;
			listViewNotes.LabelEdit = false;
			this._isRenaming = false;
		}

		private void timerInvalidRenameCorrection_Tick(object sender, System.EventArgs e)
		{
			// Disabled first so the tick runs once per rejected edit; LabelEdit stays on until an
			// accepted edit turns it off.
			timerInvalidRenameCorrection.Enabled = false;
			listViewNotes.Items[this._noteEditIndex].Text = this._labelEditTitleOriginal;
			listViewNotes.LabelEdit = true;
			listViewNotes.Items[this._noteEditIndex].BeginEdit();
		}
		#endregion

		#region Middle Buttons and textbox
		
		private void buttonNoteAdd_Click(object sender, System.EventArgs e)
		{
			//if a note is already open save it, and then continue
			if(_noteSelected != null && textBoxNote.Text.Length != 0 )
				this.buttonSave_Click(this,new EventArgs());

			textBoxNote.Clear();

			// The limit check is for equality, so a list that already has more than 1000 items is
			// not stopped here.
			if(listViewNotes.Items.Count == 1000)
			{
				MessageBox.Show("You can only store 1000 notes on an iPod.\r\nPlease remove some notes before adding more.","Maximum number of notes reached",MessageBoxButtons.OK,MessageBoxIcon.Information);
				return;
			}

			// The placeholder "New Note" exists only in the list until AfterLabelEdit creates its
			// file.
			ListViewItem li = new ListViewItem("New Note",0);
			int itAt = listViewNotes.Items.Add(li).Index;
			listViewNotes.Items[(itAt)].Selected = true;
			this._noteSelected = listViewNotes.Items[(itAt)].Text;
			textBoxNote.Clear();
			//then immediately start editing the name of the note with a edit control
			listViewNotes.LabelEdit = true;
			listViewNotes.Items[(itAt)].BeginEdit();
		}

		private void buttonNoteDelete_Click(object sender, System.EventArgs e)
		{
			if (listViewNotes.SelectedItems.Count == 0)
				return;

			// A single selected note is deleted without asking; for several notes, No is the
			// default button.
			if(listViewNotes.SelectedItems.Count > 1) //more than one note selected, ask for confirmation before deleting
			{
				DialogResult result = MessageBox.Show("Are you sure you want to delete " + listViewNotes.SelectedItems.Count.ToString() + " notes ?", "Delete Note Confirmation",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);
				if(result == DialogResult.No) 
					return;
			}

			string tempNoteSelected;
			foreach(ListViewItem note in listViewNotes.SelectedItems)
			{
				tempNoteSelected =  note.Text;
				
				//if this note exists delete it
				if (tempNoteSelected != null || tempNoteSelected != "")
				{
					try
					{
						// Only files that exist are deleted, a failure is only written to the
						// console, and the list is reloaded from the folder afterwards.
						if (File.Exists(this._notesRoot + "\\" + tempNoteSelected))
						{
							File.Delete(this._notesRoot + "\\" + tempNoteSelected);
							textBoxNote.Clear();
							buttonSave.Enabled = false;
						}
					}
					catch (Exception ex)
					{
						Console.WriteLine(ex.ToString());
					}
					this.LoadNotesList();
				}
			}
			
			buttonNoteDelete.Enabled = false;
			buttonSave.Enabled = false;
		}

		private void listViewNotes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;

			//if thre is a currently selected note, and the save button is enabled then save it
			if(_noteSelected != "" || _noteSelected != null)
			{
				if(this.buttonSave.Enabled == true)
					buttonSave_Click(this,new EventArgs());
			}
			
			//selects a note and loads its contents into the note window here	
			if (listViewNotes.SelectedItems.Count == 0) //this can happen if the user hammers the keyboard too fast
			{
				this.ShowNoteGraphic("\r\n  Select a note from the list to view or edit a note.\r\n  Click Add Note to create a new note on your iPod.");
				buttonNoteDelete.Enabled = false;
				buttonSave.Enabled = false;
				this.Cursor = Cursors.Default;
				return;
			}

			buttonNoteDelete.Enabled = true;
			this.ClearNoteGraphic();
			textBoxNote.Enabled = true;
			// Only the first selected item is loaded when several are selected.
			this._noteSelected = listViewNotes.SelectedItems[0].Text;
			this._noteIndexSelected = listViewNotes.SelectedIndices[0];

			// Restores the alternating stripes before painting the selected items light blue.
			ColoriseNotes(); //re-colourer stuff
			string tagText = "";

			foreach(ListViewItem note in listViewNotes.SelectedItems)
				note.BackColor = Color.LightSkyBlue;

			// A listed name with no file yet, such as an unnamed "New Note", loads as empty text.
			if (File.Exists(this._notesRoot + "\\" + this._noteSelected))
			{
				StreamReader sr  = File.OpenText(this._notesRoot + "\\" + this._noteSelected);
				tagText = sr.ReadToEnd();
				sr.Close();
				buttonSave.Enabled = false;
			}

			textBoxNote.Text = tagText;
			textBoxNote.Enabled = true;
			this.Cursor = Cursors.Default;
		}

		private void textBoxNote_TextChanged(object sender, System.EventArgs e)
		{
			if (this._noteSelected == null)
				return;

			// Clearing the text never disables Save; only non-empty text enables it.
			if (textBoxNote.Text != "")
				buttonSave.Enabled = true;

			// This counts characters, so it reaches the maximum only when the text box hits its
			// MaxLength.
			this._noteSize = textBoxNote.Text.Length;
			// For example, at the MaxLength of 4000 characters the label reads "Note Size: 4000
			// Bytes. (Maximum)".
			labelStatus.Text = "Note Size: " + _noteSize + " Bytes.";
			if(this._noteSize == textBoxNote.MaxLength)
				labelStatus.Text +=" (Maximum)";
		}

		/// <summary>
		///	saves a note to the iPod
		/// </summary>
		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			//if no note is selected, then no saving please
			if (this._noteSelected == null)
				return;

			//save the note in the given path and delete the old name if necessary
			this.Cursor = Cursors.WaitCursor;

			//old name exists, new one called
			//rename contents and delete old note
			//if old name doesnt exist, ignore file contents and overwrite new with current text box text
			if (File.Exists(this._notesRoot + "\\" + this._noteSelected))
			{
				//copy this file to working backup, over one that an earlier failed save left
				File.Copy(this._notesRoot + "\\" + this._noteSelected,this._notesRoot + "\\" + this._noteSelected + ".BACKUP",true);

				try
				{
					//delete old file
					File.Delete(this._notesRoot + "\\" + this._noteSelected);

					//write out a new copy with the new name
					this.WriteNoteToFile(textBoxNote.Text,this._noteSelected);
					
					//delete the old backup
					File.Delete(this._notesRoot + "\\" + this._noteSelected + ".BACKUP");
				}
				catch (Exception)
				{
					//if all else fails..
					//copy the backup into the filename if it exists
					if (File.Exists(this._notesRoot + "\\" + this._noteSelected + ".BACKUP"))
					{
						// Errors while restoring are ignored, so the backup file may remain.
						try
						{
							File.Copy(this._notesRoot + "\\" + this._noteSelected + ".BACKUP",this._notesRoot + "\\" + this._noteSelected, true);
							File.Delete(this._notesRoot + "\\" + this._noteSelected + ".BACKUP");
						}
						catch (Exception) {	}
					}

					// Save stays enabled so the note can be saved again.
					this.Cursor = Cursors.Default;
					// Returns before the final lines, leaving Save enabled.
					MessageBox.Show("The note could not be saved to your iPod.","Save Error..",MessageBoxButtons.OK,MessageBoxIcon.Error);
					return;
				}
			}
			else if (buttonSave.Enabled)
				this.WriteNoteToFile(textBoxNote.Text,this._noteSelected);

			this.Cursor = Cursors.Default;
			// Reached on success, and also when nothing was written because the file did not exist
			// and Save was off.
			buttonSave.Enabled = false;
		}

		/// <summary>
		/// Actual File Writing Function
		/// </summary>
		/// <param name="noteText">Note Text</param>
		/// <param name="noteTitle">Filename</param>
		private void WriteNoteToFile(string noteText, string noteTitle)
		{
			// Returns without writing until Load has set the notes folder.
			if (this._notesRoot == null)
				return;

			// File.CreateText creates or overwrites the file, writing UTF-8 text.
			StreamWriter sw = File.CreateText(this._notesRoot + "\\" + noteTitle);
			if (sw != null)
			{
				try
				{
					sw.Write(noteText);
					sw.Flush();
				}
				finally
				{
					// Closed in finally so the file is released even when Write throws; the
					// exception still reaches buttonSave_Click's catch.
					sw.Close();
				}
			}
		}
		#endregion

		/// <summary>
		/// Stripes the list by position: items 0, 2, 4 get AliceBlue and items 1, 3, 5 get White.
		/// </summary>
		private void ColoriseNotes()
		{
			bool nextNoteBackColour = true;

			foreach (ListViewItem note in listViewNotes.Items)
			{
				if (nextNoteBackColour)
					note.BackColor = Color.AliceBlue;
				else
					note.BackColor = Color.White;
				nextNoteBackColour = !nextNoteBackColour;
			}
		}

		private void contextMenuNotesList_Popup(object sender, System.EventArgs e)
		{
			//get the point where the mouse was right clicked and select that item
			Point clickPoint = listViewNotes.PointToClient(Cursor.Position);
			// Hit-tests the cursor position, converted into list coordinates, to find the item
			// that was right-clicked.
			ListViewItem itemInQuestion = (listViewNotes.GetItemAt(clickPoint.X,clickPoint.Y));
			this.menuItemDeleteNote.Enabled = true;
			this.menuItemRenameNote.Enabled = true;

			//mouse clicked on a track choose to select that track and activate
			//otherwise just select one half of the decision i.e.  specific track or ones that are previously selected
			if (itemInQuestion != null) //mouse clicked on a valid note, choose to first select it
			{
				itemInQuestion.Selected = true;
				return;
			}
			
			//mouse clicked somewhere else
			//else if no tracks are selected then grey out menu items that require one
			//else if tracks are selected leave alone
			if (_noteSelected != null) //if there was a note previously selected choose that
			{
				// Reselects the last item selected through SelectedIndexChanged, by its stored
				// index.
				listViewNotes.Items[this._noteIndexSelected].Selected = true;
				buttonNoteDelete.Enabled = true;
			}
			else //if nothing was selected, continue to grey it out, and de-enable delete..
			{
				this.menuItemDeleteNote.Enabled = false;
				this.menuItemRenameNote.Enabled = false;
				buttonNoteDelete.Enabled = false;
			}		
		}

		/// <summary>
		/// The menu items send their actions through the same handlers as the buttons.
		/// </summary>
		private void menuItemAddNote_Click(object sender, System.EventArgs e)
		{
			this.buttonNoteAdd_Click(this,new EventArgs());
		}

		private void menuItemDeleteNote_Click(object sender, System.EventArgs e)
		{
			this.buttonNoteDelete_Click(this, new EventArgs());
		}

		private void menuItemRenameNote_Click(object sender, System.EventArgs e)
		{
			// Rename goes through the double-click path, which sets _isRenaming.
			if (this._noteSelected != null)
				this.listViewNotes_DoubleClick(this,new EventArgs());
		}
		
		#region Metal Mode Functions
		/// <summary>
		/// Wired to both the title label and the status label, so either one works as a drag handle
		/// for the parent control.
		/// </summary>
		private void metalMoveStart(object sender, System.Windows.Forms.MouseEventArgs mea)
		{
			_metalMoveMode = true;
			_initialMousePosition.X = mea.X;
			_initialMousePosition.Y = mea.Y;
		}

		private void metalModeMove(object sender, System.Windows.Forms.MouseEventArgs mea)
		{
			if (this._metalMoveMode)
			{
				// Moves the parent by the offset from the press point; for example, a press at
				// (10,5) and a move to (14,5) shifts it 4 pixels right.
				this.Parent.Left += mea.X - this._initialMousePosition.X;
				this.Parent.Top += mea.Y - this._initialMousePosition.Y;
			}
		}

		private void metalModeFinish(object sender, System.Windows.Forms.MouseEventArgs mea)
		{
			this._metalMoveMode = false;
		}
		#endregion

		private void listViewNotes_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Delete)
			{
				buttonNoteDelete_Click(this,new EventArgs());
			}
			// Each change of Selected raises SelectedIndexChanged, which saves, recolours and
			// reloads the first selected note.
			if(e.Control && e.KeyCode == Keys.A)
			{
				this.Cursor = Cursors.WaitCursor;
				foreach (ListViewItem note in listViewNotes.Items)
					note.Selected = true;
				this.Cursor = Cursors.Default;
			}
		}

		#region Validation Functions
		private bool NoteNameHasIllegalCharacters(string noteName)
		{
			// A null name, from an edit that ended without change, is not flagged; an empty name
			// is handled by AfterLabelEdit instead.
			if (noteName == null)
				return false;
			else if
				(
				noteName.IndexOf("?") != -1	||
				noteName.IndexOf("*") != -1 ||
				noteName.IndexOf("|") != -1	||
				noteName.IndexOf("<") != -1	||
				noteName.IndexOf(">") != -1	||
				noteName.IndexOf("^") != -1 ||
				noteName.IndexOf("+") != -1 ||
				noteName.IndexOf("=") != -1 ||
				noteName.IndexOf("[") != -1 ||
				noteName.IndexOf("]") != -1 ||
				noteName.IndexOf(@"\") != -1 ||
				noteName.IndexOf("/") != -1 ||
				noteName.IndexOf(":") != -1 ||
				noteName.IndexOf("'") != -1 ||
				noteName.IndexOf("\"") != -1
				)
				return true;
			else
				return false;
		}
		#endregion

		private void buttonBarOutlook_Click(object sender, System.EventArgs e)
		{
			// Created once and sized to cover the list, splitter and text box plus the bottom bar;
			// at the design size that is 160+5+395 = 560 wide and 265+32 = 297 high, starting at
			// the text box's top.
			if (this._impOutlook == null)
			{
				this.SuspendLayout();
				this._impOutlook = new NotesOutlook(false,this._notesRoot);
				this._impOutlook.Top = this.textBoxNote.Top;
				this._impOutlook.Left = this.listViewNotes.Left;
				this._impOutlook.Width = this.listViewNotes.Width + this.textBoxNote.Width + this.splitter1.Width;
				this._impOutlook.Height = this.panelBottomBar.Height + this.textBoxNote.Height;
				this._impOutlook.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
				this._impOutlook.OnNotesOutlookSyncComplete += new NotesOutlook.NotesOutlookSyncComplete(_impOutlook_OnNotesOutlookSyncComplete);
				this.Controls.Add(this._impOutlook);
				this.ResumeLayout(false);
			}
			// Every click fetches the Outlook notes again and brings the panel to the front.
			this._impOutlook.GetOLNotes();
			this._impOutlook.Visible = true;
			this._impOutlook.BringToFront();
		}

		private void _impOutlook_OnNotesOutlookSyncComplete(object sender, System.EventArgs ea)
		{
			// Reloads the list from the folder after the import writes its notes.
			LoadNotesList();
		}
		
	}
}
