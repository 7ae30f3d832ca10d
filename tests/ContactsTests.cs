using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Xunit;
using zalrador.outlook;
using zalrador.vcard;
using static dalrotix.Tests.Harness;

namespace dalrotix.Tests
{
	public class ContactsTests
	{
		/// <summary>
		/// Clicking the contacts picture and pumping messages lets the handler show the control;
		/// the instance returned is the one held in the window's field, so later lookups act on the
		/// live pane.
		/// </summary>
		private static AddbkControl OpenContacts(listings form)
		{
			Click(form, "pictureBoxContacts_Click");
			Pump();
			AddbkControl contacts = Get<AddbkControl>(form, "_contactsControl");
			Assert.True(contacts.Visible);
			return contacts;
		}

		/// <summary>
		/// Click starts the dialog dismisser, so a message box raised by the OK handler is closed
		/// at once and its title lands in DialogsSeen for the caller to check.
		/// </summary>
		private static void FillAndOk(AddContact pane, string given, string family, string title)
		{
			Get<TextBox>(pane, "textBoxGivenName").Text = given;
			Get<TextBox>(pane, "textBoxFamilyName").Text = family;
			Get<TextBox>(pane, "textBoxTitle").Text = title;
			Click(pane, "buttonOk_Click");
			Pump();
		}

		/// <summary>
		/// The count means only cards written during the current test, since FreshIPod deletes
		/// /Contacts before each Start.
		/// </summary>
		private static string[] Cards()
		{
			return Directory.GetFiles("/Contacts", "*.vcf");
		}

		private static vCardContent Card(string file)
		{
			// Only the first card of the queue ReadVCF returns is used.
			return (vCardContent)vCard.ReadVCF(file).Dequeue();
		}

		[Fact]
		public void ACardIsAddedShownEditedAndDeleted()
		{
			listings form = Start();
			try
			{
				AddbkControl contacts = OpenContacts(form);
				ListView list = Get<ListView>(contacts, "listViewContacts");
				Click(contacts, "menuItemAddCard_Click");
				AddContact pane = Get<AddContact>(contacts, "addContact");
				// The mobile field is set here because FillAndOk fills only the names and the
				// title.
				Get<TextBox>(pane, "textBoxMobile").Text = "07700 900123";
				FillAndOk(pane, "Jane", "Smith", "Engineer");

				Assert.Single(Cards());
				vCardContent card = Card(Cards()[0]);
				// The generated UID is expected to begin "ipc" then family then given name, here
				// "ipcSmithJane".
				Assert.StartsWith("ipcSmithJane", card.UID);
				Assert.True(((TEL_Definition)card.TEL[0]).IsCell);
				// The new row is selected and shows "Family, Given", and the details box lists the
				// number as a mobile.
				Assert.Equal("Smith, Jane", list.SelectedItems[0].Text);
				Assert.Contains("mobile: 07700 900123", Get<RichTextBox>(contacts, "richTextBoxDetails").Text);

				// Edit reopens the same pane filled from the card; after OK there is still one
				// file with the same UID and mobile number, so an edit rewrites the card instead
				// of adding one.
				Click(contacts, "menuItemEdit_Click");
				Assert.Equal("Engineer", Get<TextBox>(pane, "textBoxTitle").Text);
				FillAndOk(pane, "Janet", "Smith", "Director");
				Assert.Equal("Smith, Janet", list.SelectedItems[0].Text);
				Assert.Single(Cards());
				Assert.Equal("Director", Card(Cards()[0]).TITLE);
				Assert.Equal(card.UID, Card(Cards()[0]).UID);
				Assert.Equal("07700 900123", ((TEL_Definition)Card(Cards()[0]).TEL[0]).TelephoneNumber);

				// Deleting removes both the file and the list row.
				Click(contacts, "menuItemDeleteCard_Click");
				Assert.Empty(Cards());
				Assert.Equal(0, list.Items.Count);
			}
			finally
			{
				Stop(form);
			}
		}

