using System;
using System.Collections;

namespace zalrador.outlook
{
	using zalrador.vcard;
	
	///<summary>Provides methods to synchronise Outlook Contacts folder with vCard files.</summary>
	///<remarks>Provides stream read and write based synching with Outlook Contacts</remarks>
	public class OLContacts
	{
		private Outlook.Application _outLookApp;
		private Outlook.NameSpace _outlookNS;
		private Outlook.MAPIFolder _outlookContactsFolder;
		private ArrayList _outlookContacts;

        ///<summary>Indicated if the Outlook object is installed and initialised.</summary>
        public bool OutlookContacted;
        
        ///<summary>The Last Exception that was raised internally in the class object.</summary>
        public Exception LastException = null;

		///<summary>Create an OLContacts object.</summary>
		public OLContacts()
		{
            // Starts as true and is cleared only if creating the COM application or getting the
            // MAPI namespace throws, for example when Outlook is not installed.
            OutlookContacted = true;
            try
            {
                this._outLookApp = new Outlook.ApplicationClass();
                this._outlookNS = _outLookApp.GetNamespace("MAPI");
            }
            catch (Exception)
            {
                OutlookContacted = false;
            }
            
            this._outlookContacts = new ArrayList();
		}

        ///<summary>Load the Contacts from Outlook into an internal structure.</summary>
        ///<returns>Returns true if completed, else false is returned.</returns>
		private bool LoadContacts()
		{
			try
			{
				this._outlookContactsFolder = _outlookNS.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts);
	
				foreach(object item in _outlookContactsFolder.Items)
				{
					Outlook.ContactItem contactItem = item as Outlook.ContactItem;
					if (contactItem != null) 
					{
						ContactStore contactData = new ContactStore();
						contactData.ci = contactItem;
						contactData.Fullname = contactItem.FullName;
						contactData.EntryID = contactItem.EntryID; 
						contactData.LastModificationTime = contactItem.LastModificationTime;
						_outlookContacts.Add(contactData);
					}
				}
				// Need to sort so we can use the binary search algorithm 
				// and avoid an enumeration within an enumeration.
				_outlookContacts.Sort(new CContactComparer());
				// Logoff runs after the items are copied, while the ContactItem references stay in
				// the list and are still used later by GetvCard and UpdateOutlookContact.
				_outlookNS.Logoff();
			}
			catch(Exception e)
			{
                LastException = e;
				return false;
			}
			return true;
		}

        ///<summary>Gets an enumeration of Contact Summaries.</summary>
        ///<param name="contactSummaries">Returns a queue of Contact Summary objects.</param>
		public bool GetContactSummaries(ref Queue contactSummaries)
		{
            if (!OutlookContacted) return false;

			// The cache loads only once, while it is empty. Contacts added in Outlook after that
			// are not picked up, and an empty Contacts folder causes a reload on every call.
			if (this._outlookContacts.Count == 0)
			{
				if (!this.LoadContacts()) return false;
			}

			contactSummaries.Clear();
			foreach(ContactStore c in this._outlookContacts)
			{
				ContactSummary cs = new ContactSummary();
				cs.FullName = c.Fullname;
				// EntryID and LastModificationTime are read live from the ContactItem rather than
				// from the cached fields, so they reflect saves made since the load.
				cs.EntryID = c.ci.EntryID;
				cs.LastModificationTime = c.ci.LastModificationTime;
				contactSummaries.Enqueue(cs);
			}
			return true;
		}

		public bool GetContactDetails(Queue names, ref Queue contactQueue)
		{
            if (!OutlookContacted) return false;

            if (contactQueue == null) return false;

			if (this._outlookContacts.Count == 0)
			{
				if (!this.LoadContacts()) return false;
			}

			foreach(string  entryID in names)
			{
				vCardContent vc = new vCardContent();
				int index = FindContactIndex(entryID);
				if ((index >=0 ) && (GetvCard(index, ref vc)))
				{
					contactQueue.Enqueue(vc);
				}
			}
			return true;
		}

