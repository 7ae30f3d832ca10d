/*
 * Lets the user copy Outlook notes onto the iPod. GetOLNotes must run first to fill the checked
 * list from Outlook. Import then writes each ticked note as a file in the folder given to the
 * constructor, raises OnNotesOutlookSyncComplete and hides the control, while Cancel only hides
 * it. OutlookNote entries carry each note's subject and text from loading to import.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using zalrador.outlook;

namespace dalrotix
{
	/// <summary>
	/// Lists the notes kept in Outlook so that the user can pick some, then writes each picked
	/// note into the iPod's notes folder as a note file named by its subject.
	/// </summary>
	public class NotesOutlook : System.Windows.Forms.UserControl
	{
		public delegate void NotesOutlookSyncComplete(object sender, EventArgs ea);
		public event NotesOutlookSyncComplete OnNotesOutlookSyncComplete;

		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.CheckedListBox checkedListBoxNotes;
		private System.Windows.Forms.Panel panelBottomBar;
		private System.Windows.Forms.Button buttonImport;
		private System.Windows.Forms.Button buttonCancel;
		private string _notesRoot;

		public NotesOutlook(bool isDemo, string notesRoot)
		{
			InitializeComponent();
			_notesRoot = notesRoot;
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.checkedListBoxNotes = new System.Windows.Forms.CheckedListBox();
			this.panelBottomBar = new System.Windows.Forms.Panel();
			this.buttonImport = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.panelBottomBar.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelTitle.Location = new System.Drawing.Point(0, 0);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(560, 20);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "  Tick the Outlook notes to copy to your iPod";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// checkedListBoxNotes
			// 
			this.checkedListBoxNotes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.checkedListBoxNotes.CheckOnClick = true;
			this.checkedListBoxNotes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkedListBoxNotes.IntegralHeight = false;
			this.checkedListBoxNotes.Location = new System.Drawing.Point(0, 20);
			this.checkedListBoxNotes.Name = "checkedListBoxNotes";
			this.checkedListBoxNotes.Size = new System.Drawing.Size(560, 268);
			this.checkedListBoxNotes.TabIndex = 1;
			// 
			// panelBottomBar
			// 
			this.panelBottomBar.Controls.Add(this.buttonImport);
			this.panelBottomBar.Controls.Add(this.buttonCancel);
			this.panelBottomBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottomBar.Location = new System.Drawing.Point(0, 288);
			this.panelBottomBar.Name = "panelBottomBar";
			this.panelBottomBar.Size = new System.Drawing.Size(560, 32);
			this.panelBottomBar.TabIndex = 2;
			// 
			// buttonImport
			// 
			this.buttonImport.BackColor = System.Drawing.Color.LightGray;
			this.buttonImport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonImport.Location = new System.Drawing.Point(8, 5);
			this.buttonImport.Name = "buttonImport";
			this.buttonImport.Size = new System.Drawing.Size(72, 22);
			this.buttonImport.TabIndex = 0;
			this.buttonImport.Text = "Import";
			this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.Color.LightGray;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonCancel.Location = new System.Drawing.Point(88, 5);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 22);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// NotesOutlook
			// 
			this.BackColor = System.Drawing.Color.Silver;
			this.Controls.Add(this.checkedListBoxNotes);
			this.Controls.Add(this.panelBottomBar);
			this.Controls.Add(this.labelTitle);
			this.Name = "NotesOutlook";
			this.Size = new System.Drawing.Size(560, 320);
			this.panelBottomBar.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Fills the list with the notes kept in Outlook, none of them ticked.
		/// </summary>
		public void GetOLNotes()
		{
			// The list is cleared first so a repeat call leaves no stale entries; if Outlook fails
			// below, the list stays empty.
			checkedListBoxNotes.Items.Clear();

			OLNotes olNotes = new OLNotes();
			if (!olNotes.OutlookContacted)
			{
				MessageBox.Show("dalroTix could not reach Microsoft Outlook.", "Outlook Not Found", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			if (!olNotes.LoadNotes())
			{
				MessageBox.Show("dalroTix could not read the notes from Microsoft Outlook.\r\n" + olNotes.LastException.Message, "Outlook Notes", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			foreach (Outlook.NoteItem note in olNotes.OutlookNotes)
				checkedListBoxNotes.Items.Add(new OutlookNote(note));
		}

		/// <summary>
		/// Each ticked note becomes a note file named by its subject, holding the rest of its body.
		/// Characters that the note editor refuses in a name become '_'.
		/// </summary>
		private void buttonImport_Click(object sender, System.EventArgs e)
		{
			foreach (OutlookNote note in checkedListBoxNotes.CheckedItems)
			{
				string noteName = note.Subject;
				// For example, the subject "Plans: 3/4" becomes "Plans_ 3_4".
				foreach (char c in "?*|<>^+=[]\\/:'\"")
					noteName = noteName.Replace(c, '_');
				// Notes whose cleaned names match, such as two blank subjects, share one file
				// name, and File.CreateText lets the later note replace the earlier one.
				if (noteName.Trim() == "")
					noteName = "New Note";

				StreamWriter sw = File.CreateText(_notesRoot + "\\" + noteName);
				sw.Write(note.Text);
				sw.Close();
			}

			if (OnNotesOutlookSyncComplete != null)
				OnNotesOutlookSyncComplete(this, new EventArgs());
			Visible = false;
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			Visible = false;
		}

		/// <summary>
		/// A list entry: Outlook's subject is the first line of the body, the note text the rest.
		/// </summary>
		private class OutlookNote
		{
			public string Subject;
			public string Text;

			public OutlookNote(Outlook.NoteItem note)
			{
				Subject = note.Subject;
				string body = note.Body == null ? "" : note.Body;
				// Substring relies on the body starting with the subject. For example,
				// "Shop\r\nMilk" gives Subject "Shop" and Text "Milk", with TrimStart dropping the
				// line break.
				Text = body.Substring(Subject.Length).TrimStart('\r', '\n');
			}

			/// <summary>
			/// The checked list box shows each entry through ToString, so the user sees the
			/// subject.
			/// </summary>
			public override string ToString()
			{
				return Subject;
			}
		}
	}
}