		[Fact]
		public void ACardWithoutANameIsRefusedAndOnlyDalroTixCardsCanBeEdited()
		{
			listings form = Start();
			try
			{
				// A card whose PRODID names another program is placed before the pane opens, so it
				// is listed on load.
				Directory.CreateDirectory("/Contacts");
				File.WriteAllText("/Contacts/other.vcf", "BEGIN:VCARD\r\nN:Jones;Ann\r\nPRODID:OtherApp\r\nEND:VCARD\r\n");
				AddbkControl contacts = OpenContacts(form);
				Click(contacts, "menuItemAddCard_Click");
				AddContact pane = Get<AddContact>(contacts, "addContact");
				// An empty given name and a blank family name are refused: "Name Needed" is shown,
				// the pane stays open and no second file appears.
				FillAndOk(pane, "", " ", "Nobody");
				Assert.Contains("Name Needed", DialogsSeen);
				Assert.True(pane.Visible);
				Assert.Single(Cards());

				ListView list = Get<ListView>(contacts, "listViewContacts");
				// For the foreign card Edit is disabled, and delete leaves its file in place.
				SelectRows(list, "Jones, Ann");
				Assert.False(Get<Button>(contacts, "buttonBarEdit").Enabled);
				Click(contacts, "menuItemDeleteCard_Click");
				Assert.True(File.Exists("/Contacts/other.vcf"));
			}
			finally
			{
				Stop(form);
			}
		}

		[Fact]
		public void ADroppedVCardIsImportedAndCardsAreExported()
		{
			listings form = Start();
			try
			{
				string folder = Temp("vcards");
				File.WriteAllText(folder + "/friend.vcf", "BEGIN:VCARD\r\nVERSION:3.0\r\nN:Brown;Tom\r\nEMAIL;TYPE=internet:tom@example.org\r\nEND:VCARD\r\n");
				AddbkControl contacts = OpenContacts(form);
				// The drop is imitated with a FileDrop data object passed straight to the handler.
				DataObject data = new DataObject(DataFormats.FileDrop, new string[] { folder + "/friend.vcf" });
				Call(contacts, "listViewContacts_DragDrop", contacts, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));

				ListView list = Get<ListView>(contacts, "listViewContacts");
				Assert.Equal("Brown, Tom", list.SelectedItems[0].Text);
				vCardContent card = Card(Cards()[0]);
				// The imported copy carries PRODID dalroTix, which is why Edit is enabled here but
				// not for the foreign card in the previous test.
				Assert.Equal("dalroTix", card.PRODID);
				Assert.Equal("tom@example.org", ((EMAIL_Definition)card.EMAIL[0]).EmailAddress);
				Assert.True(Get<Button>(contacts, "buttonBarEdit").Enabled);

				string export = Temp("export");
				Get<FolderBrowserDialog>(contacts, "folderBrowserDialogvCard").SelectedPath = export;
				// The export folder is preset on the dialog field and DialogAnswer set to OK; the
				// exported file is expected to be named "Family, Given.vcf".
				DialogAnswer = DialogResult.OK;
				Click(contacts, "menuItemExport_Click");
				Assert.Equal("Brown", Card(export + "/Brown, Tom.vcf").N.FamilyName);

				// A '/' in the family name is expected to become '_' in the exported file name,
				// "AC_DC, Band.vcf", while the card inside keeps "AC/DC".
				File.WriteAllText(folder + "/band.vcf", "BEGIN:VCARD\r\nN:AC/DC;Band\r\nEND:VCARD\r\n");
				data = new DataObject(DataFormats.FileDrop, new string[] { folder + "/band.vcf" });
				Call(contacts, "listViewContacts_DragDrop", contacts, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
				Click(contacts, "menuItemExport_Click");
				Assert.Equal("AC/DC", Card(export + "/AC_DC, Band.vcf").N.FamilyName);
			}
			finally
			{
				Stop(form);
			}
		}