		public bool GetAllContactDetails(ref Queue contactQueue)
		{
            if (contactQueue == null) return false;

            if (!OutlookContacted) return false;

			if (this._outlookContacts.Count == 0)
			{
				if (!this.LoadContacts()) return false;
			}

			for(int i=0; i < this._outlookContacts.Count;i++)
			{
				vCardContent vc = new vCardContent();
				if (GetvCard(i, ref vc))
				{
					contactQueue.Enqueue(vc);
				}
			}
			return true;
		}

        ///<summary>Determins if the queried Contactentry is stored in Outlook.</summary>
        ///<param name="entryID">The Unique identifier of the Contact.</param>
        ///<returns>Returns true if the contact is stored, else false is returned.</returns>
		public bool ContactsIsPresent(string entryID)
		{
            if (!OutlookContacted) return false;

            if (FindContactIndex(entryID) < 0)
			{
				return false;
			}
			else
			{
				return true;
			} 
		}

        ///<summary>Writes and new contact to the Outlook Contacts collection.</summary>
		///<param name="nc">The vCard object thats data is written to Contacts.</param>
        ///<returns>Returns he Contact Entry unique ID.</returns>
        public string CreateNewOutlookContact(ref vCardContent nc)
		{
            if (!OutlookContacted) return "";

			// The cache is loaded first, so the contacts already in Outlook are in it too.
			if (this._outlookContacts.Count == 0)
			{
				this.LoadContacts();
			}

			this._outlookContactsFolder = this._outlookNS.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts);
			Outlook.ContactItem ci = _outLookApp.CreateItem(Outlook.OlItemType.olContactItem) as Outlook.ContactItem;
			if (ci != null)
			{
				this.PopulateContactItem(ref ci, ref nc);
				ci.Save();

				ContactStore contactData = new ContactStore();
				contactData.ci = ci;
				contactData.Fullname = ci.FullName;
				contactData.EntryID = ci.EntryID; 
				contactData.LastModificationTime = ci.LastModificationTime;
				this._outlookContacts.Add(contactData);
				// Re-sorting after the append keeps the list ordered by EntryID, which
				// FindContactIndex's binary search depends on. Without it, a lookup for the new
				// contact or for a later one could fail.
				this._outlookContacts.Sort(new CContactComparer());
				return ci.EntryID;
			}
			return "";
		}

        ///<summary>Updates themodified Contact in the Outlook Contacts collection.</summary>
        ///<param name="entryID">The Unique identifier of the Contact.</param>
        ///<param name="vcard">The vCard object thats data is written to Outlook Contact.</param>
        public void UpdateOutlookContact(string entryID, ref vCardContent vcard)
		{
			int index = this.FindContactIndex(entryID);
			if (index >= 0)
			{
				Outlook.ContactItem ci = ((ContactStore) this._outlookContacts[index]).ci;
				this.PopulateContactItem(ref ci, ref vcard);
				ci.Save();

				// Reevaluate the contact and update the value in the array list
				ContactStore contactData = new ContactStore();
				contactData.ci = ci;
				contactData.Fullname = ci.FullName;
				contactData.EntryID = ci.EntryID; 
				contactData.LastModificationTime = ci.LastModificationTime;
				// Replacing the entry at the same index keeps the sort order, because EntryID is
				// the sort key and saving an existing item leaves its EntryID unchanged.
				this._outlookContacts[index] = contactData;
			}
		}

        ///<summary>Returns the last modified date/ time of the selected contact.</summary>
        ///<param name="entryID">The Unique identifier of the Contact.</param>
        ///<returns>Retruns teh dae/time of the last contact modification as DateTime.</returns>
        public DateTime GetLastModifiedTime(string entryID)
		{
			int index = this.FindContactIndex(entryID);
			if (index >= 0)
			{
                return ((ContactStore) this._outlookContacts[index]).LastModificationTime;
			}

            // Returns the current time when the contact is not found
            return DateTime.Now;
		}

        ///<summary>Returns the index of the Contact Item or -1 if not found.</summary>
        ///<param name="entryID">The Unique identifier of the Contact.</param>
        ///<returns>Returns the index of the Contact Item or -1 if not found.</returns>
        private int FindContactIndex(string entryID)
		{
            if (!OutlookContacted) return -1;

            ContactStore Search = new ContactStore();
			Search.EntryID = entryID;
			// We are using the binary search to avoid the enumeration within an enumeration
			return this._outlookContacts.BinarySearch(Search, new CContactComparer());
		}

        ///<summary>Reads the Contact aat the apecified index into the vCard object.</summary>
		///<param name="index">The index of the contact you wish to obtain.</param>
        ///<param name="vc">The vCard object thats contents will be updated.</param>
        ///<returns>Return a bool value indicating if this method was completed without error.</returns>
		private bool GetvCard(int index, ref vCardContent vc)
		{
			ContactStore cs = (ContactStore) this._outlookContacts[index];
			vc.N.GivenName = cs.ci.FirstName;
			vc.N.FamilyName = cs.ci.LastName;
			vc.TITLE = cs.ci.JobTitle;
			// ORG and NICKNAME are always one-element arrays, and the element can be null when
			// Outlook has no value.
			vc.ORG = Array.CreateInstance(typeof(string), 1);
			vc.ORG.SetValue(cs.ci.CompanyName, 0);
			vc.NICKNAME = Array.CreateInstance(typeof(string), 1);
			vc.NICKNAME.SetValue(cs.ci.NickName, 0);

			vc.TEL = new ArrayList();
			if (cs.ci.HomeTelephoneNumber != null)
			{
				TEL_Definition tel = new TEL_Definition();
				tel.IsVoice = true;
				tel.LocationType = LOCATION.home;
				tel.TelephoneNumber = cs.ci.HomeTelephoneNumber;
				vc.TEL.Add(tel);
			}

			if (cs.ci.HomeFaxNumber != null)
			{
				TEL_Definition tel = new TEL_Definition();
				tel.IsFax = true;
				tel.LocationType = LOCATION.home;
				tel.TelephoneNumber = cs.ci.HomeFaxNumber;
				vc.TEL.Add(tel);
			}

			if (cs.ci.MobileTelephoneNumber != null)
			{
				TEL_Definition tel = new TEL_Definition();
				tel.IsCell = true;
				tel.LocationType = LOCATION.home;
				tel.TelephoneNumber = cs.ci.MobileTelephoneNumber;
				vc.TEL.Add(tel);
			}

			if (cs.ci.BusinessTelephoneNumber != null)
			{
				TEL_Definition tel = new TEL_Definition();
				tel.IsVoice = true;
				tel.LocationType = LOCATION.work;
				tel.TelephoneNumber = cs.ci.BusinessTelephoneNumber;
				vc.TEL.Add(tel);
			}

			if (cs.ci.BusinessFaxNumber != null)
			{
				TEL_Definition tel = new TEL_Definition();
				tel.IsFax = true;
				tel.LocationType = LOCATION.work;
				tel.TelephoneNumber = cs.ci.BusinessFaxNumber;
				vc.TEL.Add(tel);
			}

			vc.ADR = new ArrayList();
			if (cs.ci.HomeAddressStreet != null)
			{
				ADR_Definition adr = new ADR_Definition();
				adr.StreetAddress = cs.ci.HomeAddressStreet;
				adr.Locality = cs.ci.HomeAddressCity;
				adr.Region = cs.ci.HomeAddressState;
				adr.PostCode = cs.ci.HomeAddressPostalCode;
				adr.Country = cs.ci.HomeAddressCountry;
				adr.POBox = cs.ci.HomeAddressPostOfficeBox;
				adr.LocationType = LOCATION.home;
				vc.ADR.Add(adr);
			}

			if (cs.ci.BusinessAddressStreet != null)
			{
				ADR_Definition adr = new ADR_Definition();
				adr.StreetAddress = cs.ci.BusinessAddressStreet;
				adr.Locality = cs.ci.BusinessAddressCity;
				adr.Region = cs.ci.BusinessAddressState;
				adr.PostCode = cs.ci.BusinessAddressPostalCode;
				adr.Country = cs.ci.BusinessAddressCountry;
				adr.POBox = cs.ci.BusinessAddressPostOfficeBox;
				adr.LocationType = LOCATION.work;
				vc.ADR.Add(adr);
			}

			vc.EMAIL = new ArrayList();
			// Reading the e-mail fields can throw when access is refused. Any addresses read
			// before the failure are kept, and the card is still returned.
			try
			{
				if (cs.ci.Email1Address != null)
				{
					EMAIL_Definition em = new EMAIL_Definition();
					em.EmailType = EMAIL_TYPE.internet;
					em.EmailAddress = cs.ci.Email1Address;
					vc.EMAIL.Add(em);
				}
				if (cs.ci.Email2Address != null)
				{
					EMAIL_Definition em = new EMAIL_Definition();
					em.EmailType = EMAIL_TYPE.internet;
					em.EmailAddress = cs.ci.Email2Address;
					vc.EMAIL.Add(em);
				}
				if (cs.ci.Email3Address != null)
				{
					EMAIL_Definition em = new EMAIL_Definition();
					em.EmailType = EMAIL_TYPE.internet;
					em.EmailAddress = cs.ci.Email3Address;
					vc.EMAIL.Add(em);
				}
			}
			catch (Exception)
			{
                System.Console.WriteLine("User permission denied. EMAIL");
            }

			vc.URL = cs.ci.WebPage;
			vc.MAILER = "Outlook " + cs.ci.OutlookVersion;
			vc.PRODID = "dalroTix";
			// The "ol" prefix marks the UID as an Outlook EntryID. Anything that maps a UID back
			// to a contact must strip these two characters first.
			vc.UID = "ol" + cs.ci.EntryID;
			vc.REV = cs.ci.LastModificationTime.ToString();
			return true;
		}
		
		private void PopulateContactItem(ref Outlook.ContactItem ci, ref vCardContent nc)
		{
			if (ci != null)
			{
				if ((nc.FN != null) && (nc.FN != ""))
				{
					ci.FullName = nc.FN;
				}
				else
				{
					// With no FN, the full name is built from the given and family names. If both
					// are null this yields a single space.
					ci.FullName = nc.N.GivenName + " " + nc.N.FamilyName;
				}

				if ((nc.NICKNAME != null) && (nc.NICKNAME.Length > 0))
				{
					// Only the last nickname is kept, because each one overwrites the one before.
					foreach (string NickName in nc.NICKNAME)
					{
						ci.NickName = NickName;
					}
				}

				if (nc.TITLE != null)
				{
					ci.JobTitle = nc.TITLE;
				}

				if (nc.URL != null)
				{
					ci.WebPage = nc.URL;
				}


				if (nc.ADR != null)
				{
					foreach(ADR_Definition adr in nc.ADR)
					{
						if (adr.LocationType == LOCATION.home)
						{
							ci.HomeAddressStreet = adr.StreetAddress;
							ci.HomeAddressCity = 	adr.Locality;
							ci.HomeAddressState = 	adr.Region;
							ci.HomeAddressPostalCode = adr.PostCode;
							ci.HomeAddressCountry = adr.Country;	
							ci.HomeAddressPostOfficeBox = adr.POBox;
						}
						if (adr.LocationType == LOCATION.work)
						{
							ci.BusinessAddressStreet = adr.StreetAddress;
							ci.BusinessAddressCity = 	adr.Locality;
							ci.BusinessAddressState = 	adr.Region;
							ci.BusinessAddressPostalCode = adr.PostCode;
							ci.BusinessAddressCountry = adr.Country;
							ci.BusinessAddressPostOfficeBox = adr.POBox;
						}
					}
				}
				if (nc.ORG != null)
				{				
					foreach (string Org in nc.ORG)
					{
						// The last non-empty ORG entry wins. Empty entries never clear an existing
						// company name.
						if (Org != "")
						{
							ci.CompanyName = Org;
						}
					}
				}
				if (nc.TEL != null)
				{
					foreach (TEL_Definition Tel in nc.TEL)
					{
						// Cell numbers go to the mobile field whatever their location, so a work
						// cell number overwrites a home one.
						if (Tel.IsCell)
						{
							ci.MobileTelephoneNumber = Tel.TelephoneNumber;
						}
						else
						{
							if (Tel.LocationType == LOCATION.home)
							{
								if (Tel.IsFax)
								{
									ci.HomeFaxNumber = Tel.TelephoneNumber;
								}
								else
								{
									ci.HomeTelephoneNumber = Tel.TelephoneNumber;
								}
							}
							if (Tel.LocationType == LOCATION.work)
							{
								if (Tel.IsFax)
								{
									ci.BusinessFaxNumber = Tel.TelephoneNumber;
								}
								else
								{
									ci.BusinessTelephoneNumber = Tel.TelephoneNumber;
								}
							}
						}
					}
				}

				
				if (nc.EMAIL != null)
				{

					// Only the first three e-mail entries are used, in list order, matching
					// Outlook's three address slots. Any extras are dropped.
					if ((nc.EMAIL.Count >0) && (nc.EMAIL[0] != null))
					{
						ci.Email1Address = ((EMAIL_Definition) nc.EMAIL[0]).EmailAddress;
						ci.Email1AddressType = "Internet";
					}

					if ((nc.EMAIL.Count >1) && (nc.EMAIL[1] != null))
					{
						ci.Email2Address = ((EMAIL_Definition)nc.EMAIL[1]).EmailAddress;
						ci.Email2AddressType = "Internet";
					}

					if ((nc.EMAIL.Count >2) && (nc.EMAIL[2] != null))
					{
						ci.Email3Address = ((EMAIL_Definition)nc.EMAIL[2]).EmailAddress;
						ci.Email3AddressType = "Internet";
					}
				}
			}
		}	

        ///<summary>Internal class used for sorting the Contacts collection.</summary>
        ///<remarks>Must be used in sync with ContactStore struct</remarks>
		private class CContactComparer : IComparer
		{
			int IComparer.Compare(Object x, Object y)
			{
				ContactStore cx = (ContactStore) x;
				ContactStore cy = (ContactStore) y;
				CaseInsensitiveComparer c = new CaseInsensitiveComparer();
				return c.Compare(cx.EntryID, cy.EntryID);
			}
		}

        ///<summary>Internal structure used to store Outlook contacts.</summary>
		public struct ContactStore
		{
			public Outlook.ContactItem ci;
			public string Fullname;
			public string EntryID;
			public DateTime LastModificationTime;
		}

        ///<summary>Structure used retrun a list of contacts names and unique Outlook IDs</summary>
		public struct ContactSummary
		{
			public string FullName;
			public string EntryID;
			public DateTime LastModificationTime;
		}
	}

    ///<summary>Class to read and create Outlook Notes.</summary>
	public class OLNotes
	{
		private Outlook.Application _outLookApp;
		private Outlook.NameSpace _outlookNS;
		private Outlook.MAPIFolder _outlookNotesFolder;
		private ArrayList _outlookNotes;

        ///<summary>Get the ArrayList of Outlook Notes</summary>
        public ArrayList OutlookNotes
        {
            get
            {
                return _outlookNotes;
            }
        }


        ///<summary>Indicated if the Outlook object is installed and initialised.</summary>
        public bool OutlookContacted;

        ///<summary>The Last Exception that was raised internally in the class object.</summary>
        public Exception LastException = null;

		///<summary>Create an OLNotes object.</summary>
		public OLNotes()
		{
            OutlookContacted = true;
            try
            {
                this._outLookApp = new Outlook.ApplicationClass();
                this._outlookNS = _outLookApp.GetNamespace("MAPI");
            }
            catch (Exception)
            {
                OutlookContacted = false;
            }
            
            this._outlookNotes = new ArrayList();
		}

        ///<summary>Load the Notes from Outlook into an internal structure.</summary>
        ///<returns>Returns true if completed, else false is returned.</returns>
        public bool LoadNotes()
        {
            // Clearing first means a failed load leaves the list empty or partly filled, not
            // stale.
            if (_outlookNotes == null) return false;
            _outlookNotes.Clear();

            try
            {
                this._outlookNotesFolder = _outlookNS.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderNotes);

                foreach (object item in _outlookNotesFolder.Items)
                {
                    Outlook.NoteItem noteItem = item as Outlook.NoteItem;
                    if (noteItem != null)
                    {
                        _outlookNotes.Add(noteItem);
                    }
                } // foreach
                // The sort by subject is what makes NoteIsPresent's binary search valid.
                _outlookNotes.Sort(new CNoteComparer());
                _outlookNS.Logoff();
            }
            catch (Exception e)
            {
                LastException = e;
                return false;
            }
            return true;
        }

        public bool NoteIsPresent(string noteTitle)
        {
            // ArrayList.BinarySearch passes each stored NoteItem as the first argument and the
            // searched string as the second, which is the order CNoteSubjectComparer casts them
            // in. The list must already be sorted by subject through LoadNotes, or the result is
            // undefined.
            int index = this._outlookNotes.BinarySearch(noteTitle, new CNoteSubjectComparer());
            if (index < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        ///<summary>Writes and new note to the Outlook Notes collection.</summary>
        /// <param name="noteTitle">Title or Subject of the note.</param>
        ///<param name="noteBody">The body or content of the note object.</param>
        public void CreateNewOutlookNote(string noteTitle, string noteBody)
        {
            this._outlookNotesFolder = this._outlookNS.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderNotes);
            Outlook.NoteItem ni = _outLookApp.CreateItem(Outlook.OlItemType.olNoteItem) as Outlook.NoteItem;
            if (ni != null)
            {
                // The title goes on the first line of the body, and Outlook uses that first line
                // as the subject the comparers sort on.
                ni.Body = noteTitle + "\r\n" + noteBody;
                ni.Color = Outlook.OlNoteColor.olGreen;
                ni.Save();
                // A full reload is what keeps the list sorted after the new note is added. The
                // save itself is not re-sorted in place.
                this.LoadNotes();
            }
        }

        ///<summary>Internal class used for sorting the Notes collection.</summary>
        private class CNoteComparer : IComparer
        {
            int IComparer.Compare(Object x, Object y)
            {
                Outlook.NoteItem cx = (Outlook.NoteItem) x;
                Outlook.NoteItem cy = (Outlook.NoteItem) y;
                CaseInsensitiveComparer c = new CaseInsensitiveComparer();
                return c.Compare(cx.Subject, cy.Subject);
            }
        }

        /// <summary>
        /// Compares a stored NoteItem with a bare subject string so a title can be searched without
        /// building a NoteItem. It must order subjects exactly as CNoteComparer does,
        /// case-insensitively, or the binary search misses items.
        /// </summary>
        private class CNoteSubjectComparer : IComparer
        {
            int IComparer.Compare(Object x, Object y)
            {
                Outlook.NoteItem cx = (Outlook.NoteItem)x;
                string cy = (string)y;
                CaseInsensitiveComparer c = new CaseInsensitiveComparer();
                return c.Compare(cx.Subject, cy);
            }
        }
	}
}
