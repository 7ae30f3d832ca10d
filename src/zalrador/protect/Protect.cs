using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections;
using Microsoft.Win32;
using System.Security.Permissions;

namespace zalrador.protect
{
	/// <summary>
	/// Protect assumes a blank file with the name given in KeyName is placed in the system folder. A key
	/// is given in IV and Key. Allowance is the number of days a trial is to last.
	/// </summary>
	public class Protect
	{
		private string _keyPath;
		private NotAllParametersSpecifiedException _notAllParametersSpecifiedException;

		#region Properties

		public string KeyName
		{
			set{_keyName = value;}
		}
		public string Key
		{
			set{_key = value;}
		}
		public string IV
		{
			set{_IV = value;}
		}
		public int Allowance
		{
			set{_allowance = value;}
		}

		#endregion

		/// <summary>
		/// Nessessary parameters to run the protection class are given bellow, these are set at run time using properties.
		/// </summary>

		//Key is the encryption key used (8 Characters)
		private string _key = null;
		//IV is the Initialasation Vector that will be used to encrypt the seed file (8 Characters)
		private string _IV = null;
		//Keyname is the name for the key, you can leave this a standard name its not important, however you should encrypt this name
		//in your code.
		private string _keyName = null;
		//Allowance shows how many day trial is allowed for
		private int _allowance = 0;

		public Protect()
		{
			_keyPath = Environment.SystemDirectory;
			_notAllParametersSpecifiedException = new NotAllParametersSpecifiedException();
		}



		/// <summary>
		/// CheckProtection looks at the status of the trial and outputs.
		/// </summary>
		public ProtectionStatus CheckProtection()
		{
			//Check that parameters are set.
			if (_key==null || _IV==null || _keyName==null || _allowance==0)
			{
				// An allowance of 0 counts as unset, so a zero-day trial cannot be configured.
				throw _notAllParametersSpecifiedException;
			}

			//Check to see if key file exists, get status depending on what is returned
			if (File.Exists(_keyPath+"\\"+_keyName)==false)
			{
				// The key file has to exist already; a missing file is an error, not the start of
				// a trial.
				return ProtectionStatus.ErrorFindingKey;
			}

			//decrypt the seed file and read its contents into readFile
			string readFile = ReadKeyFile();

			//Check to see if this is a brand new key file, if it is, write seed to mark the beginning of trial
			if (readFile == "new key file")
			{
				// A file made by MakeNewKeyFile starts the trial on its first check. It is
				// replaced with today's date and read back.
				try
				{
					SeedKeyFile();
				}
				catch (Exception)
				{
					return ProtectionStatus.ErrorProcessingKey;
				}
				//read key and output for check
				if (ReadKeyFile() == "new key file")
				{
					// Still reading as new means the seed was not written.
					return ProtectionStatus.ErrorProcessingKey;
				}
				return ProtectionStatus.TrialPeriodRunning;
			}

			//A purchased licence holds the e-mail of the purchaser after the comma.
			int userIDindex;
			string emailOfPurchaser;
			if (readFile.StartsWith("licence has been purchased"))
			{
				// Without a comma IndexOf gives -1, so the index becomes 0 and the whole text is
				// taken. With one, "...purchased,abc" yields "abc".
				userIDindex = readFile.IndexOf(",")+1;
				emailOfPurchaser = readFile.Substring(userIDindex,readFile.Length-userIDindex);
				if (BlackList.IsBlackListed(emailOfPurchaser))
				{
					return ProtectionStatus.EMailBlackList;
				}
				return ProtectionStatus.Licenced;
			}

			//Now we are here, this means that seed file has data about the start date inside 
			//it. We simply need to check now for the finish date

			if (RegistryExpiredMarker())
			{
				// Once the registry marker exists, the trial stays expired whatever date the file
				// holds. Only a licence, checked above, comes first.
				return ProtectionStatus.TrialExpired;
			}

			//Is current date before expiry date?
			if (CheckAllowance(readFile))
			{
				// Today must be strictly before the seed date plus the allowance. Seeded on the
				// 1st with an allowance of 30, the 31st is already expired.
				return ProtectionStatus.TrialPeriodRunning;
			}
			//Mark it as finished and output finished
			MarkExpiredInReg();
			return ProtectionStatus.TrialExpired;
		}


		/// <summary>
		/// ReadKeyFile decrypts the key file and returns its contents.
		/// </summary>
		private string ReadKeyFile()
		{
			//Open the file and decrypt it
			FileStream stream=null;
			StreamReader seederReader=null;
			// Any open or decrypt failure, including a wrong key, is swallowed and an empty string
			// is returned.
			string readFile="";
			try
			{
				stream = new FileStream(_keyPath+"\\"+_keyName, FileMode.Open, FileAccess.Read);
				DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
				// DES takes an 8-byte key and IV, so each string must be 8 ASCII characters. Other
				// lengths throw, which here ends in an empty result.
				provider.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(_key);
				provider.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(_IV);
				CryptoStream stream2 = new CryptoStream(stream,provider.CreateDecryptor(),CryptoStreamMode.Read);
				seederReader = new StreamReader(stream2);
				readFile = seederReader.ReadToEnd();
				stream.Flush();
				seederReader.Close();
				stream.Close();
			}
			catch (Exception)
			{
				if (seederReader!=null) {seederReader.Close();}
				if (stream!=null) {stream.Close();}
			}
			return readFile;
		}


