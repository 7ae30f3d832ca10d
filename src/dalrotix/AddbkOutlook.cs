/*
 * Lists the Outlook contacts with ticks and marks each as already on the iPod, changed in Outlook,
 * or neither. The marks come from comparing Outlook's modification times with the revisions of the
 * cards in the iPod folder. SetiPodContacts must run first, because it builds the list and creates
 * _olContacts. Import then uses _olContacts to fetch the ticked contacts into
 * SelectedContactDetails and raises OnOutlookSelectionComplete.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using zalrador.outlook;
using zalrador.vcard;

namespace dalrotix
{
	/// <summary>
	/// Lists the contacts kept in Outlook so that the user can pick the ones to copy to the iPod.
	/// A contact brought over before and unchanged in Outlook since shows as already on the iPod.
	/// </summary>
	public class AddbkOutlook : System.Windows.Forms.UserControl
	{
		public delegate void OutlookSelectionComplete(object sender, EventArgs ea);
		public event OutlookSelectionComplete OnOutlookSelectionComplete;

		/// <summary>
		/// The demo version imports at most this many contacts at a time.
		/// </summary>
		private const int DEMO_IMPORT_LIMIT = 10;

		/// <summary>
		/// Filled by buttonImport_Click with what GetContactDetails returns for the ticked entries;
		/// emptied by Reset.
		/// </summary>
		public Queue SelectedContactDetails;
		private bool _isDemo;
		private string _vcfFolder;
		private OLContacts _olContacts;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.ListView listViewOutlook;
		private System.Windows.Forms.ColumnHeader columnHeaderName;
		private System.Windows.Forms.ColumnHeader columnHeaderState;
		private System.Windows.Forms.Panel panelBottomBar;
		private System.Windows.Forms.Button buttonImport;
		private System.Windows.Forms.Button buttonCancel;

		public AddbkOutlook(bool isDemo, string vcfFolder)
		{
			InitializeComponent();
			_isDemo = isDemo;
			_vcfFolder = vcfFolder;
			SelectedContactDetails = new Queue();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.listViewOutlook = new System.Windows.Forms.ListView();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderState = new System.Windows.Forms.ColumnHeader();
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
			this.labelTitle.Size = new System.Drawing.Size(512, 20);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "  Tick the Outlook contacts to copy to your iPod";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// listViewOutlook
			// 
			this.listViewOutlook.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listViewOutlook.CheckBoxes = true;
			this.listViewOutlook.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeaderName,
			this.columnHeaderState});
			this.listViewOutlook.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewOutlook.FullRowSelect = true;
			this.listViewOutlook.Location = new System.Drawing.Point(0, 20);
			this.listViewOutlook.Name = "listViewOutlook";
			this.listViewOutlook.Size = new System.Drawing.Size(512, 252);
			this.listViewOutlook.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listViewOutlook.TabIndex = 1;
			this.listViewOutlook.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderName
			// 
			this.columnHeaderName.Text = "Contact";
			this.columnHeaderName.Width = 260;
			// 
			// columnHeaderState
			// 
			this.columnHeaderState.Text = "On iPod";
			this.columnHeaderState.Width = 200;
			// 
			// panelBottomBar
			// 
			this.panelBottomBar.Controls.Add(this.buttonImport);
			this.panelBottomBar.Controls.Add(this.buttonCancel);
			this.panelBottomBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelBottomBar.Location = new System.Drawing.Point(0, 272);
			this.panelBottomBar.Name = "panelBottomBar";
			this.panelBottomBar.Size = new System.Drawing.Size(512, 32);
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
			// AddbkOutlook
			// 
			this.BackColor = System.Drawing.Color.Silver;
			this.Controls.Add(this.listViewOutlook);
			this.Controls.Add(this.panelBottomBar);
			this.Controls.Add(this.labelTitle);
			this.Name = "AddbkOutlook";
			this.Size = new System.Drawing.Size(512, 304);
			this.panelBottomBar.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Reads the cards already in the iPod's contacts folder, then lists the Outlook contacts
		/// against them.
		/// </summary>
		public void SetiPodContacts()
		{
			listViewOutlook.Items.Clear();

			// A card brought from Outlook has the UID "ol" + EntryID, and its REV is the contact's
			// last modification time at that moment.
			Hashtable onIPod = new Hashtable();
			// When two cards share one EntryID, the card read last sets the date. A card whose
			// revision cannot be parsed is left out, so it lists as not on the iPod.
			foreach (string fileName in Directory.GetFiles(_vcfFolder, "*.vcf"))
			{
				foreach (vCardContent card in vCard.ReadVCF(fileName))
				{
					if (card.UID != null && card.UID.StartsWith("ol") && card.REV != null)
					{
						try
						{
							onIPod[card.UID.Substring(2)] = vCard.GetCardRevisionDate(card);
						}
						catch (FormatException)
						{
						}
					}
				}
			}

			_olContacts = new OLContacts();
			Queue summaries = new Queue();
			// On failure the list stays empty, because it was cleared above.
			if (!_olContacts.OutlookContacted || !_olContacts.GetContactSummaries(ref summaries))
			{
				MessageBox.Show("dalroTix could not reach Microsoft Outlook.", "Outlook Not Found", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			foreach (OLContacts.ContactSummary summary in summaries)
			{
				string state = "";
				if (onIPod.ContainsKey(summary.EntryID))
				{
					// Example: revision at 10:00 and Outlook modified at 09:30 gives "Already on
					// iPod"; modified at 10:05 gives "Changed in Outlook".
					if (_olContacts.GetLastModifiedTime(summary.EntryID) <= (DateTime)onIPod[summary.EntryID])
						state = "Already on iPod";
					else
						state = "Changed in Outlook";
				}
				ListViewItem lvi = new ListViewItem(new string[] { summary.FullName, state });
				// The tag holds the EntryID, which buttonImport_Click passes to GetContactDetails.
				lvi.Tag = summary.EntryID;
				listViewOutlook.Items.Add(lvi);
			}
		}

		/// <summary>
		/// Clears the choice: every contact that is not already on the iPod is ticked.
		/// </summary>
		public void Reset()
		{
			SelectedContactDetails.Clear();
			foreach (ListViewItem lvi in listViewOutlook.Items)
				lvi.Checked = lvi.SubItems[1].Text != "Already on iPod";
		}

		private void buttonImport_Click(object sender, System.EventArgs e)
		{
			Queue names = new Queue();
			// The queue holds EntryIDs taken from the tags, not names.
			foreach (ListViewItem lvi in listViewOutlook.CheckedItems)
				names.Enqueue(lvi.Tag);

			// As with the copy limit for songs, the whole import is refused.
			if (_isDemo && names.Count > DEMO_IMPORT_LIMIT)
			{
				MessageBox.Show("This demo version of dalroTix imports at most " + DEMO_IMPORT_LIMIT.ToString() + " contacts at a time.\r\nPlease tick fewer contacts, or purchase the full version.", "dalroTix Demo", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			SelectedContactDetails.Clear();
			_olContacts.GetContactDetails(names, ref SelectedContactDetails);

			Visible = false;
			if (OnOutlookSelectionComplete != null)
				OnOutlookSelectionComplete(this, new EventArgs());
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Raises no event and leaves SelectedContactDetails as it was.
			Visible = false;
		}
	}
}