		[Fact]
		public void OutlookContactsAreImportedAndAChangedOneIsOfferedAgain()
		{
			listings form = Start();
			try
			{
				// One contact has only a full name and the other only given and family names, so
				// both forms of name are offered.
				OLContacts outlook = new OLContacts();
				vCardContent ann = new vCardContent();
				ann.FN = "Ann Lee";
				ann.TITLE = "Chef";
				string annID = outlook.CreateNewOutlookContact(ref ann);
				vCardContent bob = new vCardContent();
				bob.N.GivenName = "Bob";
				bob.N.FamilyName = "Ray";
				outlook.CreateNewOutlookContact(ref bob);

				AddbkControl contacts = OpenContacts(form);
				Click(contacts, "buttonBarOutlook_Click");
				AddbkOutlook import = Get<AddbkOutlook>(contacts, "impOutlook");
				ListView offered = Get<ListView>(import, "listViewOutlook");
				// On first opening, every Outlook contact not yet on the iPod is checked.
				Assert.Equal(2, offered.CheckedItems.Count);
				Click(import, "buttonImport_Click");

				Assert.False(import.Visible);
				// Imported cards are named "ol" plus the Outlook id.
				Assert.True(File.Exists("/Contacts/ol" + annID + ".vcf"));
				Assert.Equal("Chef", Card("/Contacts/ol" + annID + ".vcf").TITLE);
				Assert.Equal(2, Get<ListView>(contacts, "listViewContacts").Items.Count);

				// Reopening the pane leaves nothing checked and marks the imported contacts
				// "Already on iPod".
				Click(contacts, "buttonBarOutlook_Click");
				Assert.Equal(0, offered.CheckedItems.Count);
				Assert.Equal("Already on iPod", offered.Items[0].SubItems[1].Text);

				// Waiting over a second before the update moves the contact's last-modified time
				// past the import.
				System.Threading.Thread.Sleep(1100);
				OLContacts again = new OLContacts();
				Queue summaries = new Queue();
				Assert.True(again.GetContactSummaries(ref summaries));
				ann.TITLE = "Head Chef";
				again.UpdateOutlookContact(annID, ref ann);
				Click(contacts, "buttonBarOutlook_Click");
				// Only the changed contact is checked, and importing it rewrites its existing
				// file, leaving two cards.
				Assert.Equal(1, offered.CheckedItems.Count);
				Assert.Equal("Changed in Outlook", offered.CheckedItems[0].SubItems[1].Text);
				Click(import, "buttonImport_Click");
				Assert.Equal("Head Chef", Card("/Contacts/ol" + annID + ".vcf").TITLE);
				Assert.Equal(2, Cards().Length);
			}
			finally
			{
				Stop(form);
			}
		}

		[Fact]
		public void TheDemoImportsNoMoreThanTenOutlookContactsAtATime()
		{
			listings form = Start();
			try
			{
				OLContacts outlook = new OLContacts();
				// Eleven contacts, one more than the ten the test name allows.
				for (int i = 0; i < 11; i++)
				{
					vCardContent card = new vCardContent();
					card.FN = "Person " + i;
					outlook.CreateNewOutlookContact(ref card);
				}
				AddbkControl contacts = OpenContacts(form);
				Click(contacts, "buttonBarOutlook_Click");
				AddbkOutlook import = Get<AddbkOutlook>(contacts, "impOutlook");
				// With eleven checked the import is refused as a whole: the "dalroTix Demo" dialog
				// appears, the pane stays open and no card is written, not even the first ten.
				Click(import, "buttonImport_Click");
				Assert.Contains("dalroTix Demo", DialogsSeen);
				Assert.True(import.Visible);
				Assert.Empty(Cards());
			}
			finally
			{
				Stop(form);
			}
		}
	}
}