		/// <summary>
		/// SeedKeyFile writes a new seed to the key file. Todays date will be written in as this seed.
		/// </summary>
		private void SeedKeyFile()
		{
			if (File.Exists(_keyPath+"\\"+_keyName)==false)
				return;

			File.Delete(_keyPath+"\\"+_keyName);
			// The date is written with the current culture and parsed by Convert.ToDateTime with
			// the current culture, so both must use the same date format.
			WriteToSeed(System.DateTime.Today.ToString());
		}


		public void MakeNewKeyFile()
		{
			if (File.Exists(_keyPath+"\\"+_keyName)==true)
				File.Delete(_keyPath+"\\"+_keyName);

			WriteToSeed("new key file");
		}


		/// <summary>
		/// CheckAllowance takes the seed date, adds the allowance and returns whether today is still before the expiry date.
		/// </summary>
		private bool CheckAllowance(string dateString)
		{
			DateTime installed = System.Convert.ToDateTime(dateString);
			DateTime now = DateTime.Today;
			DateTime allowedUntil = installed.AddDays(_allowance);
			if (now.CompareTo(allowedUntil) < 0)
			{
				return true;
			}
			return false;
		}

		public void WritePerminantSeed(string userID)
		{
			if (File.Exists(_keyPath+"\\"+_keyName)==true)
				File.Delete(_keyPath+"\\"+_keyName);
			// A licence replaces the trial seed entirely; the user ID is also kept in the
			// registry.
			WriteToSeed("licence has been purchased,"+userID);
			putUserIDInRegistry(userID);
		}

		private void WriteToSeed(string text)
		{
			//Encrypt the data and write seed contents to file
			FileStream stream = new FileStream(_keyPath+"\\"+_keyName, FileMode.Create, FileAccess.Write);
			DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
			// The key and IV must match those used in ReadKeyFile for the file to read back.
			provider.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(_key);
			provider.IV = System.Text.ASCIIEncoding.ASCII.GetBytes(_IV);
			CryptoStream stream2 = new CryptoStream(stream,provider.CreateEncryptor(),CryptoStreamMode.Write);
			byte[] buffer = System.Text.ASCIIEncoding.ASCII.GetBytes(text);
			stream2.Write(buffer, 0, buffer.Length);
			stream2.Close();
			stream.Close();
		}


		/// <summary>
		/// GetDaysRemaining() reads the seed file and calculates the number of days left
		/// </summary>
		public int GetDaysRemaining()
		{
			//Decrypt seed file
			string readFile = ReadKeyFile();

			//interpret date
			DateTime installed = System.Convert.ToDateTime(readFile);

			//add trial days to installed date
			DateTime expireDate = installed.AddDays(_allowance);

			//Get todays date
			DateTime today = DateTime.Today;

			//Get difference
			TimeSpan timeRemaining = TimeSpan.FromTicks(expireDate.Ticks-today.Ticks);
			Console.WriteLine("Installed Date:"+installed.ToShortDateString()+" Allowance:"+_allowance.ToString());
			Console.WriteLine("Expire Date:"+expireDate.ToShortDateString());
			Console.WriteLine("Current Date:"+today.ToShortDateString()+" Remaining Allowance:"+timeRemaining.Days.ToString());
			return timeRemaining.Days;
		}

		private static RegistryKey RegistryPreAmble()
		{
			RegistryPermission regPermLocalMachine = new RegistryPermission(RegistryPermissionAccess.Create |
				RegistryPermissionAccess.Read | RegistryPermissionAccess.Write , @"HKEY_CURRENT_USER\Software");

			//Set a new key in CurrentUser.
			RegistryKey rkx = Registry.CurrentUser;
			rkx = rkx.OpenSubKey("Software",true);

			//Create key
			ArrayList al = new ArrayList(rkx.GetSubKeyNames());
			// Each level is created only when absent and otherwise reopened writable, so the
			// returned key can always be written.
			if (al.Contains("taltanix")==false)
			{
				rkx = rkx.CreateSubKey("taltanix");
			}
			else
			{
				rkx = rkx.OpenSubKey("taltanix",true);
			}
			al.Clear();
			al.AddRange(rkx.GetSubKeyNames());
			if (al.Contains("podcopy")==false)
			{
				rkx = rkx.CreateSubKey("podcopy");
			}
			else
			{
				rkx = rkx.OpenSubKey("podcopy",true);
			}
			return rkx;
		}
		private void MarkExpiredInReg()
		{
			RegistryKey rk = RegistryPreAmble();

			rk.SetValue("calibration","100");
			//Close the registry key
			rk.Close();
		}

		private bool RegistryExpiredMarker()
		{
			RegistryKey rk = RegistryPreAmble();
			string[] names = rk.GetValueNames();
			foreach (string s in names)
			{
				// Only the presence of the value name counts, not its data.
				if (s=="calibration")
				{
					return true;
				}
			}
			return false;

		}
		private void putUserIDInRegistry(string userID)
		{
			RegistryKey rk = RegistryPreAmble();
			rk.SetValue("UserId",userID);
			rk.Close();
		}

		public static void SetCountValue(long count)
		{
			RegistryKey rk = RegistryPreAmble();

			rk.SetValue("c_calibration",count);
			//Close the registry key
			rk.Close();
		}

		public static long GetCountValue()
		{
			RegistryKey rk = RegistryPreAmble();
			string[] names = rk.GetValueNames();
			foreach (string s in names)
			{
				if (s=="c_calibration")
				{
					return System.Convert.ToInt64((string)rk.GetValue("c_calibration"));
				}
			}
			// 0 when no count has been stored.
			return 0;
		}
	}
}
