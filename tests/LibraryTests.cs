using System;
using System.Collections;
using System.IO;
using Microsoft.Win32;
using Xunit;
using zalrador.itunesdb;
using zalrador.outlook;
using zalrador.protect;
using zalrador.vcard;
using static dalrotix.Tests.Harness;

namespace dalrotix.Tests
{
	public class LibraryTests
	{
		[Fact]
		public void VCardFilesAreReadWrittenAndReadBack()
		{
			string folder = Temp("vcf");
			// The first card puts several parameter forms on single lines; the second uses two
			// pref syntaxes and a TITLE folded onto a line starting with two spaces.
			File.WriteAllText(folder + "/two.vcf",
				"BEGIN:VCARD\r\nN:Doe;John;;Dr;\r\nTEL;TYPE=work,fax:123\r\nADR;TYPE=home:;;1 High St;Leeds;;LS1;UK\r\nORG:Acme;Sales\r\nNOTE:first=\r\n line\r\nREV:2026-01-02 03:04:05\r\nEND:VCARD\r\n" +
				"BEGIN:VCARD\r\nN:Roe;Jane\r\nEMAIL;TYPE=internet,pref:jane@example.org\r\nEMAIL;TYPE=pref;TYPE=internet:roe@example.org\r\n" +
				"TITLE:Head of\r\n  Sales\r\nNOTE:call after six; or at noon\r\nEND:VCARD\r\n");
			Queue cards = vCard.ReadVCF(folder + "/two.vcf");
			Assert.Equal(2, cards.Count);
			vCardContent john = (vCardContent)cards.Dequeue();
			Assert.Equal("Dr", john.N.HonorificPrefixes);
			// TYPE=work,fax is expected to give both a fax flag and a work location.
			Assert.True(((TEL_Definition)john.TEL[0]).IsFax);
			Assert.Equal(LOCATION.work, ((TEL_Definition)john.TEL[0]).LocationType);
			Assert.Equal("Leeds", ((ADR_Definition)john.ADR[0]).Locality);
			// ORG is split on ';' into its parts.
			Assert.Equal(new string[] { "Acme", "Sales" }, (string[])john.ORG);
			// The NOTE continued after a trailing '=' joins as "first line".
			Assert.Equal("first line", john.NOTE);
			// REV is expected to parse to the same date and time it holds.
			Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), vCard.GetCardRevisionDate(john));

			// Writing and reading back keeps name, phone, address type, REV and ORG, and stamps
			// PRODID dalroTix.
			vCard.WriteVCF(folder + "/john.vcf", john);
			vCardContent back = (vCardContent)vCard.ReadVCF(folder + "/john.vcf").Dequeue();
			Assert.True(back.N == john.N);
			Assert.Equal("dalroTix", back.PRODID);
			Assert.Equal("123", ((TEL_Definition)back.TEL[0]).TelephoneNumber);
			Assert.Equal(LOCATION.home, ((ADR_Definition)back.ADR[0]).LocationType);
			Assert.Equal(john.REV, back.REV);
			Assert.Equal(new string[] { "Acme", "Sales" }, (string[])back.ORG);
			vCardContent jane = (vCardContent)cards.Dequeue();
			// Both "TYPE=internet,pref" and a repeated TYPE parameter are expected to set IsPref.
			Assert.True(((EMAIL_Definition)jane.EMAIL[0]).IsPref);
			Assert.True(((EMAIL_Definition)jane.EMAIL[1]).IsPref);
			// Unfolding drops the line break and one leading space, so "Head of" plus " Sales"
			// gives "Head of Sales".
			Assert.Equal("Head of Sales", jane.TITLE);
			// A ';' inside NOTE is kept as text.
			Assert.Equal("call after six; or at noon", jane.NOTE);

