/*
 * A user control that lists vCard contacts kept as .vcf files in one folder, shows the selected
 * card's details in a read-only rich text box, and lets cards be added, edited, imported, exported
 * and deleted. Populate loads every card in the folder into _contactCards and lists each card
 * under its position there, which the ListViewItem keeps in its Tag; the later handlers find a
 * card through that Tag. Only cards whose PRODID is "dalroTix" can be edited or deleted, and every
 * card this control saves is stamped with that PRODID. Adding and editing go through a lazily
 * created AddContact pane, whose completion event saves the card and updates the list. The Outlook
 * button opens a lazily created AddbkOutlook pane; the contacts picked there are saved the same
 * way, and then the folder is reloaded. Dragging on the title label or the bottom bar moves the
 * parent control.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace dalrotix
{
	/// <summary>
	/// Populate must run with a usable folder before import, add or Outlook actions, because
	/// vcfFolder is set only there and every save path is built from it.
	/// </summary>
	public class AddbkControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.ListView listViewContacts;
		private System.Windows.Forms.ColumnHeader columnHeaderContact;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panelContacts;
		private System.Windows.Forms.RichTextBox richTextBoxDetails;
		/// <summary>
		/// Add/edit pane. It stays null until initAddEditPane first creates it, and after that it
		/// is reused and only shown and brought to the front.
		/// </summary>
		private AddContact addContact;
		private System.Windows.Forms.ContextMenu contextMenuContacts;
		private System.Windows.Forms.MenuItem menuItemAddCard;
		private System.Windows.Forms.MenuItem menuItemImport;
		private System.Windows.Forms.MenuItem menuItemExport;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItemDeleteCard;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogvCard;
		/// <summary>
		/// Multiselect is on, so one dialog can return several .vcf files, and they are imported in
		/// turn.
		/// </summary>
		private System.Windows.Forms.OpenFileDialog openFileDialogvCard;
        /// <summary>
        /// Parsed cards in load or add order. A card's index here is stored in its ListViewItem's
        /// Tag, so entries are replaced in place, and only Populate clears and reloads the whole
        /// list.
        /// </summary>
        private System.Collections.ArrayList _contactCards;
		private System.Windows.Forms.PictureBox pictureBoxPhone;
		private System.ComponentModel.IContainer components;
        private MenuItem menuItem1;
        private MenuItem menuItemEdit;
		private System.Windows.Forms.Button buttonBarAddContact;
		private System.Windows.Forms.Button buttonBarDelete;
		private System.Windows.Forms.Button buttonBarEdit;
		private Button buttonBarImport;
		private Button buttonBarExport;
		private Panel panelBottomBar;
		/// <summary>
		/// Folder the cards were last loaded from. Populate sets it only after the folder is known
		/// to exist, and save paths are built by joining it with "\\".
		/// </summary>
		private string vcfFolder;
        /// <summary>
        /// True between a mouse-down and a mouse-up on the title label or the bottom bar; while it
        /// is set, mouse moves drag the parent.
        /// </summary>
        private bool _metalMoveMode = false;
        private Button buttonBarOutlook;
        /// <summary>
        /// Mouse position at mouse-down, in the coordinates of the control that was pressed; each
        /// move shifts the parent by the distance from this point.
        /// </summary>
        private Point _initialMousePosition;
        /// <summary>
        /// Passed unchanged to AddbkOutlook when that pane is created.
        /// </summary>
        bool _isDemo = false;
        private ToolTip toolTip1;
        /// <summary>
        /// Outlook import pane, created on the first Outlook click and reused after that.
        /// </summary>
        AddbkOutlook impOutlook = null;
        /// <summary>
        /// Image pasted at the top of the details box when a single card is shown.
        /// </summary>
        private System.Drawing.Bitmap _cardBmp;

		public AddbkControl(bool isDemo)
		{
			InitializeComponent();
			_isDemo = isDemo;
			_contactCards = new ArrayList();
			// Bitmap(Type, string) reads card.bmp from a resource embedded in the assembly and
			// scoped to this type's namespace.
			_cardBmp = new Bitmap(typeof(AddbkControl), "card.bmp");
		}

		protected override void Dispose( bool disposing )
		{
			// The components container holds the image list and the tool tip that were created
			// with it; the base Dispose handles the child controls.
			if( disposing ) { if (components != null) components.Dispose(); }
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Builds the layout: the title label on top, the contact list in a left panel next to a
		/// splitter, the details box filling the rest, and a button bar at the bottom. Each bar
		/// button shares the click handler of the matching context-menu item, and Delete, Edit and
		/// Export start disabled until a selection turns them on.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AddbkControl));
			this.labelTitle = new System.Windows.Forms.Label();
			this.listViewContacts = new System.Windows.Forms.ListView();
			this.columnHeaderContact = new System.Windows.Forms.ColumnHeader();
			this.contextMenuContacts = new System.Windows.Forms.ContextMenu();
			this.menuItemEdit = new System.Windows.Forms.MenuItem();
			this.menuItemExport = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemAddCard = new System.Windows.Forms.MenuItem();
			this.menuItemImport = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItemDeleteCard = new System.Windows.Forms.MenuItem();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panelContacts = new System.Windows.Forms.Panel();
			this.richTextBoxDetails = new System.Windows.Forms.RichTextBox();
			this.folderBrowserDialogvCard = new System.Windows.Forms.FolderBrowserDialog();
			this.openFileDialogvCard = new System.Windows.Forms.OpenFileDialog();
			this.pictureBoxPhone = new System.Windows.Forms.PictureBox();
			this.buttonBarAddContact = new System.Windows.Forms.Button();
			this.buttonBarDelete = new System.Windows.Forms.Button();
			this.buttonBarEdit = new System.Windows.Forms.Button();
			this.buttonBarImport = new System.Windows.Forms.Button();
			this.buttonBarExport = new System.Windows.Forms.Button();
			this.panelBottomBar = new System.Windows.Forms.Panel();
			this.buttonBarOutlook = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panelContacts.SuspendLayout();
			this.panelBottomBar.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.BackColor = System.Drawing.Color.Transparent;
			this.labelTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelTitle.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.labelTitle.Location = new System.Drawing.Point(0, 0);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(512, 23);
			this.labelTitle.TabIndex = 1;
			this.labelTitle.Text = "  iPod Contacts Manager";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelTitle.MouseUp += new System.Windows.Forms.MouseEventHandler(this.metalModeFinish);
			this.labelTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.metalModeMove);
			this.labelTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.metalMoveStart);
			// 
			// listViewContacts
			// 
			this.listViewContacts.AllowDrop = true;
			this.listViewContacts.BackColor = System.Drawing.Color.White;
			this.listViewContacts.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listViewContacts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                               this.columnHeaderContact});
			this.listViewContacts.ContextMenu = this.contextMenuContacts;
			this.listViewContacts.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewContacts.FullRowSelect = true;
			this.listViewContacts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewContacts.Location = new System.Drawing.Point(0, 0);
			this.listViewContacts.Name = "listViewContacts";
			this.listViewContacts.Size = new System.Drawing.Size(184, 249);
			this.listViewContacts.SmallImageList = this.imageList;
			this.listViewContacts.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listViewContacts.TabIndex = 2;
			this.listViewContacts.View = System.Windows.Forms.View.Details;
			this.listViewContacts.VisibleChanged += new System.EventHandler(this.listViewContacts_VisibleChanged);
			this.listViewContacts.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listViewContacts_KeyUp);
			this.listViewContacts.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewContacts_DragDrop);
			this.listViewContacts.DragEnter += new System.Windows.Forms.DragEventHandler(this.listViewContacts_DragEnter);
			this.listViewContacts.SelectedIndexChanged += new System.EventHandler(this.listViewContacts_SelectedIndexChanged);
			// 
			// columnHeaderContact
			// 
			this.columnHeaderContact.Text = "Contacts";
			this.columnHeaderContact.Width = 138;
			// 
			// contextMenuContacts
			// 
			this.contextMenuContacts.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                                this.menuItemEdit,
                                                                                                this.menuItemExport,
                                                                                                this.menuItem1,
                                                                                                this.menuItemAddCard,
                                                                                                this.menuItemImport,
                                                                                                this.menuItem4,
                                                                                                this.menuItemDeleteCard});
			this.contextMenuContacts.Popup += new System.EventHandler(this.contextMenuContacts_Popup);
			// 
			// menuItemEdit
			// 
			this.menuItemEdit.Index = 0;
			this.menuItemEdit.Text = "Edit Card...";
			this.menuItemEdit.Click += new System.EventHandler(this.menuItemEdit_Click);
			// 
			// menuItemExport
			// 
			this.menuItemExport.Index = 1;
			this.menuItemExport.Text = "Export vCard...";
			this.menuItemExport.Click += new System.EventHandler(this.menuItemExport_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.Text = "-";
			// 
			// menuItemAddCard
			// 
			this.menuItemAddCard.Index = 3;
			this.menuItemAddCard.Text = "Add Card";
			this.menuItemAddCard.Click += new System.EventHandler(this.menuItemAddCard_Click);
			// 
			// menuItemImport
			// 
			this.menuItemImport.Index = 4;
			this.menuItemImport.Text = "Import vCard...";
			this.menuItemImport.Click += new System.EventHandler(this.menuItemImport_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 5;
			this.menuItem4.Text = "-";
			// 
			// menuItemDeleteCard
			// 
			this.menuItemDeleteCard.Index = 6;
			this.menuItemDeleteCard.Text = "Delete Card";
			this.menuItemDeleteCard.Click += new System.EventHandler(this.menuItemDeleteCard_Click);
			// 
			// imageList
			// 
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.Color.Silver;
			this.splitter1.Location = new System.Drawing.Point(184, 23);
			this.splitter1.MinSize = 150;
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(5, 249);
			this.splitter1.TabIndex = 3;
			this.splitter1.TabStop = false;
			this.splitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoved);
			// 
			// panelContacts
			// 
			this.panelContacts.Controls.Add(this.listViewContacts);
			this.panelContacts.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelContacts.Location = new System.Drawing.Point(0, 23);
			this.panelContacts.Name = "panelContacts";
			this.panelContacts.Size = new System.Drawing.Size(184, 249);
			this.panelContacts.TabIndex = 5;
			// 
			// richTextBoxDetails
			// 
			this.richTextBoxDetails.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.richTextBoxDetails.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBoxDetails.Location = new System.Drawing.Point(189, 23);
			this.richTextBoxDetails.Name = "richTextBoxDetails";
			this.richTextBoxDetails.ReadOnly = true;
			this.richTextBoxDetails.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
			this.richTextBoxDetails.ShowSelectionMargin = true;
			this.richTextBoxDetails.Size = new System.Drawing.Size(323, 249);
			this.richTextBoxDetails.TabIndex = 6;
			this.richTextBoxDetails.Text = "";
			this.richTextBoxDetails.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.richTextBoxDetails_LinkClicked);
			// 
			// openFileDialogvCard
			// 
			this.openFileDialogvCard.Filter = "vCards (*.vcf)|*.vcf";
			this.openFileDialogvCard.Multiselect = true;
			// 
			// pictureBoxPhone
			// 
			this.pictureBoxPhone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxPhone.BackColor = System.Drawing.Color.White;
			this.pictureBoxPhone.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxPhone.Image")));
			this.pictureBoxPhone.Location = new System.Drawing.Point(336, 152);
			this.pictureBoxPhone.Name = "pictureBoxPhone";
			this.pictureBoxPhone.Size = new System.Drawing.Size(152, 112);
			this.pictureBoxPhone.TabIndex = 7;
			this.pictureBoxPhone.TabStop = false;
			// 
			// buttonBarAddContact
			// 
			this.buttonBarAddContact.BackColor = System.Drawing.Color.LightGray;
			this.buttonBarAddContact.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonBarAddContact.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonBarAddContact.Image = ((System.Drawing.Image)(resources.GetObject("buttonBarAddContact.Image")));
			this.buttonBarAddContact.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonBarAddContact.Location = new System.Drawing.Point(8, 5);
			this.buttonBarAddContact.Name = "buttonBarAddContact";
			this.buttonBarAddContact.Size = new System.Drawing.Size(56, 22);
			this.buttonBarAddContact.TabIndex = 8;
			this.buttonBarAddContact.Text = "Add";
			this.buttonBarAddContact.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonBarAddContact.Click += new System.EventHandler(this.menuItemAddCard_Click);
			// 
			// buttonBarDelete
			// 
			this.buttonBarDelete.BackColor = System.Drawing.Color.LightGray;
			this.buttonBarDelete.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonBarDelete.Enabled = false;
			this.buttonBarDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonBarDelete.Image = ((System.Drawing.Image)(resources.GetObject("buttonBarDelete.Image")));
			this.buttonBarDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonBarDelete.Location = new System.Drawing.Point(72, 5);
			this.buttonBarDelete.Name = "buttonBarDelete";
			this.buttonBarDelete.Size = new System.Drawing.Size(64, 22);
			this.buttonBarDelete.TabIndex = 9;
			this.buttonBarDelete.Text = "Delete";
			this.buttonBarDelete.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonBarDelete.Click += new System.EventHandler(this.menuItemDeleteCard_Click);
			// 
			// buttonBarEdit
			// 
			this.buttonBarEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonBarEdit.BackColor = System.Drawing.Color.LightGray;
			this.buttonBarEdit.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonBarEdit.Enabled = false;
			this.buttonBarEdit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonBarEdit.Image = ((System.Drawing.Image)(resources.GetObject("buttonBarEdit.Image")));
			this.buttonBarEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonBarEdit.Location = new System.Drawing.Point(448, 5);
			this.buttonBarEdit.Name = "buttonBarEdit";
			this.buttonBarEdit.Size = new System.Drawing.Size(56, 22);
			this.buttonBarEdit.TabIndex = 10;
			this.buttonBarEdit.Text = "Edit";
			this.buttonBarEdit.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonBarEdit.Click += new System.EventHandler(this.menuItemEdit_Click);
			// 
			// buttonBarImport
			// 
			this.buttonBarImport.BackColor = System.Drawing.Color.LightGray;
			this.buttonBarImport.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonBarImport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonBarImport.Image = ((System.Drawing.Image)(resources.GetObject("buttonBarImport.Image")));
			this.buttonBarImport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonBarImport.Location = new System.Drawing.Point(144, 5);
			this.buttonBarImport.Name = "buttonBarImport";
			this.buttonBarImport.Size = new System.Drawing.Size(104, 22);
			this.buttonBarImport.TabIndex = 11;
			this.buttonBarImport.Text = "Import vCard";
			this.buttonBarImport.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonBarImport.Click += new System.EventHandler(this.menuItemImport_Click);
			// 
			// buttonBarExport
			// 
			this.buttonBarExport.BackColor = System.Drawing.Color.LightGray;
			this.buttonBarExport.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonBarExport.Enabled = false;
			this.buttonBarExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonBarExport.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.buttonBarExport.Image = ((System.Drawing.Image)(resources.GetObject("buttonBarExport.Image")));
			this.buttonBarExport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonBarExport.Location = new System.Drawing.Point(256, 5);
			this.buttonBarExport.Name = "buttonBarExport";
			this.buttonBarExport.Size = new System.Drawing.Size(104, 22);
			this.buttonBarExport.TabIndex = 12;
			this.buttonBarExport.Text = "Export vCard";
			this.buttonBarExport.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonBarExport.Click += new System.EventHandler(this.menuItemExport_Click);
			// 
			// panelBottomBar
			// 
			this.panelBottomBar.BackColor = System.Drawing.Color.Transparent;
			this.panelBottomBar.Controls.Add(this.buttonBarOutlook);
			this.panelBottomBar.Controls.Add(this.buttonBarAddContact);
			this.panelBottomBar.Controls.Add(this.buttonBarDelete);
			this.panelBottomBar.Controls.Add(this.buttonBarImport);
			this.panelBottomBar.Controls.Add(this.buttonBarEdit);
			this.panelBottomBar.Controls.Add(this.buttonBarExport);
			this.panelBottomBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottomBar.Location = new System.Drawing.Point(0, 272);
			this.panelBottomBar.Name = "panelBottomBar";
			this.panelBottomBar.Size = new System.Drawing.Size(512, 32);
			this.panelBottomBar.TabIndex = 13;
			this.panelBottomBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.metalModeFinish);
			this.panelBottomBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.metalModeMove);
			this.panelBottomBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.metalMoveStart);
			// 
			// buttonBarOutlook
			// 
			this.buttonBarOutlook.BackColor = System.Drawing.Color.LightGray;
			this.buttonBarOutlook.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonBarOutlook.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonBarOutlook.Image = ((System.Drawing.Image)(resources.GetObject("buttonBarOutlook.Image")));
			this.buttonBarOutlook.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonBarOutlook.Location = new System.Drawing.Point(368, 5);
			this.buttonBarOutlook.Name = "buttonBarOutlook";
			this.buttonBarOutlook.Size = new System.Drawing.Size(72, 22);
			this.buttonBarOutlook.TabIndex = 13;
			this.buttonBarOutlook.Text = "Outlook";
			this.buttonBarOutlook.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonBarOutlook.Click += new System.EventHandler(this.buttonBarOutlook_Click);
			// 
			// AddbkControl
			// 
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.pictureBoxPhone);
			this.Controls.Add(this.richTextBoxDetails);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panelContacts);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.panelBottomBar);
			this.Name = "AddbkControl";
			this.Size = new System.Drawing.Size(512, 304);
			this.panelContacts.ResumeLayout(false);
			this.panelBottomBar.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		#region populate
		/// <summary>
		/// Rebuilds _contactCards and the list from the given folder and creates the folder first
		/// if it is missing. A null or empty path, or a folder that cannot be created, returns
		/// early and leaves the old list and vcfFolder as they were.
		/// </summary>
		public void Populate(string vcFolderPath)
		{
			Cursor = Cursors.WaitCursor;

			if(vcFolderPath == null || vcFolderPath == "")
			{
				Cursor = Cursors.Default;
				return;
			}

			if(!Directory.Exists(vcFolderPath))
			{
				try
				{
					Directory.CreateDirectory(vcFolderPath);
				}
				catch(Exception)
				{
					Cursor = Cursors.Default;
					return;
				}
			}

			// Both collections are cleared together so that the Tags, which start again from 0,
			// line up with the reloaded _contactCards.
			_contactCards.Clear();
			listViewContacts.Items.Clear();
			vcfFolder = vcFolderPath;

			string[] filesList;
			// GetFiles returns only the files directly in the folder, not those in subfolders.
			filesList = Directory.GetFiles(vcFolderPath);

			foreach(string fileName in filesList) 
			{
				// EndsWith is case-sensitive here, so a file named with an upper-case .VCF
				// extension is not read.
				if(fileName.EndsWith(".vcf"))
				{
					// ReadVCF returns a Queue, because one file may hold several cards, and
					// AddRange appends all of them in queue order.
					_contactCards.AddRange(zalrador.vcard.vCard.ReadVCF(fileName));
				}
			}
			
			// cardIndex follows each card's position in _contactCards. A card with an empty name
			// is left out of the list but still uses up an index, so the Tags of the cards after
			// it stay correct.
			int cardIndex = 0;
			// BeginUpdate stops the list from redrawing on every Add until EndUpdate.
			listViewContacts.BeginUpdate();
			foreach(zalrador.vcard.vCardContent currentvCard in _contactCards)
			{
				AddContactToList(currentvCard, cardIndex);
				cardIndex += 1;
			}
			listViewContacts.EndUpdate();
			ShowNoContact();
			Refresh();
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Adds a given zalrador.vcard.vCardContent to the list at a given index. 
		/// </summary>
		/// <param name="currentvCard">(Parsed) contact card to add. Changes made to this card while in the list will not be recorded.</param>
		/// <param name="index">Index to store in the ListViewItem Tag. Usually, this is the index location of this card in _contactCards.</param>
		private void AddContactToList(zalrador.vcard.vCardContent currentvCard, int index)
		{
		    string cardName = GetCardName(ref currentvCard);

			// GetCardName returns "" when both the family and the given name are empty; such a
			// card stays in _contactCards but gets no list item.
			if(cardName != "")
			{
					// Image 0 marks an editable card with the "dalroTix" PRODID, and image 1 a
					// read-only one.
					ListViewItem lvItem = new ListViewItem(cardName, CardCanEdit(ref currentvCard) ? 0 : 1);

					lvItem.Tag = index;
					listViewContacts.Items.Add(lvItem);
			}
		}
        
		/// <summary>
		/// Zebra-strips the list view for easy readability. Should be called whenever you update the list view.
		/// </summary>
		private void ColoriseList()
		{
			// Sorting first puts the items in display order, so the stripes alternate by visible
			// row: rows 0, 2 and 4 get AliceBlue and rows 1 and 3 get White.
			listViewContacts.Sort();
			listViewContacts.BeginUpdate();
			
			bool colour = true;
			// Every row, selected or not, gets its stripe colour back, so callers that want the
			// selection highlighted repaint it after this call.
			foreach(ListViewItem i in listViewContacts.Items) 
			{
				if(colour)
					i.BackColor = Color.AliceBlue;
				else
					i.BackColor = Color.White;

				colour = !colour;
			}
			listViewContacts.EndUpdate();
		}
		#endregion


		private void splitter1_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			// Keeps the only column 20 pixels narrower than the list; a list 200 pixels wide gets
			// a column 180 wide.
			listViewContacts.Columns[0].Width =  listViewContacts.Width - 20;
		}



		/// <summary>
		/// Replaces the details with a grey prompt and shows the phone picture. The prompt is a
		/// short "select a contact" hint when the list has items, or instructions for adding a
		/// first contact when it is empty.
		/// </summary>
		private void ShowNoContact()
		{
            richTextBoxDetails.Clear();
            richTextBoxDetails.Font = new Font(this.Font.FontFamily, 10, FontStyle.Regular);
            richTextBoxDetails.ForeColor = Color.Gray;

            if (listViewContacts.Items.Count != 0)
            {
                richTextBoxDetails.AppendText("\r\nSelect a contact to begin.");
            }
            else
            {
                richTextBoxDetails.AppendText("\r\nYour iPod contains no contacts.\r\n");
                richTextBoxDetails.AppendText("Use one of the following options to add your first Contact to your iPod...\r\n\r\n");
                richTextBoxDetails.AppendText("- Enter Contact details manually by pressing the 'Add' button.\r\n");
                richTextBoxDetails.AppendText("- Add details from a vCard file by pressing the 'Import vCard' button.\r\n");
                richTextBoxDetails.AppendText("- Import your Contacts from Outlook by pressing the 'Outlook' button.\r\n");
                richTextBoxDetails.AppendText("\r\n\r\nGet more information by pressing the 'Help' button.");
            }
            // Sets the colour at the caret back to black, so text appended after this call is not
            // grey.
            richTextBoxDetails.SelectionColor = Color.Black;

			pictureBoxPhone.Visible = true;
		}
		/// <summary>
		/// Updates the buttons, the highlight and the details for the current selection. With no
		/// selection it shows the prompt. With several selected cards it enables Delete if any of
		/// them is editable and shows no details. With one card it rebuilds the details from that
		/// card.
		/// </summary>
		private void listViewContacts_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(listViewContacts.SelectedItems.Count == 0)
			{
				ShowNoContact();
				buttonBarDelete.Enabled = false;
				buttonBarEdit.Enabled = false;
				buttonBarExport.Enabled = false;
				ColoriseList();
				return;
			}

			richTextBoxDetails.ForeColor = Color.Black;

			// Only the card of the first selected item is read here; the single-selection branch
			// and the details text both use it.
			int cardIndex = (int)listViewContacts.SelectedItems[0].Tag;
			zalrador.vcard.vCardContent currentvCard = ((zalrador.vcard.vCardContent)(_contactCards[cardIndex]));
            // Export works for any card, editable or not, so any non-empty selection enables it.
            buttonBarExport.Enabled = true;
            
			if(listViewContacts.SelectedItems.Count > 1) // Multiple selection
			{
				// set the buttons up for multiple selections...
				buttonBarDelete.Enabled = false;
    
				// check if any selected cards can be deleted...
				zalrador.vcard.vCardContent checkCard;
				foreach(ListViewItem i in listViewContacts.SelectedItems) 
				{
					checkCard = ((zalrador.vcard.vCardContent)(_contactCards[(int)i.Tag]));
					if(CardCanEdit(ref checkCard))
					{
						buttonBarDelete.Enabled = true;
						break;
					}
				}
				buttonBarEdit.Enabled = false;
			}
			else if(CardCanEdit(ref currentvCard)) // Editable dalroTix contact
			{
				buttonBarDelete.Enabled = true;
				buttonBarEdit.Enabled = true;
			}
			else // Non-editable contact
			{
				buttonBarDelete.Enabled = false;
				buttonBarEdit.Enabled = false;
			}

			if(listViewContacts.SelectedItems.Count > 0)
			{
				// ColoriseList resets every row to its stripe colour, so the selected rows are
				// painted LightSkyBlue after it runs.
				ColoriseList();
				foreach(ListViewItem i in listViewContacts.SelectedItems)
				{
					i.BackColor = Color.LightSkyBlue;
				}
			}

            // The phone picture is hidden whenever at least one card is selected.
            pictureBoxPhone.Visible = false;

			if (listViewContacts.SelectedItems.Count > 1)
			{
				return;		// Don't need to do the rest...
			}
			else
			{
                richTextBoxDetails.Clear();
				// The card bitmap is put on the clipboard and pasted as a bitmap, which is how the
				// image gets into the RichTextBox; whatever the clipboard held before is replaced.
				Clipboard.SetDataObject(_cardBmp, false);

				DataFormats.Format format = DataFormats.GetFormat(DataFormats.Bitmap);

				// The box is made writable only for the paste and is read-only again before any
				// text is appended.
				richTextBoxDetails.ReadOnly = false;
				if (richTextBoxDetails.CanPaste(format))
					richTextBoxDetails.Paste(format);
				richTextBoxDetails.ReadOnly = true;

				richTextBoxDetails.AppendText("\r\n");

				Font bFont = new Font(this.Font.FontFamily, 8, FontStyle.Bold);
				Font rFont = new Font(this.Font.FontFamily, 8, FontStyle.Regular);
				richTextBoxDetails.Font = rFont;

				// The control font becomes bold 11 point for the name line. Each later section
				// sets SelectionFont before it appends, switching between bold headings and
				// regular text.
				richTextBoxDetails.Font = new Font(this.Font.FontFamily, 11, FontStyle.Bold);
				richTextBoxDetails.AppendText(GetCardName(ref currentvCard));
				richTextBoxDetails.AppendText("\r\n");
				
				richTextBoxDetails.SelectionFont = rFont;
		
				if(currentvCard.TITLE != null && currentvCard.TITLE != "")
				{
					richTextBoxDetails.SelectionFont = rFont;
					richTextBoxDetails.AppendText(currentvCard.TITLE + "\r\n"); // This is the position in the company, not the qualifications...
				}

				// The non-empty ORG parts are appended one after another with no separator. Any
				// exception while walking ORG is ignored, so the rest of the details still
				// appears.
				if(currentvCard.ORG != null)
				{
					try
					{
						foreach(string orgItem in currentvCard.ORG)
						{
							if(orgItem != "")
							{
								richTextBoxDetails.SelectionFont = rFont;
								richTextBoxDetails.AppendText(orgItem);
							}
						}
					}
					catch(Exception)
					{
					}
				}
				
				richTextBoxDetails.AppendText("\r\n\r\n");

				// Telephone Record(s)
				//   - Location Type (work/home/other/preferred)
				//   - Number
				//   - Is Fax ?
				//   - Is Modem ?
				//   - Is Cell ?
				//   - Is Pager ?
				if(currentvCard.TEL != null && currentvCard.TEL.Count != 0)
				{
					richTextBoxDetails.SelectionFont = bFont;
					richTextBoxDetails.AppendText("Telephone\r\n");
					richTextBoxDetails.SelectionFont = rFont;

					// The TEL field may appear multiple times, one for each TEL number...
					foreach(zalrador.vcard.TEL_Definition tel in currentvCard.TEL)
					{
						richTextBoxDetails.SelectionFont = rFont;
						richTextBoxDetails.AppendText("\t");
                        // The location type's enum name is printed only when it is not zero. An
                        // untyped mobile number therefore shows as a tab, "mobile: " and the
                        // number.
                        if (tel.LocationType != 0)
						    richTextBoxDetails.AppendText(tel.LocationType.ToString() + " "); 

						// Add Telephone Type...
						if(tel.IsCell) 
						{
							richTextBoxDetails.AppendText("mobile: ");
						}
						else if(tel.IsFax)
						{
							richTextBoxDetails.AppendText("fax: ");
						}
						else if(tel.IsPager)
						{
							richTextBoxDetails.AppendText("pager: ");
						}
						else if(tel.IsModem)
						{
							richTextBoxDetails.AppendText("modem: ");
						}
						else
						{
							richTextBoxDetails.AppendText(": ");
						}

						// ...and number ;-)
						richTextBoxDetails.AppendText(tel.TelephoneNumber.ToString() + "\r\n");
					}
					richTextBoxDetails.AppendText("\r\n");
				}

				// E-mail record(s)
				if(currentvCard.EMAIL != null && currentvCard.EMAIL.Count != 0)
				{
					richTextBoxDetails.SelectionFont = bFont;
					richTextBoxDetails.AppendText("E-Mail\r\n");
					richTextBoxDetails.SelectionFont = rFont;

					foreach(zalrador.vcard.EMAIL_Definition email in currentvCard.EMAIL)
					{
						richTextBoxDetails.SelectionFont = rFont;
						richTextBoxDetails.AppendText("\t" + email.EmailAddress + "\r\n");
					}
					richTextBoxDetails.AppendText("\r\n");
				}

				// URL
				if(currentvCard.URL != null && currentvCard.URL != "")
				{
					richTextBoxDetails.SelectionFont = bFont;
					richTextBoxDetails.AppendText("Web\r\n");
					richTextBoxDetails.SelectionFont = rFont;
					
					richTextBoxDetails.AppendText("\t" + currentvCard.URL + "\r\n");
					richTextBoxDetails.AppendText("\r\n");
				}

				// Address record(s)
				if(currentvCard.ADR != null && currentvCard.ADR.Count != 0)
				{
					// Each address may also have an associated 'Location Type'...
					foreach(zalrador.vcard.ADR_Definition adr in currentvCard.ADR)
					{
						richTextBoxDetails.SelectionFont = bFont;
						// The heading is the LocationType enum name in upper case, followed by "
						// Address".
						richTextBoxDetails.AppendText(adr.LocationType.ToString().ToUpper() + " Address\r\n");
						richTextBoxDetails.SelectionFont = rFont;

						if(adr.ExtendedAddress != null && adr.ExtendedAddress != "")
						{
							richTextBoxDetails.SelectionFont = rFont;
							richTextBoxDetails.AppendText("\t" + adr.ExtendedAddress + "\r\n");
						}
						if(adr.POBox != null && adr.POBox != "")
						{
							richTextBoxDetails.SelectionFont = rFont;
							richTextBoxDetails.AppendText("\t" + adr.POBox + "\r\n");
						}
						if(adr.StreetAddress != null && adr.StreetAddress != "")
						{
							richTextBoxDetails.SelectionFont = rFont;
							// Line breaks and commas in the street split it into tab-indented
							// lines. "1 High St, Flat 2" becomes "\t1 High St" and then "\t Flat
							// 2", and the second line keeps its leading space.
							richTextBoxDetails.AppendText("\t" + adr.StreetAddress.Replace("\r\n", "\r\n\t").Replace(",", "\r\n\t") + "\r\n");
						}
						if(adr.Locality != null && adr.Locality != "")
						{
							richTextBoxDetails.SelectionFont = rFont;
							richTextBoxDetails.AppendText("\t" + adr.Locality + "\r\n");
						}
						if(adr.Region != null && adr.Region != "")
						{
							richTextBoxDetails.SelectionFont = rFont;
							richTextBoxDetails.AppendText("\t" + adr.Region + "\r\n");
						}
						if(adr.Country != null && adr.Country != "")
						{
							richTextBoxDetails.SelectionFont = rFont;
							richTextBoxDetails.AppendText("\t" + adr.Country + "\r\n");
						}
						if(adr.PostCode != null && adr.PostCode != "")
						{
							richTextBoxDetails.SelectionFont = rFont;
							richTextBoxDetails.AppendText("\t" + adr.PostCode + "\r\n");
						}
						richTextBoxDetails.AppendText("\r\n");
					}
				}

				// Categories
				if(currentvCard.CATEGORIES != null && currentvCard.CATEGORIES.Count != 0)
				{
					richTextBoxDetails.SelectionFont = bFont;
					richTextBoxDetails.AppendText("categories:\t");
					// Each category ends with a line break and two tabs, so the next category
					// lines up under the first one after the "categories:" label.
					foreach(string category in currentvCard.CATEGORIES)
					{
						richTextBoxDetails.SelectionFont = rFont;
						richTextBoxDetails.AppendText(category + "\r\n\t\t");
					}

					richTextBoxDetails.AppendText("\r\n");
				}

				// Note
				if(currentvCard.NOTE != null && currentvCard.NOTE != "")
				{
					richTextBoxDetails.SelectionFont = bFont;
					richTextBoxDetails.AppendText("Note:\r\n");
					richTextBoxDetails.SelectionFont = rFont;
					
					richTextBoxDetails.AppendText(currentvCard.NOTE + "\r\n");
				}
                
                richTextBoxDetails.Refresh();
			}
		}
		#region vCard Import/Export

		/// <summary>
		/// Saves the selected vCards in the list back to a vCard file.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemExport_Click(object sender, System.EventArgs e)
		{
			// With nothing selected the folder dialog is not shown.
			if(listViewContacts.SelectedItems.Count == 0)
			{
				return;
			}
			folderBrowserDialogvCard.Description = "Select the folder you wish to save this vCard into...";
			if(folderBrowserDialogvCard.ShowDialog() == DialogResult.OK)
			{
				string saveFile;
				string cardName;
				foreach(ListViewItem i in listViewContacts.SelectedItems)
				{
					// The file is named after the list text, for example "Smith, John.vcf", with
					// characters a file name may not hold made '_'. If that name is taken, the
					// current tick count is added before the extension so no existing file is
					// overwritten.
					cardName = i.Text;
					zalrador.Utilities.Utilities.RemoveIllegalChars(ref cardName);
					saveFile = folderBrowserDialogvCard.SelectedPath + "\\" + cardName;
					if(File.Exists(saveFile + ".vcf"))
					{
						DateTime nowTime = DateTime.Now;
						saveFile = saveFile + "_" + nowTime.Ticks.ToString();
					}
					saveFile += ".vcf";
					// The card written is the one at the item's Tag in _contactCards; the list
					// text only gives the file name.
					zalrador.vcard.vCard.WriteVCF(saveFile, ((zalrador.vcard.vCardContent)_contactCards[(int)i.Tag]));
				}
			}
		}

		/// <summary>
		/// Handles displaying of the contextual menu for contact list.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void contextMenuContacts_Popup(object sender, System.EventArgs e)
		{
			// ...and count selected items
			if(listViewContacts.SelectedItems.Count == 0)
			{
				// With nothing selected, every item that needs a card is disabled; Add Card and
				// Import vCard stay enabled.
				menuItemDeleteCard.Enabled = false;
				menuItemExport.Enabled = false;
				menuItemEdit.Enabled = false;
				return;
			}

			// These rules match the button rules in listViewContacts_SelectedIndexChanged, so the
			// menu and the bar agree for the same selection.
			if(listViewContacts.SelectedItems.Count > 1) // Multiple selection
			{
				// set the menu items up for multiple selections...
				menuItemExport.Enabled = true;
				menuItemEdit.Enabled = false;
				menuItemDeleteCard.Enabled = false;
    
				// check if any selected cards can be deleted...
				zalrador.vcard.vCardContent checkCard;
				foreach(ListViewItem i in listViewContacts.SelectedItems) 
				{
					checkCard = ((zalrador.vcard.vCardContent)(_contactCards[(int)i.Tag]));
					if(CardCanEdit(ref checkCard))
					{
						menuItemDeleteCard.Enabled = true;
						break;
					}
				}
			}
			else // Single Selection
			{
				menuItemExport.Enabled = true;
				// Check if selected card is dalroTix card...
				zalrador.vcard.vCardContent currentvCard = ((zalrador.vcard.vCardContent)(_contactCards[(int)listViewContacts.SelectedItems[0].Tag]));
				if(CardCanEdit(ref currentvCard))
				{
					menuItemDeleteCard.Enabled = true;
					menuItemEdit.Enabled = true;
				}
				else
				{
					menuItemDeleteCard.Enabled = false;
					menuItemEdit.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Gets a name format suitable for use to display in a list for a given vCard using "FamilyName, GivenName"
		/// </summary>
		/// <param name="_nc">The vCard content you wish to parse the name of.</param>
		/// <returns>A formatted "FamilyName, GivenName" as a string.</returns>
		private string GetCardName(ref zalrador.vcard.vCardContent _nc) 
		{
			// Builds "FamilyName, GivenName". Family "Smith" and given "John" give "Smith, John";
			// family alone gives "Smith"; given alone gives "John"; neither gives "", which
			// AddContactToList treats as a card not to list.
			string nameString = "";

			if(_nc.N.FamilyName != null && _nc.N.FamilyName != "") 
				nameString = _nc.N.FamilyName;

			if(_nc.N.FamilyName != null && _nc.N.FamilyName != "" && _nc.N.GivenName != null && _nc.N.GivenName != "")
				nameString += ", ";

			if(_nc.N.GivenName != "")
				nameString += _nc.N.GivenName;
				
			return(nameString);
		}

		/// <summary>
		/// Each chosen file goes through ProcessvCard. After that the list is restriped, and the
		/// prompt is shown if nothing is selected; cancelling the dialog changes nothing.
		/// </summary>
		private void menuItemImport_Click(object sender, System.EventArgs e)
		{
			if(openFileDialogvCard.ShowDialog() == DialogResult.OK)
			{
				Cursor = Cursors.WaitCursor;

				foreach(string fileName in openFileDialogvCard.FileNames)
				{
					ProcessvCard(fileName);
				}
				
				ColoriseList();
				if(listViewContacts.SelectedItems.Count == 0)
				{
					ShowNoContact();
				}
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Imports a vCard file, and saves a copy in the vCard directory.
		/// </summary>
		/// <param name="file">File to import.</param>
		/// <returns>The index value as it is stored in _contactCards of the vCard read, or a -1 if operation fails.</returns>
		private int ProcessvCard(string file) 
		{
			// Cards are taken from the queue until one gets a UID that is not empty. That card is
			// saved as <UID>.vcf in vcfFolder with the "dalroTix" PRODID, appended to
			// _contactCards and the list, and its index is returned. If no card qualifies, the
			// method returns -1.
			Queue cardQueue = zalrador.vcard.vCard.ReadVCF(file);
			int cardIndex = 0;
			while(cardIndex < cardQueue.Count)
			{
				zalrador.vcard.vCardContent currentvCard = (zalrador.vcard.vCardContent)cardQueue.Dequeue();

				// Generate a UID for the card
				currentvCard.UID = zalrador.vcard.vCard.GenerateUID(ref currentvCard);

				// An empty UID means the card is neither saved nor listed, and the loop goes on to
				// the next card in the queue.
				string saveFileName = currentvCard.UID;
				if(saveFileName != "")
				{
					// The path is kept on the card so that deleting and editing can find its file
					// later.
					currentvCard.fileName = vcfFolder + "\\" + saveFileName + ".vcf";					
					currentvCard.PRODID = "dalroTix";					// Mark card as dalroTix created 
					zalrador.vcard.vCard.WriteVCF(vcfFolder + "\\" + saveFileName + ".vcf", currentvCard);
					
					// ArrayList.Add returns the new card's index, which becomes the Tag of its
					// list item.
					int retVal = _contactCards.Add(currentvCard);
					AddContactToList(currentvCard, retVal);

					return(retVal);	
				}		
			}
			return(-1);		// Return an index that doesn't exist...
		}
		#endregion vCard Import/Export

		/// <summary>
		/// Deletes the selected contacts from iPod, If no contacts were selected, does nothing.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemDeleteCard_Click(object sender, System.EventArgs e)
		{
			if(listViewContacts.SelectedItems.Count == 0)
			{
				return;
			}

			Cursor = Cursors.WaitCursor;
            int cardIndex;
            zalrador.vcard.vCardContent currentvCard;
            string fileName;

			// A removed item also leaves SelectedItems, so i is stepped back after each removal to
			// look at the item that moved into its place.
			for(int i = 0; i < listViewContacts.SelectedItems.Count; i++) 
			{	
				cardIndex = (int)(listViewContacts.SelectedItems[i].Tag);
				currentvCard = ((zalrador.vcard.vCardContent)(_contactCards[cardIndex]));

				// Cards without the "dalroTix" PRODID are skipped, so in a mixed selection only
				// the editable cards are deleted and the rest stay selected.
				if(CardCanEdit(ref currentvCard))
				{
					fileName = currentvCard.fileName;

					try
					{
						if(File.Exists(fileName))
						{
							// The card's entry stays in _contactCards, so the Tags of the
							// remaining items still point at the right cards.
							File.Delete(fileName);
						}
					}
					catch(Exception)
					{
						// The file stays, so its item stays listed and selected.
						continue;
					}
                    listViewContacts.Items.Remove(listViewContacts.SelectedItems[i]);
                    i--;
				}		
			}
			// The details go back to the prompt, because a deleted card may have been on show.
			ShowNoContact();
			ColoriseList();
			Cursor = Cursors.Default;
		}
		/// <summary>
		/// checks whether an vCard was "created" by dalroTix...
		/// </summary>
		/// <param name="vc">vCard to check.</param>
		/// <returns>True if card was created by dalroTix, false if not.</returns>
		private bool CardCanEdit(ref zalrador.vcard.vCardContent vc) 
		{
			// A card counts as editable only if its PRODID is exactly "dalroTix". Cards written by
			// anything else are shown but stay read-only.
			if(vc.PRODID != null && vc.PRODID == "dalroTix")
			{
				return(true);
			}
			return(false);
		}

		/// <summary>
		/// Shows the add pane over the list and the details, cleared, for a new card. Saving comes
		/// back through addContact_OnAddContactComplete.
		/// </summary>
		private void menuItemAddCard_Click(object sender, System.EventArgs e)
		{
			// This must run first, because addContact is null until the pane has been opened once.
			initAddEditPane();
			addContact.BringToFront();
			addContact.Visible = true;
			addContact.ClearAllContent();
			addContact.Focus();
		}
		
		#region Add / Edit Card

		/// <summary>
		/// Needs no work here: nothing is saved or listed before the complete event.
		/// </summary>
		private void addContact_OnAddContactCancelled(object sender, EventArgs ea)
		{
		}

		/// <summary>
		/// Saves a card from the pane, or from the Outlook import, and updates the list. An edit
		/// writes back to the file the card came from; a new card goes to &lt;UID&gt;.vcf in
		/// vcfFolder.
		/// </summary>
		private void addContact_OnAddContactComplete(object sender, AddContactEventArgs aceaIN)
		{
			Cursor = Cursors.WaitCursor;
			string vcfSavePath;

			zalrador.vcard.vCardContent newvCard = aceaIN.vCard; 

			if(addContact != null && addContact.IsEditing)
			{
				vcfSavePath = addContact.OriginalSavePath;
				// An edit with a blank original path is dropped without saving anything.
				if(vcfSavePath == "")
				{
					Console.WriteLine("Edited save path is blank");
					Cursor = Cursors.Default;
					return;
				}
			}
			else
			{
				vcfSavePath = vcfFolder + "\\";
				vcfSavePath += newvCard.UID;
				vcfSavePath += ".vcf";
			}

			bool vCardExists = File.Exists(vcfSavePath);

			// A new card whose file already exists is refused unless Overwrite is set; an edit
			// always writes over its own file.
			if(vCardExists && addContact != null && !addContact.IsEditing && !aceaIN.Overwrite) // If card already exists...
			{
                MessageBox.Show("A contact by this name already exists.\r\nThis contact will not be added to your iPod.", "Contact Already Exists", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2);
                Cursor = Cursors.Default;
                return;
			}

			newvCard.fileName = vcfSavePath;
			newvCard.PRODID = "dalroTix";
			zalrador.vcard.vCard.WriteVCF(vcfSavePath, newvCard); // Save changes

			// Should not list already exist contact if Edit was canceled...
            int idx, i;
			// Three cases follow. A file that did not exist adds and selects the card, an edit
			// replaces the selected card at its Tag index, and an overwrite replaces the card with
			// the same UID.
			if(!vCardExists) 
			{
				AddContactToList(newvCard, _contactCards.Add(newvCard));
				ColoriseList();
				
				// select the newly added list member...
				foreach(ListViewItem lvi in listViewContacts.Items)
				{
					// The new item is found by its display text, so every item with the same name
					// ends up selected, and the details are refreshed for each match.
					if(lvi.Text == GetCardName(ref newvCard))
					{	
						lvi.Selected = true;
						listViewContacts_SelectedIndexChanged(this, new System.EventArgs());
					}
					else
					{
						lvi.Selected = false;
					}
				}
			}
			else if(listViewContacts.SelectedItems.Count != 0 && addContact != null && addContact.IsEditing) // Should find old card, and update it with new/edited card...
			{
				// Replacing the card at the same index keeps the item's Tag valid.
				idx = (int)listViewContacts.SelectedItems[0].Tag;
				_contactCards[idx] = newvCard;
				listViewContacts.SelectedItems[0].Text = GetCardName(ref newvCard);
				ColoriseList();
				listViewContacts_SelectedIndexChanged(this, new System.EventArgs());
			}
			else if(aceaIN.Overwrite)
			{
				// find the 'parent' contact to repeated card and update...
				i = 0;
				// When overwriting, the first card in _contactCards with the same UID is replaced,
				// and so is the text of the list item that shows it.
				foreach(zalrador.vcard.vCardContent currentvCard in _contactCards)
				{
					if(currentvCard.UID == newvCard.UID)
					{
						_contactCards[i] = newvCard;
						break;
					}
					i++;
				}
				// If no UID matched, i ends equal to the card count. No Tag holds that value, so
				// no item text changes.
				foreach(ListViewItem lvi in listViewContacts.Items)
				{
					if((int)lvi.Tag == i)
					{
						lvi.Text = GetCardName(ref newvCard);
					}
				}
				ColoriseList();
			
			}
			if(listViewContacts.SelectedItems.Count == 0)
			{
				ShowNoContact();
			}
			Cursor = Cursors.Default;
			if(addContact != null)
			{
				// Cleared after every save that gets this far, so a later completion is not taken
				// as an edit unless the pane is set to editing again.
				addContact.IsEditing = false;
			}
		}
		#endregion

		/// <summary>
		/// Only absolute links with an http, https, ftp, mailto, news or nntp scheme are opened
		/// through Process.Start. Any other text, and any error from starting it, is ignored.
		/// </summary>
		private void richTextBoxDetails_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e)
		{ 
			// ...isn't your browser application wonderful? 
			// ...it can handle email addresses, web addresses, and even newsgroups :)

			try
			{
				if(IsBrowsableLink(e.LinkText))
				{
					System.Diagnostics.Process.Start(e.LinkText);
				}
			}
			catch(Exception)
			{
				
			}
		}

		private static bool IsBrowsableLink(string linkText)
		{
			Uri uri;
			// Text with no scheme does not parse as an absolute URI, so it is rejected before the
			// scheme check.
			if(!Uri.TryCreate(linkText, UriKind.Absolute, out uri))
				return false;
			string scheme = uri.Scheme;
			return scheme == Uri.UriSchemeHttp || scheme == Uri.UriSchemeHttps
				|| scheme == Uri.UriSchemeFtp || scheme == Uri.UriSchemeMailto
				|| scheme == Uri.UriSchemeNews || scheme == Uri.UriSchemeNntp;
		}

		/// <summary>
		/// Opens the pane filled from the first selected card. A read-only card is refused after
		/// the pane has been created but before it is filled or shown.
		/// </summary>
		private void menuItemEdit_Click(object sender, System.EventArgs e)
		{
			if(listViewContacts.SelectedItems.Count == 0)
			{
				return;
			}
            initAddEditPane();

            int cardIndex = (int)(listViewContacts.SelectedItems[0].Tag);
            zalrador.vcard.vCardContent currentvCard = ((zalrador.vcard.vCardContent)(_contactCards[cardIndex]));
			if(!CardCanEdit(ref currentvCard))
			{
				return;
			}


            addContact.ClearAllContent();
            addContact.PopulateCardDetail(ref currentvCard);
            addContact.BringToFront();
            addContact.Visible = true;
            addContact.Focus();
		}

        /// <summary>
        /// Starts dragging the parent control from the title label or the bottom bar.
        /// </summary>
        private void metalMoveStart(object sender, MouseEventArgs e)
        {
            _metalMoveMode = true;
            _initialMousePosition.X = e.X;
            _initialMousePosition.Y = e.Y;
        }

        private void metalModeMove(object sender, MouseEventArgs e)
        {
            if (_metalMoveMode)
            {
                // e is relative to the pressed control, which moves with the parent, so its
                // distance from the start point is the step since the last move. A start at (10,5)
                // and a move to (14,5) shift the parent 4 pixels to the right.
                Parent.Left += (e.X - _initialMousePosition.X);
                Parent.Top += (e.Y - _initialMousePosition.Y);                    
            }
        }

        private void metalModeFinish(object sender, MouseEventArgs e)
        {
            _metalMoveMode = false;
        }

        /// <summary>
        /// Prepares AddContact control, if necessary. Only call this if AddContact is NOT visible.
        /// </summary>
        private void initAddEditPane()
        {
            // Creates the pane once, covering the list, the splitter and the details from the top
            // of the details down to the bottom of the bar. It is anchored on all four sides, so
            // it resizes with this control.
            if (addContact == null)
            {
                // Make sure control positioning is as per layout, and not docking. 
                // Control is added to a parent, not the parent's bounds, so...
                SuspendLayout();
                addContact = new AddContact();

                addContact.Top = richTextBoxDetails.Top;
                addContact.Left = listViewContacts.Left;
                addContact.Width = richTextBoxDetails.Right; 
                addContact.Height = panelBottomBar.Height + richTextBoxDetails.Height;
                addContact.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
                addContact.OnAddContactCancelled += new AddContact.AddContactCancelledDelegate(this.addContact_OnAddContactCancelled);
                addContact.OnAddContactComplete += new AddContact.AddContactCompleteDelegate(this.addContact_OnAddContactComplete);
                
                // The pane is added undocked; the callers' BringToFront puts it above the docked
                // children it covers.
                Controls.Add(addContact);
                ResumeLayout(false);
            }
        }

        /// <summary>
        /// Creates the AddbkOutlook pane once, with the demo flag and the vcfFolder of that moment.
        /// Every click then calls SetiPodContacts and Reset on it before showing it.
        /// </summary>
        private void buttonBarOutlook_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;

            // Make sure control positioning is as per layout, and not docking. 
            // Control is added to a parent, not the parent's bounds, so...

            if(impOutlook == null)
            {
                SuspendLayout();
                impOutlook = new AddbkOutlook(_isDemo, vcfFolder);
                impOutlook.Top = richTextBoxDetails.Top;
                impOutlook.Left = listViewContacts.Left;

                // The width spans the list, the splitter and the details; with the designed sizes,
                // 184 + 5 + 323 gives 512, the width of this control.
                impOutlook.Width = listViewContacts.Width + richTextBoxDetails.Width + splitter1.Width;
                impOutlook.Height = panelBottomBar.Height + richTextBoxDetails.Height;
                impOutlook.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;

                impOutlook.OnOutlookSelectionComplete += new dalrotix.AddbkOutlook.OutlookSelectionComplete(impOutlook_OnOutlookSelectionComplete);
                Controls.Add(impOutlook);
                ResumeLayout(false);
            }

            impOutlook.SetiPodContacts();
            impOutlook.Reset();

            Cursor = Cursors.Default;

            impOutlook.Visible = true;
            impOutlook.BringToFront();
        }


        private void impOutlook_OnOutlookSelectionComplete(object sender, EventArgs ea)
        {
            // Each picked contact is passed to addContact_OnAddContactComplete with true as the
            // second argument. Populate then reloads the folder, so the list and the Tags are
            // rebuilt from the saved files.
            foreach(zalrador.vcard.vCardContent adc in impOutlook.SelectedContactDetails)
            {
                addContact_OnAddContactComplete(this, new AddContactEventArgs(adc, true));
            }

            Populate(vcfFolder);
        }


        private void listViewContacts_KeyUp(object sender, KeyEventArgs e)
        {
            // Ctrl+A selects every item, and Delete runs the same handler as the Delete button.
            if(e.Control && e.KeyCode == Keys.A)
            {
                Cursor = Cursors.WaitCursor;
                foreach(ListViewItem i in listViewContacts.Items) 
                {
                    i.Selected = true;
                }                 
                Cursor = Cursors.Default;
            }
            else if(e.KeyCode == Keys.Delete)
            {
                menuItemDeleteCard_Click(this, new EventArgs());
            }
        }

        private void listViewContacts_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // cardIndex keeps the result of the last .vcf file processed. The card selected
            // afterwards therefore comes from that file, and none is selected if that file
            // imported nothing.
            int cardIndex = -1;
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) 
            {
                Array a = (Array)e.Data.GetData(DataFormats.FileDrop);          
                foreach (string path in a) 
                {
                    if(File.Exists(path))
                    {
                        if(path.EndsWith(".vcf"))
                        {
                            cardIndex = ProcessvCard(path);
                        }
                    }
                }

                ColoriseList();
                if(cardIndex != -1)
                {
                    // select the imported card...
                    foreach(ListViewItem li in listViewContacts.Items)
                    {
                        if((int)li.Tag == cardIndex)
                        {   
                            li.Selected = true;
                            listViewContacts_SelectedIndexChanged(this, new EventArgs());
                        }
                        else
                        {
                            li.Selected = false;
                        }
                    }
                }
                
                if(listViewContacts.SelectedItems.Count == 0)
                {
                    ShowNoContact();
                }
            }
        }

        private void listViewContacts_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Every drag is accepted as Copy or Move whatever it carries; DragDrop then ignores
            // anything that is not a file drop.
            e.Effect = DragDropEffects.Copy | DragDropEffects.Move; // Prefer Copy
        }

        private void listViewContacts_VisibleChanged(object sender, System.EventArgs e)
        {
            // The list is restriped when it becomes visible, because Populate fills it without
            // striping.
            if(Visible) 
            {
                ColoriseList();
            }
        }
	}
}
