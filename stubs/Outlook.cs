// Stand-in for Outlook's object model (namespace Outlook). There is no Outlook on this machine:
// contacts and notes are kept as one text file an item ("Name=value" lines) under Contacts/ and
// Notes/ in the folder named by DALROTIX_OUTLOOK_DIR (default: "Outlook stand-in" under the
// user's application data). An item's last modification time is its file's, so a file edited by
// hand counts as a changed item.
using System;
using System.Collections;
using System.IO;
using System.Reflection;

namespace Outlook
{
	public enum OlDefaultFolders
	{
		olFolderContacts = 10,
		olFolderNotes = 12
	}

	public enum OlItemType
	{
		olContactItem = 2,
		olNoteItem = 5
	}

	public enum OlNoteColor
	{
		olBlue = 0,
		olGreen = 1,
		olPink = 2,
		olYellow = 3,
		olWhite = 4
	}

	public interface Application
	{
		NameSpace GetNamespace(string type);
		object CreateItem(OlItemType itemType);
	}

	public class ApplicationClass : Application
	{
		public NameSpace GetNamespace(string type)
		{
			return new NameSpace();
		}

		public object CreateItem(OlItemType itemType)
		{
			if (itemType == OlItemType.olContactItem)
				return new ContactItem();
			return new NoteItem();
		}
	}

	public class NameSpace
	{
		public MAPIFolder GetDefaultFolder(OlDefaultFolders folder)
		{
			return new MAPIFolder(folder == OlDefaultFolders.olFolderContacts ? "Contacts" : "Notes");
		}

		public void Logoff()
		{
		}
	}

	public class MAPIFolder
	{
		private string _name;

		public MAPIFolder(string name)
		{
			_name = name;
		}

		public ArrayList Items
		{
			get
			{
				ArrayList items = new ArrayList();
				string folder = OutlookItem.StoreFolder(_name);
				foreach (string file in Directory.GetFiles(folder, "*.txt"))
				{
					OutlookItem item;
					if (_name == "Contacts")
						item = new ContactItem();
					else
						item = new NoteItem();
					item.Load(file);
					items.Add(item);
				}
				return items;
			}
		}
	}

	/// <summary>
	/// Every string field of an item, public or not, is what is saved.
	/// </summary>
	public abstract class OutlookItem
	{
		public string EntryID;
		public DateTime LastModificationTime;

		internal static string StoreFolder(string name)
		{
			string folder = Environment.GetEnvironmentVariable("DALROTIX_OUTLOOK_DIR");
			if (folder == null || folder == "")
				folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Outlook stand-in");
			folder = Path.Combine(folder, name);
			Directory.CreateDirectory(folder);
			return folder;
		}

		private string FileName
		{
			get { return Path.Combine(StoreFolder(this is ContactItem ? "Contacts" : "Notes"), EntryID + ".txt"); }
		}

		private FieldInfo[] StringFields
		{
			get
			{
				ArrayList fields = new ArrayList();
				foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
					if (field.FieldType == typeof(string))
						fields.Add(field);
				return (FieldInfo[])fields.ToArray(typeof(FieldInfo));
			}
		}

		public void Save()
		{
			if (EntryID == null)
				EntryID = Guid.NewGuid().ToString("N").ToUpper();

			StreamWriter sw = File.CreateText(FileName);
			foreach (FieldInfo field in StringFields)
			{
				string value = (string)field.GetValue(this);
				if (value != null)
					sw.WriteLine(field.Name + "=" + value.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n"));
			}
			sw.Close();
			LastModificationTime = ModifiedTime(FileName);
		}

		internal void Load(string file)
		{
			// A file written by hand may give no EntryID: the file's name is the one Save gives it.
			EntryID = Path.GetFileNameWithoutExtension(file);
			foreach (string line in File.ReadAllLines(file))
			{
				int equals = line.IndexOf('=');
				FieldInfo field = GetType().GetField(line.Substring(0, equals), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				string value = line.Substring(equals + 1).Replace("\\\\", "\0").Replace("\\r", "\r").Replace("\\n", "\n").Replace("\0", "\\");
				if (field != null)
					field.SetValue(this, value);
			}
			LastModificationTime = ModifiedTime(file);
		}

		// Whole seconds, as a vCard's REV line keeps it.
		private static DateTime ModifiedTime(string file)
		{
			DateTime time = File.GetLastWriteTime(file);
			return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
		}
	}

	public class ContactItem : OutlookItem
	{
		private string _fullName;
		public string FirstName;
		public string LastName;
		public string NickName;
		public string JobTitle;
		public string CompanyName;
		public string WebPage;
		public string HomeTelephoneNumber;
		public string HomeFaxNumber;
		public string MobileTelephoneNumber;
		public string BusinessTelephoneNumber;
		public string BusinessFaxNumber;
		public string HomeAddressStreet;
		public string HomeAddressCity;
		public string HomeAddressState;
		public string HomeAddressPostalCode;
		public string HomeAddressCountry;
		public string HomeAddressPostOfficeBox;
		public string BusinessAddressStreet;
		public string BusinessAddressCity;
		public string BusinessAddressState;
		public string BusinessAddressPostalCode;
		public string BusinessAddressCountry;
		public string BusinessAddressPostOfficeBox;
		public string Email1Address;
		public string Email1AddressType;
		public string Email2Address;
		public string Email2AddressType;
		public string Email3Address;
		public string Email3AddressType;

		/// <summary>
		/// As in Outlook, setting the full name fills the first and last names: the last word is
		/// the last name. Where no full name is set, it is the first and last names joined.
		/// </summary>
		public string FullName
		{
			get { return _fullName != null ? _fullName : (FirstName + " " + LastName).Trim(); }
			set
			{
				_fullName = value;
				string name = value.Trim();
				int space = name.LastIndexOf(' ');
				FirstName = space == -1 ? "" : name.Substring(0, space);
				LastName = name.Substring(space + 1);
			}
		}

		public string OutlookVersion
		{
			get { return "stand-in"; }
		}
	}

	public class NoteItem : OutlookItem
	{
		public string Body;
		public OlNoteColor Color;

		/// <summary>
		/// As in Outlook, the subject is the first line of the body.
		/// </summary>
		public string Subject
		{
			get
			{
				if (Body == null)
					return "";
				int lineEnd = Body.IndexOfAny(new char[] { '\r', '\n' });
				return lineEnd == -1 ? Body : Body.Substring(0, lineEnd);
			}
		}
	}
}