			// Names are equal by family and given name, in collections as with ==.
			N_Definition doctor = john.N;
			// The Hashtable lookup uses GetHashCode as well as Equals, so it checks that the hash
			// also ignores AdditionalNames.
			doctor.AdditionalNames = "Q";
			Assert.True(doctor.Equals(john.N));
			Hashtable byName = new Hashtable();
			byName[john.N] = john;
			Assert.True(byName.ContainsKey(doctor));
			// A missing file gives null rather than an exception.
			Assert.Null(vCard.ReadVCF(folder + "/missing.vcf"));
		}

		[Fact]
		public void AGeneratedUIDIsAValidFileName()
		{
			vCardContent card = new vCardContent();
			card.N.FamilyName = "O'Neil/Smith";
			card.N.GivenName = "Ann";
			// Both the apostrophe and the slash are expected to become '_': "O'Neil/Smith" with
			// "Ann" gives a UID starting "ipcO_Neil_SmithAnn".
			string uid = vCard.GenerateUID(ref card);
			Assert.StartsWith("ipcO_Neil_SmithAnn", uid);
			Assert.Equal(-1, uid.IndexOfAny(Path.GetInvalidFileNameChars()));
			// A REV that is not a date makes GetCardRevisionDate throw FormatException.
			Assert.Throws<FormatException>(delegate { card.REV = "not a date"; vCard.GetCardRevisionDate(card); });
		}

		[Fact]
		public void PlayCountsAreLoadedChangedWrittenAndBlankWithoutAFile()
		{
			FreshIPod();
			// With no Play Counts file, ratings are expected to come from the sample database: 80
			// for track 1, and 0 for an index past its tracks.
			iTunesDB.InitialiseClass();
			Assert.False(PlayCounts.FileWasPresent);
			Assert.Equal(80u, PlayCounts.GetRating(1));
			Assert.Equal(0u, PlayCounts.GetRating(99));

			PlayCounts.SetSongRating(0, 60);
			// The second rating, 120, is expected not to replace 60, as the read-back below shows.
			PlayCounts.SetSongRating(0, 120);
			PlayCounts.IncrementPlayCount(5);
			PlayCounts.IncrementPlayCount(5);
			PlayCounts.WritePlayCountFile();
			// The new file is expected to be a 96-byte header plus ten 20-byte entries, 296 bytes,
			// with no "_Play Counts" file left beside it.
			Assert.Equal(96 + 10 * 20, new FileInfo("/iPod_Control/iTunes/Play Counts").Length);
			Assert.False(File.Exists("/iPod_Control/iTunes/_Play Counts"));

			// A new iTunesDB followed by InitialiseClass re-reads the file just written.
			new iTunesDB();
			iTunesDB.InitialiseClass();
			Assert.True(PlayCounts.FileWasPresent);
			Assert.Equal(60u, PlayCounts.GetRating(0));
			Assert.Equal(2u, PlayCounts.GetPlayCountDelta(5));
			// The total for track 5 is expected to include the two increments, and the rating
			// lookup by artist, album and title to find entry 0's rating of 60.
			Assert.Equal(5, iTunesDB.GetPlayCountTotal(5));
			Assert.Equal(60u, iTunesDB.GetTrackRating("The Quiet Ones", "Harbour Lights", "Low Tide"));

			// A file whose entries are 28 bytes is written back with 28-byte entries.
			byte[] file = new byte[96 + 10 * 28];
			// The header is built by hand: "mhdp", header length 96 at offset 4, entry length 28
			// at offset 8 and ten entries at offset 12.
			System.Text.Encoding.ASCII.GetBytes("mhdp").CopyTo(file, 0);
			BitConverter.GetBytes(96u).CopyTo(file, 4);
			BitConverter.GetBytes(28u).CopyTo(file, 8);
			BitConverter.GetBytes(10u).CopyTo(file, 12);
			// Byte 12 of the first entry is set to 60, which the last assertion reads back as
			// track 0's rating.
			file[96 + 12] = 60;
			File.WriteAllBytes("/iPod_Control/iTunes/Play Counts", file);
			new iTunesDB();
			iTunesDB.InitialiseClass();
			// Writing after a change is expected to keep the file's 28-byte entries, 376 bytes in
			// all, and both ratings.
			PlayCounts.SetSongRating(1, 40);
			PlayCounts.WritePlayCountFile();
			Assert.Equal(96 + 10 * 28, new FileInfo("/iPod_Control/iTunes/Play Counts").Length);
			new iTunesDB();
			iTunesDB.InitialiseClass();
			Assert.Equal(60u, PlayCounts.GetRating(0));
			Assert.Equal(40u, PlayCounts.GetRating(1));
		}

		[Fact]
		public void TheDatabaseListsAndSearches()
		{
			FreshIPod();
			// The lists are compared in order, so their order is part of what is checked.
			Assert.Equal(new object[] { "Road Trip", "Podcasts" }, iTunesDB.GetPlaylists().ToArray());
			Assert.Equal(new object[] { "City Echoes", "Late Shift" }, iTunesDB.ListAlbumsByArtist("Bram Okafor").ToArray());
			Assert.Equal(new object[] { "Low Tide", "Lanterns", "Gull Song" }, iTunesDB.ListTracks("Harbour Lights", null).ToArray());
			Assert.Equal("Northern Roads", iTunesDB.GetAlbum("Maria Lindqvist", "Frost Morning"));
			// The Frost Morning track is marked protected, while the first song of Road Trip is
			// not.
			Assert.True(((s_mhltData)iTunesDB.Search("frost", true)[0]).trackProtection);
			Assert.False(((s_mhltData)iTunesDB.ListTracksWithDetail("Road Trip")[0]).trackProtection);
			Assert.Equal(2, iTunesDB.ListTracksWithDetail("Podcasts").Count);
			// Null filters list all eight sample tracks.
			Assert.Equal(8, iTunesDB.ListTracksWithDetail(null, null).Count);
			// The path joins the drive "/" with the database's backslash path; an unknown artist
			// gives "NOTFOUND".
			Assert.Equal(@"/iPod_Control\Music\F00\T0006.mp3", iTunesDB.GetTrackPath("Bram Okafor", null, "Rooftops"));
			Assert.Equal("NOTFOUND", iTunesDB.GetTrackPath("Nobody", null, null));
			Assert.Equal(2, iTunesDB.Search("episode", true).Count);
			Assert.Equal(0, iTunesDB.Search("tech talk", true).Count);
			// The second Search argument changes what "tech talk" matches: nothing with true, two
			// tracks with false.
			Assert.Equal(2, iTunesDB.Search("tech talk", false).Count);

			// A playlist entry whose song is not in the database is left out.
			stubs.iPodImage.Write("/", new stubs.iPodTrack[] { new stubs.iPodTrack("Solo", "Ann Lee", "Alone", 1, 1, 3) }, new stubs.iPodPlaylist[] { new stubs.iPodPlaylist("Mixed", 0, 4) });
			// Rewriting the image and calling ReScan is expected to pick up the new database at
			// once.
			Assert.True(iTunesDB.ReScan());
			Assert.Single(iTunesDB.ListTracksWithDetail("Mixed"));
			Assert.False(iTunesDB.iTunesLockPresent);
		}

		[Fact]
		public void ADatabaseLockedByITunesIsNotRead()
		{
			FreshIPod();
			File.WriteAllText("/iPod_Control/iTunes/iTunesLock", "");
			try
			{
				// While the lock file exists ReScan fails and WaitingForLockClear is set; removing
				// the lock lets the next ReScan succeed.
				Assert.False(iTunesDB.ReScan());
				Assert.True(iTunesDB.WaitingForLockClear);
				File.Delete("/iPod_Control/iTunes/iTunesLock");
				Assert.True(iTunesDB.ReScan());
				Assert.Equal(3, iTunesDB.ListArtists().Count);

				// A read that fails, and whose retry finds iTunes writing, is not taken as read.
				byte[] database = File.ReadAllBytes("/iPod_Control/iTunes/iTunesDB");
				// The database is replaced by 300 zero bytes, so the read fails, and a thread
				// creates the lock 300 ms later, while the retry runs.
				File.WriteAllBytes("/iPod_Control/iTunes/iTunesDB", new byte[300]);
				System.Threading.Thread writer = new System.Threading.Thread(delegate ()
				{
					System.Threading.Thread.Sleep(300);
					File.WriteAllText("/iPod_Control/iTunes/iTunesLock", "");
				});
				writer.Start();
				Assert.False(iTunesDB.ReScan());
				File.Delete("/iPod_Control/iTunes/iTunesLock");
				// With the lock removed and the database restored, the artist list again holds
				// three.
				File.WriteAllBytes("/iPod_Control/iTunes/iTunesDB", database);
				Assert.Equal(3, iTunesDB.ListArtists().Count);

				// With no iPod, a playlist lists no songs.
				Directory.Move("/iPod_Control", "/iPod_Control.away");
				// With the iPod folder moved away and the stored drive cleared, ReScan fails and a
				// playlist lists nothing.
				iTunesDB.iPodDrive = null;
				Assert.False(iTunesDB.ReScan());
				Assert.Empty(iTunesDB.ListTracksWithDetail("Road Trip"));
			}
			finally
			{
				// The lock is removed and the folder moved back even on failure, as later tests
				// need the sample iPod.
				File.Delete("/iPod_Control/iTunes/iTunesLock");
				if (Directory.Exists("/iPod_Control.away"))
					Directory.Move("/iPod_Control.away", "/iPod_Control");
			}
		}

		/// <summary>
		/// A bare Protect throws NotAllParametersSpecifiedException, so each instance here gets its
		/// key file name, Key, IV and a 30-day allowance.
		/// </summary>
		private static Protect NewProtect()
		{
			Protect protect = new Protect();
			protect.KeyName = "dtxtest.dat";
			protect.Key = "12345678";
			protect.IV = "abcdefgh";
			protect.Allowance = 30;
			return protect;
		}

		[Fact]
		public void TheLicenceRunsATrialThenExpiresOrIsPurchased()
		{
			FreshIPod();
			File.Delete("/dtxtest.dat");
			try
			{
				Protect protect = NewProtect();
				// Before MakeNewKeyFile there is no key file; after it the trial runs, and a
				// second check still shows 30 days left.
				Assert.Equal(ProtectionStatus.ErrorFindingKey, protect.CheckProtection());
				protect.MakeNewKeyFile();
				Assert.Equal(ProtectionStatus.TrialPeriodRunning, protect.CheckProtection());
				Assert.Equal(ProtectionStatus.TrialPeriodRunning, protect.CheckProtection());
				Assert.Equal(30, protect.GetDaysRemaining());

				// WriteToSeed is private, so Call invokes it by reflection; a start 31 days back
				// is past the 30-day allowance.
				Call(protect, "WriteToSeed", DateTime.Today.AddDays(-31).ToString());
				Assert.Equal(ProtectionStatus.TrialExpired, protect.CheckProtection());
				// Moving the seed back to today does not revive the trial: TrialExpired is still
				// expected.
				Call(protect, "WriteToSeed", DateTime.Today.ToString());
				Assert.Equal(ProtectionStatus.TrialExpired, protect.CheckProtection());

				// A permanent seed licenses the copy and stores the address as UserId in the
				// options key; the second address is expected to give EMailBlackList.
				protect.WritePerminantSeed("buyer@example.org");
				Assert.Equal(ProtectionStatus.Licenced, protect.CheckProtection());
				Assert.Equal("buyer@example.org", Registry.CurrentUser.OpenSubKey(@"Software\taltanix\podcopy").GetValue("UserId"));
				protect.WritePerminantSeed("Shared.Licence@example.com");
				Assert.Equal(ProtectionStatus.EMailBlackList, protect.CheckProtection());

				Assert.Throws<NotAllParametersSpecifiedException>(delegate { new Protect().CheckProtection(); });

				// The count value written is read back unchanged.
				Protect.SetCountValue(42);
				Assert.Equal(42, Protect.GetCountValue());
			}
			finally
			{
				File.Delete("/dtxtest.dat");
				// FreshIPod clears the options key again, removing the UserId before later tests.
				FreshIPod();
			}
		}

		[Fact]
		public void OutlookContactsAreMadeFoundUpdatedAndRead()
		{
			FreshIPod();
			OLContacts outlook = new OLContacts();
			vCardContent card = new vCardContent();
			card.N.GivenName = "Sam";
			card.N.FamilyName = "Hill";
			card.TEL = new ArrayList();
			TEL_Definition tel = new TEL_Definition();
			tel.LocationType = LOCATION.work;
			tel.TelephoneNumber = "555 0100";
			card.TEL.Add(tel);
			card.EMAIL = new ArrayList();
			EMAIL_Definition email = new EMAIL_Definition();
			email.EmailAddress = "sam@example.org";
			card.EMAIL.Add(email);
			// The contact has a work phone and an email, so both are checked after the round trip.
			string id = outlook.CreateNewOutlookContact(ref card);
			Assert.True(outlook.ContactsIsPresent(id));
			// An id never returned by CreateNewOutlookContact is reported absent.
			Assert.False(outlook.ContactsIsPresent("00"));

			// A second instance reads the contact back from the store.
			OLContacts reopened = new OLContacts();
			Queue all = new Queue();
			Assert.True(reopened.GetAllContactDetails(ref all));
			vCardContent read = (vCardContent)all.Dequeue();
			Assert.Equal("Sam", read.N.GivenName);
			Assert.Equal("Hill", read.N.FamilyName);
			Assert.Equal("555 0100", ((TEL_Definition)read.TEL[0]).TelephoneNumber);
			Assert.Equal("sam@example.org", ((EMAIL_Definition)read.EMAIL[0]).EmailAddress);
			// The card read back gets UID "ol" plus the Outlook id, and its REV matches the
			// contact's last-modified time.
			Assert.Equal("ol" + id, read.UID);
			Assert.Equal(reopened.GetLastModifiedTime(id), vCard.GetCardRevisionDate(read));

			read.TITLE = "Mayor";
			reopened.UpdateOutlookContact(id, ref read);
			Queue picked = new Queue();
			// An id that matches nothing is skipped, leaving one card with the updated title.
			Assert.True(new OLContacts().GetContactDetails(new Queue(new string[] { id, "00" }), ref picked));
			Assert.Single(picked);
			Assert.Equal("Mayor", ((vCardContent)picked.Dequeue()).TITLE);

			// A contact made before any read leaves the others in Outlook to be read too.
			OLContacts fresh = new OLContacts();
			vCardContent ann = new vCardContent();
			ann.FN = "Ann Lee";
			fresh.CreateNewOutlookContact(ref ann);
			Queue summaries = new Queue();
			Assert.True(fresh.GetContactSummaries(ref summaries));
			// Both Sam, made earlier, and Ann are expected in the summaries.
			Assert.Equal(2, summaries.Count);
		}
	}
}
