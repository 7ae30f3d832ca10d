/*
 * Collects one contact's details in a pane of text boxes and writes them into a vCardContent held
 * in _card. Either ClearAllContent (a new card) or PopulateCardDetail (an edit) must run before
 * the pane is shown, since each sets _card, IsEditing and OriginalSavePath. On OK the box values
 * are written back into that card, the pane hides itself, and OnAddContactComplete carries the
 * card out. Cancel hides the pane and raises OnAddContactCancelled. TelephoneBox is used both when
 * loading and when saving, so the kinds of telephone the pane shows are the same ones it replaces.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using zalrador.vcard;

namespace dalrotix
{
	/// <summary>
	/// The pane for one card's details, for a new card or an edit. An edit keeps the card's other
	/// fields as they were.
	/// </summary>
	public class AddContact : System.Windows.Forms.UserControl
	{
		public delegate void AddContactCancelledDelegate(object sender, EventArgs ea);
		public delegate void AddContactCompleteDelegate(object sender, AddContactEventArgs acea);
		public event AddContactCancelledDelegate OnAddContactCancelled;
		public event AddContactCompleteDelegate OnAddContactComplete;

		/// <summary>
		/// True only after PopulateCardDetail; on OK it stops a new UID from being made, so an
		/// edited card keeps its own.
		/// </summary>
		public bool IsEditing;
		public string OriginalSavePath;
		/// <summary>
		/// The card that OK writes into: a fresh one after ClearAllContent, or the card passed to
		/// PopulateCardDetail.
		/// </summary>
		private vCardContent _card;
		private System.Windows.Forms.Label labelHeading;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelGivenName;
		private System.Windows.Forms.TextBox textBoxGivenName;
		private System.Windows.Forms.Label labelFamilyName;
		private System.Windows.Forms.TextBox textBoxFamilyName;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.TextBox textBoxTitle;
		private System.Windows.Forms.Label labelOrganisation;
		private System.Windows.Forms.TextBox textBoxOrganisation;
		private System.Windows.Forms.Label labelEMail;
		private System.Windows.Forms.TextBox textBoxEMail;
		private System.Windows.Forms.Label labelWeb;
		private System.Windows.Forms.TextBox textBoxWeb;
		private System.Windows.Forms.Label labelNote;
		private System.Windows.Forms.TextBox textBoxNote;
		private System.Windows.Forms.Label labelHomeTel;
		private System.Windows.Forms.TextBox textBoxHomeTel;
		private System.Windows.Forms.Label labelWorkTel;
		private System.Windows.Forms.TextBox textBoxWorkTel;
		private System.Windows.Forms.Label labelMobile;
		private System.Windows.Forms.TextBox textBoxMobile;
		private System.Windows.Forms.Label labelFax;
		private System.Windows.Forms.TextBox textBoxFax;
		private System.Windows.Forms.Label labelStreet;
		private System.Windows.Forms.TextBox textBoxStreet;
		private System.Windows.Forms.Label labelCity;
		private System.Windows.Forms.TextBox textBoxCity;
		private System.Windows.Forms.Label labelRegion;
		private System.Windows.Forms.TextBox textBoxRegion;
		private System.Windows.Forms.Label labelPostCode;
		private System.Windows.Forms.TextBox textBoxPostCode;
		private System.Windows.Forms.Label labelCountry;
		private System.Windows.Forms.TextBox textBoxCountry;

		public AddContact()
		{
			InitializeComponent();
			ClearAllContent();
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.labelHeading = new System.Windows.Forms.Label();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelGivenName = new System.Windows.Forms.Label();
			this.textBoxGivenName = new System.Windows.Forms.TextBox();
			this.labelFamilyName = new System.Windows.Forms.Label();
			this.textBoxFamilyName = new System.Windows.Forms.TextBox();
			this.labelTitle = new System.Windows.Forms.Label();
			this.textBoxTitle = new System.Windows.Forms.TextBox();
			this.labelOrganisation = new System.Windows.Forms.Label();
			this.textBoxOrganisation = new System.Windows.Forms.TextBox();
			this.labelEMail = new System.Windows.Forms.Label();
			this.textBoxEMail = new System.Windows.Forms.TextBox();
			this.labelWeb = new System.Windows.Forms.Label();
			this.textBoxWeb = new System.Windows.Forms.TextBox();
			this.labelNote = new System.Windows.Forms.Label();
			this.textBoxNote = new System.Windows.Forms.TextBox();
			this.labelHomeTel = new System.Windows.Forms.Label();
			this.textBoxHomeTel = new System.Windows.Forms.TextBox();
			this.labelWorkTel = new System.Windows.Forms.Label();
			this.textBoxWorkTel = new System.Windows.Forms.TextBox();
			this.labelMobile = new System.Windows.Forms.Label();
			this.textBoxMobile = new System.Windows.Forms.TextBox();
			this.labelFax = new System.Windows.Forms.Label();
			this.textBoxFax = new System.Windows.Forms.TextBox();
			this.labelStreet = new System.Windows.Forms.Label();
			this.textBoxStreet = new System.Windows.Forms.TextBox();
			this.labelCity = new System.Windows.Forms.Label();
			this.textBoxCity = new System.Windows.Forms.TextBox();
			this.labelRegion = new System.Windows.Forms.Label();
			this.textBoxRegion = new System.Windows.Forms.TextBox();
			this.labelPostCode = new System.Windows.Forms.Label();
			this.textBoxPostCode = new System.Windows.Forms.TextBox();
			this.labelCountry = new System.Windows.Forms.Label();
			this.textBoxCountry = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// labelHeading
			// 
			this.labelHeading.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelHeading.Location = new System.Drawing.Point(0, 0);
			this.labelHeading.Name = "labelHeading";
			this.labelHeading.Size = new System.Drawing.Size(512, 20);
			this.labelHeading.TabIndex = 0;
			this.labelHeading.Text = "  Contact Details";
			this.labelHeading.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelGivenName
			// 
			this.labelGivenName.BackColor = System.Drawing.Color.Transparent;
			this.labelGivenName.Location = new System.Drawing.Point(8, 30);
			this.labelGivenName.Name = "labelGivenName";
			this.labelGivenName.Size = new System.Drawing.Size(76, 16);
			this.labelGivenName.TabIndex = 1;
			this.labelGivenName.Text = "Given Name";
			// 
			// textBoxGivenName
			// 
			this.textBoxGivenName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxGivenName.Location = new System.Drawing.Point(88, 28);
			this.textBoxGivenName.Name = "textBoxGivenName";
			this.textBoxGivenName.Size = new System.Drawing.Size(168, 20);
			this.textBoxGivenName.TabIndex = 2;
			// 
			// labelFamilyName
			// 
			this.labelFamilyName.BackColor = System.Drawing.Color.Transparent;
			this.labelFamilyName.Location = new System.Drawing.Point(8, 54);
			this.labelFamilyName.Name = "labelFamilyName";
			this.labelFamilyName.Size = new System.Drawing.Size(76, 16);
			this.labelFamilyName.TabIndex = 3;
			this.labelFamilyName.Text = "Family Name";
			// 
			// textBoxFamilyName
			// 
			this.textBoxFamilyName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxFamilyName.Location = new System.Drawing.Point(88, 52);
			this.textBoxFamilyName.Name = "textBoxFamilyName";
			this.textBoxFamilyName.Size = new System.Drawing.Size(168, 20);
			this.textBoxFamilyName.TabIndex = 4;
			// 
			// labelTitle
			// 
			this.labelTitle.BackColor = System.Drawing.Color.Transparent;
			this.labelTitle.Location = new System.Drawing.Point(8, 78);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(76, 16);
			this.labelTitle.TabIndex = 5;
			this.labelTitle.Text = "Title";
			// 
			// textBoxTitle
			// 
			this.textBoxTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxTitle.Location = new System.Drawing.Point(88, 76);
			this.textBoxTitle.Name = "textBoxTitle";
			this.textBoxTitle.Size = new System.Drawing.Size(168, 20);
			this.textBoxTitle.TabIndex = 6;
			// 
			// labelOrganisation
			// 
			this.labelOrganisation.BackColor = System.Drawing.Color.Transparent;
			this.labelOrganisation.Location = new System.Drawing.Point(8, 102);
			this.labelOrganisation.Name = "labelOrganisation";
			this.labelOrganisation.Size = new System.Drawing.Size(76, 16);
			this.labelOrganisation.TabIndex = 7;
			this.labelOrganisation.Text = "Organisation";
			// 
			// textBoxOrganisation
			// 
			this.textBoxOrganisation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxOrganisation.Location = new System.Drawing.Point(88, 100);
			this.textBoxOrganisation.Name = "textBoxOrganisation";
			this.textBoxOrganisation.Size = new System.Drawing.Size(168, 20);
			this.textBoxOrganisation.TabIndex = 8;
			// 
			// labelEMail
			// 
			this.labelEMail.BackColor = System.Drawing.Color.Transparent;
			this.labelEMail.Location = new System.Drawing.Point(8, 126);
			this.labelEMail.Name = "labelEMail";
			this.labelEMail.Size = new System.Drawing.Size(76, 16);
			this.labelEMail.TabIndex = 9;
			this.labelEMail.Text = "E-Mail";
			// 
			// textBoxEMail
			// 
			this.textBoxEMail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxEMail.Location = new System.Drawing.Point(88, 124);
			this.textBoxEMail.Name = "textBoxEMail";
			this.textBoxEMail.Size = new System.Drawing.Size(168, 20);
			this.textBoxEMail.TabIndex = 10;
			// 
			// labelWeb
			// 
			this.labelWeb.BackColor = System.Drawing.Color.Transparent;
			this.labelWeb.Location = new System.Drawing.Point(8, 150);
			this.labelWeb.Name = "labelWeb";
			this.labelWeb.Size = new System.Drawing.Size(76, 16);
			this.labelWeb.TabIndex = 11;
			this.labelWeb.Text = "Web";
			// 
			// textBoxWeb
			// 
			this.textBoxWeb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxWeb.Location = new System.Drawing.Point(88, 148);
			this.textBoxWeb.Name = "textBoxWeb";
			this.textBoxWeb.Size = new System.Drawing.Size(168, 20);
			this.textBoxWeb.TabIndex = 12;
			// 
			// labelNote
			// 
			this.labelNote.BackColor = System.Drawing.Color.Transparent;
			this.labelNote.Location = new System.Drawing.Point(8, 174);
			this.labelNote.Name = "labelNote";
			this.labelNote.Size = new System.Drawing.Size(76, 16);
			this.labelNote.TabIndex = 13;
			this.labelNote.Text = "Note";
			// 
			// textBoxNote
			// 
			this.textBoxNote.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxNote.Location = new System.Drawing.Point(88, 172);
			this.textBoxNote.Multiline = true;
			this.textBoxNote.Name = "textBoxNote";
			this.textBoxNote.Size = new System.Drawing.Size(168, 68);
			this.textBoxNote.TabIndex = 14;
			// 
			// labelHomeTel
			// 
			this.labelHomeTel.BackColor = System.Drawing.Color.Transparent;
			this.labelHomeTel.Location = new System.Drawing.Point(272, 30);
			this.labelHomeTel.Name = "labelHomeTel";
			this.labelHomeTel.Size = new System.Drawing.Size(68, 16);
			this.labelHomeTel.TabIndex = 15;
			this.labelHomeTel.Text = "Home Tel.";
			// 
			// textBoxHomeTel
			// 
			this.textBoxHomeTel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxHomeTel.Location = new System.Drawing.Point(344, 28);
			this.textBoxHomeTel.Name = "textBoxHomeTel";
			this.textBoxHomeTel.Size = new System.Drawing.Size(160, 20);
			this.textBoxHomeTel.TabIndex = 16;
			// 
			// labelWorkTel
			// 
			this.labelWorkTel.BackColor = System.Drawing.Color.Transparent;
			this.labelWorkTel.Location = new System.Drawing.Point(272, 54);
			this.labelWorkTel.Name = "labelWorkTel";
			this.labelWorkTel.Size = new System.Drawing.Size(68, 16);
			this.labelWorkTel.TabIndex = 17;
			this.labelWorkTel.Text = "Work Tel.";
			// 
			// textBoxWorkTel
			// 
			this.textBoxWorkTel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxWorkTel.Location = new System.Drawing.Point(344, 52);
			this.textBoxWorkTel.Name = "textBoxWorkTel";
			this.textBoxWorkTel.Size = new System.Drawing.Size(160, 20);
			this.textBoxWorkTel.TabIndex = 18;
			// 
			// labelMobile
			// 
			this.labelMobile.BackColor = System.Drawing.Color.Transparent;
			this.labelMobile.Location = new System.Drawing.Point(272, 78);
			this.labelMobile.Name = "labelMobile";
			this.labelMobile.Size = new System.Drawing.Size(68, 16);
			this.labelMobile.TabIndex = 19;
			this.labelMobile.Text = "Mobile";
			// 
			// textBoxMobile
			// 
			this.textBoxMobile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxMobile.Location = new System.Drawing.Point(344, 76);
			this.textBoxMobile.Name = "textBoxMobile";
			this.textBoxMobile.Size = new System.Drawing.Size(160, 20);
			this.textBoxMobile.TabIndex = 20;
			// 
			// labelFax
			// 
			this.labelFax.BackColor = System.Drawing.Color.Transparent;
			this.labelFax.Location = new System.Drawing.Point(272, 102);
			this.labelFax.Name = "labelFax";
			this.labelFax.Size = new System.Drawing.Size(68, 16);
			this.labelFax.TabIndex = 21;
			this.labelFax.Text = "Fax";
			// 
			// textBoxFax
			// 
			this.textBoxFax.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxFax.Location = new System.Drawing.Point(344, 100);
			this.textBoxFax.Name = "textBoxFax";
			this.textBoxFax.Size = new System.Drawing.Size(160, 20);
			this.textBoxFax.TabIndex = 22;
			// 
			// labelStreet
			// 
			this.labelStreet.BackColor = System.Drawing.Color.Transparent;
			this.labelStreet.Location = new System.Drawing.Point(272, 126);
			this.labelStreet.Name = "labelStreet";
			this.labelStreet.Size = new System.Drawing.Size(68, 16);
			this.labelStreet.TabIndex = 23;
			this.labelStreet.Text = "Street";
			// 
			// textBoxStreet
			// 
			this.textBoxStreet.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxStreet.Location = new System.Drawing.Point(344, 124);
			this.textBoxStreet.Multiline = true;
			this.textBoxStreet.Name = "textBoxStreet";
			this.textBoxStreet.Size = new System.Drawing.Size(160, 20);
			this.textBoxStreet.TabIndex = 24;
			// 
			// labelCity
			// 
			this.labelCity.BackColor = System.Drawing.Color.Transparent;
			this.labelCity.Location = new System.Drawing.Point(272, 150);
			this.labelCity.Name = "labelCity";
			this.labelCity.Size = new System.Drawing.Size(68, 16);
			this.labelCity.TabIndex = 25;
			this.labelCity.Text = "City";
			// 
			// textBoxCity
			// 
			this.textBoxCity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxCity.Location = new System.Drawing.Point(344, 148);
			this.textBoxCity.Name = "textBoxCity";
			this.textBoxCity.Size = new System.Drawing.Size(160, 20);
			this.textBoxCity.TabIndex = 26;
			// 
			// labelRegion
			// 
			this.labelRegion.BackColor = System.Drawing.Color.Transparent;
			this.labelRegion.Location = new System.Drawing.Point(272, 174);
			this.labelRegion.Name = "labelRegion";
			this.labelRegion.Size = new System.Drawing.Size(68, 16);
			this.labelRegion.TabIndex = 27;
			this.labelRegion.Text = "Region";
			// 
			// textBoxRegion
			// 
			this.textBoxRegion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxRegion.Location = new System.Drawing.Point(344, 172);
			this.textBoxRegion.Name = "textBoxRegion";
			this.textBoxRegion.Size = new System.Drawing.Size(160, 20);
			this.textBoxRegion.TabIndex = 28;
			// 
			// labelPostCode
			// 
			this.labelPostCode.BackColor = System.Drawing.Color.Transparent;
			this.labelPostCode.Location = new System.Drawing.Point(272, 198);
			this.labelPostCode.Name = "labelPostCode";
			this.labelPostCode.Size = new System.Drawing.Size(68, 16);
			this.labelPostCode.TabIndex = 29;
			this.labelPostCode.Text = "Post Code";
			// 
			// textBoxPostCode
			// 
			this.textBoxPostCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxPostCode.Location = new System.Drawing.Point(344, 196);
			this.textBoxPostCode.Name = "textBoxPostCode";
			this.textBoxPostCode.Size = new System.Drawing.Size(160, 20);
			this.textBoxPostCode.TabIndex = 30;
			// 
			// labelCountry
			// 
			this.labelCountry.BackColor = System.Drawing.Color.Transparent;
			this.labelCountry.Location = new System.Drawing.Point(272, 222);
			this.labelCountry.Name = "labelCountry";
			this.labelCountry.Size = new System.Drawing.Size(68, 16);
			this.labelCountry.TabIndex = 31;
			this.labelCountry.Text = "Country";
			// 
			// textBoxCountry
			// 
			this.textBoxCountry.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxCountry.Location = new System.Drawing.Point(344, 220);
			this.textBoxCountry.Name = "textBoxCountry";
			this.textBoxCountry.Size = new System.Drawing.Size(160, 20);
			this.textBoxCountry.TabIndex = 32;
			// 
			// buttonOk
			// 
			this.buttonOk.BackColor = System.Drawing.Color.LightGray;
			this.buttonOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonOk.Location = new System.Drawing.Point(344, 248);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(72, 22);
			this.buttonOk.TabIndex = 33;
			this.buttonOk.Text = "OK";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.BackColor = System.Drawing.Color.LightGray;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonCancel.Location = new System.Drawing.Point(424, 248);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 22);
			this.buttonCancel.TabIndex = 34;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// AddContact
			// 
			this.BackColor = System.Drawing.Color.Silver;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.textBoxGivenName);
			this.Controls.Add(this.labelGivenName);
			this.Controls.Add(this.textBoxFamilyName);
			this.Controls.Add(this.labelFamilyName);
			this.Controls.Add(this.textBoxTitle);
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.textBoxOrganisation);
			this.Controls.Add(this.labelOrganisation);
			this.Controls.Add(this.textBoxEMail);
			this.Controls.Add(this.labelEMail);
			this.Controls.Add(this.textBoxWeb);
			this.Controls.Add(this.labelWeb);
			this.Controls.Add(this.textBoxNote);
			this.Controls.Add(this.labelNote);
			this.Controls.Add(this.textBoxHomeTel);
			this.Controls.Add(this.labelHomeTel);
			this.Controls.Add(this.textBoxWorkTel);
			this.Controls.Add(this.labelWorkTel);
			this.Controls.Add(this.textBoxMobile);
			this.Controls.Add(this.labelMobile);
			this.Controls.Add(this.textBoxFax);
			this.Controls.Add(this.labelFax);
			this.Controls.Add(this.textBoxStreet);
			this.Controls.Add(this.labelStreet);
			this.Controls.Add(this.textBoxCity);
			this.Controls.Add(this.labelCity);
			this.Controls.Add(this.textBoxRegion);
			this.Controls.Add(this.labelRegion);
			this.Controls.Add(this.textBoxPostCode);
			this.Controls.Add(this.labelPostCode);
			this.Controls.Add(this.textBoxCountry);
			this.Controls.Add(this.labelCountry);
			this.Controls.Add(this.labelHeading);
			this.Name = "AddContact";
			this.Size = new System.Drawing.Size(512, 280);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Empties every field, ready for a new card.
		/// </summary>
		public void ClearAllContent()
		{
			_card = new vCardContent();
			IsEditing = false;
			OriginalSavePath = "";
			// Only the pane's direct child controls are visited, and every text box is one of
			// them, so all the boxes are emptied; labels keep their text.
			foreach (Control control in Controls)
			{
				if (control is TextBox)
					control.Text = "";
			}
		}

		/// <summary>
		/// Shows a card for an edit; it is saved back to the file it came from.
		/// </summary>
		public void PopulateCardDetail(ref vCardContent card)
		{
			_card = card;
			IsEditing = true;
			OriginalSavePath = card.fileName;

			textBoxGivenName.Text = card.N.GivenName;
			textBoxFamilyName.Text = card.N.FamilyName;
			textBoxTitle.Text = card.TITLE;
			// Only the first organisation, first e-mail and first address are shown;
			// buttonOk_Click writes back into those same first entries.
			if (card.ORG != null && card.ORG.Length > 0)
				textBoxOrganisation.Text = (string)card.ORG.GetValue(0);
			if (card.EMAIL != null && card.EMAIL.Count > 0)
				textBoxEMail.Text = ((EMAIL_Definition)card.EMAIL[0]).EmailAddress;
			textBoxWeb.Text = card.URL;
			textBoxNote.Text = card.NOTE;

			if (card.TEL != null)
			{
				// Each telephone overwrites the box of its kind. If a card has two work numbers,
				// the box ends up showing the last one read.
				foreach (TEL_Definition tel in card.TEL)
				{
					TextBox telBox = TelephoneBox(tel);
					if (telBox != null)
						telBox.Text = tel.TelephoneNumber;
				}
			}
			if (card.ADR != null && card.ADR.Count > 0)
			{
				ADR_Definition adr = (ADR_Definition)card.ADR[0];
				textBoxStreet.Text = adr.StreetAddress;
				textBoxCity.Text = adr.Locality;
				textBoxRegion.Text = adr.Region;
				textBoxPostCode.Text = adr.PostCode;
				textBoxCountry.Text = adr.Country;
			}
		}

		/// <summary>
		/// The field that shows a telephone of this kind, or null for a kind the pane does not show.
		/// </summary>
		private TextBox TelephoneBox(TEL_Definition tel)
		{
			// Cell is tested before location, so a work mobile goes to the mobile box; a fax is
			// tested before car, so a car fax goes to the fax box.
			if (tel.IsCell)
				return textBoxMobile;
			if (tel.IsFax)
				return textBoxFax;
			// A null result marks a kind that buttonOk_Click copies across unchanged.
			if (tel.IsPager || tel.IsModem || tel.LocationType == LOCATION.car)
				return null;
			if (tel.LocationType == LOCATION.work)
				return textBoxWorkTel;
			return textBoxHomeTel;
		}

		/// <summary>
		/// Writes the boxes into _card, keeping the parts of the card the pane does not show. Empty
		/// title, web and note become null. An emptied first e-mail or address is dropped.
		/// </summary>
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			// A card with neither name is never listed, so it is not saved.
			if (textBoxGivenName.Text.Trim() == "" && textBoxFamilyName.Text.Trim() == "")
			{
				MessageBox.Show("Please enter a given name or a family name for this contact.", "Name Needed", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			vCardContent card = _card;
			card.N.GivenName = textBoxGivenName.Text.Trim();
			card.N.FamilyName = textBoxFamilyName.Text.Trim();
			card.FN = (card.N.GivenName + " " + card.N.FamilyName).Trim();
			card.TITLE = textBoxTitle.Text == "" ? null : textBoxTitle.Text;
			card.URL = textBoxWeb.Text == "" ? null : textBoxWeb.Text;
			card.NOTE = textBoxNote.Text == "" ? null : textBoxNote.Text;
			// The revision is the time of this save.
			card.REV = null;

			// An organisation array is created only when there is none and text was typed. An
			// existing one has its first element overwritten, even with "".
			if ((card.ORG == null || card.ORG.Length == 0) && textBoxOrganisation.Text != "")
				card.ORG = Array.CreateInstance(typeof(string), 1);
			if (card.ORG != null && card.ORG.Length > 0)
				card.ORG.SetValue(textBoxOrganisation.Text, 0);

			// Works on a new list holding the same entries, then swaps out the first entry for the
			// edited one. Any second or later e-mail stays behind it.
			card.EMAIL = card.EMAIL == null ? new ArrayList() : new ArrayList(card.EMAIL);
			EMAIL_Definition email = new EMAIL_Definition();
			if (card.EMAIL.Count > 0)
			{
				email = (EMAIL_Definition)card.EMAIL[0];
				card.EMAIL.RemoveAt(0);
			}
			email.EmailAddress = textBoxEMail.Text;
			// A first e-mail whose type is still zero is given the internet type.
			if (email.EmailType == 0)
				email.EmailType = EMAIL_TYPE.internet;
			if (email.EmailAddress != "")
				card.EMAIL.Insert(0, email);

			// The telephones of the kinds shown here are replaced; the others stay.
			ArrayList tels = new ArrayList();
			if (card.TEL != null)
			{
				foreach (TEL_Definition tel in card.TEL)
				{
					if (TelephoneBox(tel) == null)
						tels.Add(tel);
				}
			}
			AddTelephone(tels, textBoxHomeTel.Text, LOCATION.home, false, false);
			AddTelephone(tels, textBoxWorkTel.Text, LOCATION.work, false, false);
			// The mobile and fax boxes are always saved with the home location, whatever location
			// the entry had when loaded.
			AddTelephone(tels, textBoxMobile.Text, LOCATION.home, true, false);
			AddTelephone(tels, textBoxFax.Text, LOCATION.home, false, true);
			card.TEL = tels;

			card.ADR = card.ADR == null ? new ArrayList() : new ArrayList(card.ADR);
			ADR_Definition adr = new ADR_Definition();
			// This home location applies only when the card had no address; an existing first
			// address keeps its own location.
			adr.LocationType = LOCATION.home;
			if (card.ADR.Count > 0)
			{
				adr = (ADR_Definition)card.ADR[0];
				card.ADR.RemoveAt(0);
			}
			adr.StreetAddress = textBoxStreet.Text;
			adr.Locality = textBoxCity.Text;
			adr.Region = textBoxRegion.Text;
			adr.PostCode = textBoxPostCode.Text;
			adr.Country = textBoxCountry.Text;
			// If all five address boxes are empty, the first address is removed and not put back.
			if ((adr.StreetAddress + adr.Locality + adr.Region + adr.PostCode + adr.Country) != "")
				card.ADR.Insert(0, adr);

			if (!IsEditing)
				card.UID = vCard.GenerateUID(ref card);

			// The pane hides itself before the handler runs, so a handler can show it again.
			Visible = false;
			if (OnAddContactComplete != null)
				OnAddContactComplete(this, new AddContactEventArgs(card, false));
		}

		/// <summary>
		/// Adds nothing for a blank or all-space box. Any number other than a fax is also marked as
		/// voice.
		/// </summary>
		private void AddTelephone(ArrayList tels, string number, LOCATION location, bool isCell, bool isFax)
		{
			if (number.Trim() == "")
				return;

			TEL_Definition tel = new TEL_Definition();
			tel.LocationType = location;
			tel.IsCell = isCell;
			tel.IsFax = isFax;
			tel.IsVoice = !isFax;
			tel.TelephoneNumber = number.Trim();
			tels.Add(tel);
		}

		/// <summary>
		/// Leaves _card and the boxes as they are; the next ClearAllContent or PopulateCardDetail
		/// replaces them.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			Visible = false;
			if (OnAddContactCancelled != null)
				OnAddContactCancelled(this, new EventArgs());
		}
	}

	/// <summary>
	/// The card made or edited, and whether it may replace a card of the same UID.
	/// </summary>
	public class AddContactEventArgs : EventArgs
	{
		public vCardContent vCard;
		/// <summary>
		/// buttonOk_Click always passes false here.
		/// </summary>
		public bool Overwrite;

		public AddContactEventArgs(vCardContent card, bool overwrite)
		{
			vCard = card;
			Overwrite = overwrite;
		}
	}
}
