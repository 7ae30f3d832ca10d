/*
 * Typing in the box and ticking the checkbox both run criteria_Changed, which raises
 * OnSearchCriteriaChanged with the current text and the song-name-only state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace dalrotix
{
	/// <summary>
	/// The search text and the "song name only" choice. A change to either raises
	/// OnSearchCriteriaChanged.
	/// </summary>
	public class SearchBar : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label labelSearch;
		private System.Windows.Forms.TextBox textBoxCriteria;
		private System.Windows.Forms.CheckBox checkBoxSongNameOnly;

		public event SearchCriteriaChanged OnSearchCriteriaChanged;

		public SearchBar()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.labelSearch = new System.Windows.Forms.Label();
			this.textBoxCriteria = new System.Windows.Forms.TextBox();
			this.checkBoxSongNameOnly = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// labelSearch
			// 
			this.labelSearch.BackColor = System.Drawing.Color.Transparent;
			this.labelSearch.Location = new System.Drawing.Point(8, 12);
			this.labelSearch.Name = "labelSearch";
			this.labelSearch.Size = new System.Drawing.Size(48, 16);
			this.labelSearch.TabIndex = 0;
			this.labelSearch.Text = "Search :";
			// 
			// textBoxCriteria
			// 
			this.textBoxCriteria.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxCriteria.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxCriteria.Location = new System.Drawing.Point(56, 10);
			this.textBoxCriteria.Name = "textBoxCriteria";
			this.textBoxCriteria.Size = new System.Drawing.Size(432, 20);
			this.textBoxCriteria.TabIndex = 1;
			this.textBoxCriteria.TextChanged += new System.EventHandler(this.criteria_Changed);
			// 
			// checkBoxSongNameOnly
			// 
			this.checkBoxSongNameOnly.BackColor = System.Drawing.Color.Transparent;
			this.checkBoxSongNameOnly.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.checkBoxSongNameOnly.Location = new System.Drawing.Point(56, 38);
			this.checkBoxSongNameOnly.Name = "checkBoxSongNameOnly";
			this.checkBoxSongNameOnly.Size = new System.Drawing.Size(200, 16);
			this.checkBoxSongNameOnly.TabIndex = 2;
			this.checkBoxSongNameOnly.Text = "Search song names only";
			this.checkBoxSongNameOnly.CheckedChanged += new System.EventHandler(this.criteria_Changed);
			// 
			// SearchBar
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.checkBoxSongNameOnly);
			this.Controls.Add(this.textBoxCriteria);
			this.Controls.Add(this.labelSearch);
			this.Name = "SearchBar";
			this.Size = new System.Drawing.Size(506, 72);
			this.ResumeLayout(false);

		}
		#endregion

		public string Criteria
		{
			get { return textBoxCriteria.Text; }
		}

		public bool SearchSongNameOnly
		{
			get { return checkBoxSongNameOnly.Checked; }
		}

		public void Clear()
		{
			// If the box held text, Clear fires TextChanged, so listeners get one event with empty
			// criteria.
			textBoxCriteria.Clear();
		}

		private void criteria_Changed(object sender, System.EventArgs e)
		{
			if (OnSearchCriteriaChanged != null)
				OnSearchCriteriaChanged(this, Criteria, SearchSongNameOnly);
		}
	}
}
