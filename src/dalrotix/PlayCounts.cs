/*
 * Reads and writes a binary play-count file whose header gives its own header size, entry size and
 * entry count, keeping one record per song in static state shared by every call. SetPlayCountPath
 * must be called first. LoadPlayCounts then fills the entry list from the file, or from the given
 * song list with zero counts if the file is missing or unreadable. The accessors read and change
 * entries by position, and WritePlayCountFile writes the list back using the stored sizes. Two
 * small event-argument classes carry a volume number and a drive string.
 */
using System;
using System.Collections;
using System.IO;

namespace dalrotix
{
	public class VolumeEventArgs : EventArgs
	{
		public int Volume;

		public VolumeEventArgs(int vol)
		{
			Volume = vol;
		}
	}

	public class DriveEventArgs : EventArgs
	{
		public string Drive;

		public DriveEventArgs(string drv)
		{
			Drive = drv;
		}
	}

	public class PlayCounts
	{
		private static string		_playCountPath;
		/// <summary>
		/// Holds boxed CountEntry values in file order, so an index here is a position in the file.
		/// </summary>
		private static ArrayList	_playCountEntries				= null;
		private static uint			_headerSize						= 0;
		private static uint			_entrySize						= 0;
		private static uint			_entryCount						= 0;
		public	 static bool		FileWasPresent					= false;	//flag to indicate whether the Play Counts file existed when this object was created.

		/// <summary>
		/// Mirrors the first 20 bytes of one entry: five 32-bit fields in this order. Any further
		/// bytes of an entry are skipped on read and zero-filled on write.
		/// </summary>
		struct CountEntry
		{
			public uint PlayCount;
			public uint PlayDate;
			public uint Unknown1;
			public uint Rating;
			public uint Unknown2;
		}

		public PlayCounts()
		{
		}

		public static void SetPlayCountPath(string path)
		{
			_playCountPath		= path;
		}

		/// <summary>
		/// mhltData is only used in the fallback, to size the blank list and seed its ratings.
		/// </summary>
		public static void LoadPlayCounts(ref ArrayList mhltData)
		{
			if(File.Exists(_playCountPath))
			{
				FileWasPresent=true;
				_playCountEntries = new ArrayList();
				if(_playCountEntries == null)
					_playCountEntries = new ArrayList();
    
				_playCountEntries.Clear();

				FileStream		fsIn	= null;
				try
				{
					BinaryReader	brIn;

					fsIn	= new FileStream(_playCountPath, FileMode.Open, FileAccess.Read, FileShare.Read, 1000, true);
					brIn	= new BinaryReader(fsIn);

					//header information
					Char[] sig		=	System.Text.Encoding.ASCII.GetChars(brIn.ReadBytes(4));		//mhdp
					_headerSize		=	brIn.ReadUInt32();								//bytes 4-7
					_entrySize		=	brIn.ReadUInt32();								//bytes 8-11
					_entryCount		=	brIn.ReadUInt32();								//bytes 12-15
					// Skips the header bytes past the 16 already read; a 96-byte header skips 80.
					brIn.ReadBytes((int)_headerSize-16);								//this covers the rest of the header :)

					for(uint i = _entryCount ; i > 0 ; i--)
					{
						CountEntry ce;
						ce.PlayCount	=	brIn.ReadUInt32();			//play count since syncing
						ce.PlayDate		=	brIn.ReadUInt32();			//last time played
						ce.Unknown1		=	brIn.ReadUInt32();
						byte[] rating	=	brIn.ReadBytes(4);			//rating - the first byte
						// Only the low byte of the rating field is kept, so a loaded rating is in
						// the range 0-255.
						ce.Rating		=	rating[0];
						ce.Unknown2		=	brIn.ReadUInt32();
						brIn.ReadBytes((int)_entrySize-20);				//to skip to next
						
						_playCountEntries.Add(ce);

					}
					brIn.Close();
					fsIn.Close();
				}
				catch(Exception)
				{
					if(fsIn != null)
						fsIn.Close();
					Console.WriteLine("Error loading Play Count file...falling back to blank entries");
					// A failed read discards any partly read entries, because InitiateBlank
					// replaces the whole list.
					InitiateBlank(ref mhltData);
				}
			}
			else	//the File did not exist, so just initialize in memory with blank entries
			{
				InitiateBlank(ref mhltData);
			}
		}

		private static void InitiateBlank(ref ArrayList mhltData)
		{
			FileWasPresent = false;
			_playCountEntries = new ArrayList();
    
			// A blank file gets one 20-byte entry per song, in mhltData order, after a 96-byte
			// header, so entries need no padding.
			_entryCount = (uint)mhltData.Count;
			_entrySize = 20;
			_headerSize = 96;
			
			CountEntry	entry;
			
			foreach(zalrador.itunesdb.s_mhltData item in mhltData)
			{
				entry.PlayCount = 0;
				entry.PlayDate = 0;
				entry.Rating = item.rating;
				entry.Unknown1 = 0;
				entry.Unknown2 = 0;
				_playCountEntries.Add(entry);
			}
		}

		/// <summary>
		/// An out-of-range index returns 0 instead of throwing; the same bounds check guards each
		/// index-based method below.
		/// </summary>
		public static uint GetRating(int index)
		{
			if(index < _playCountEntries.Count && index >= 0)
				return ((CountEntry)(_playCountEntries[index])).Rating;
			else
				return 0;
		}

		/// <summary>
		/// Returns the stored PlayCount, which starts at 0 for blank entries and grows with
		/// IncrementPlayCount.
		/// </summary>
		public static uint GetPlayCountDelta(int index)
		{
			if(index < _playCountEntries.Count && index >= 0)
				return ((CountEntry)(_playCountEntries[index])).PlayCount;
			else
				return 0;
		}

		public static void IncrementPlayCount(int index)
		{
			if(index < _playCountEntries.Count && index >= 0)
			{
				CountEntry	entry;
				// The list holds boxed structs, so the entry is copied out, changed and stored
				// back; changing the copy alone would leave the list as it was.
				entry = (CountEntry)(_playCountEntries[index]);
				entry.PlayCount++;
				_playCountEntries[index] = entry;
			}
		}

		public static void SetSongRating(int index, int rating)
		{
			// A rating outside 0-100 is ignored without notice.
			if(rating >= 0 && rating <= 100 && index < _playCountEntries.Count && index >= 0)
			{
				CountEntry	entry;
				entry = (CountEntry)(_playCountEntries[index]);
				entry.Rating = (uint) rating;
				_playCountEntries[index] = entry;
			}
		}

		public static void WritePlayCountFile()
		{
			if(File.Exists(_playCountPath))
			{
				// Keeps a copy under the "_Play Counts" name, which is restored if writing fails
				// and deleted in every case by the finally block.
				File.Copy(_playCountPath, _playCountPath.Replace("Play Counts", "_Play Counts"), true);
			}
			FileStream		fsOut	= null;
			try
			{
				fsOut	= new FileStream(_playCountPath, FileMode.Create, FileAccess.Write, FileShare.Read, 1000, true);
				BinaryWriter	bwOut	= new BinaryWriter(fsOut);
				// Each char is written as one byte in BinaryWriter's default UTF-8 encoding, which
				// gives the 4-byte signature.
				bwOut.Write('m');
				bwOut.Write('h');
				bwOut.Write('d');
				bwOut.Write('p');
				bwOut.Write(_headerSize);
				bwOut.Write(_entrySize);
				bwOut.Write(_entryCount);

				// Zero-fills the header to _headerSize in 4-byte writes; for 96 that is (96-16)/4
				// = 20 writes.
				for(int i=(int)(_headerSize-16)/4;i>0;i--)
					bwOut.Write(0);

				foreach(CountEntry ce in _playCountEntries)
				{
					bwOut.Write(ce.PlayCount);
					bwOut.Write(ce.PlayDate);
					bwOut.Write(ce.Unknown1);
					bwOut.Write(ce.Rating);
					bwOut.Write(ce.Unknown2);

					// An entry longer than the 20 bytes above is padded to the entry size in the header.
					for(int j=(int)(_entrySize-20)/4;j>0;j--)
						bwOut.Write(0);
				}
			
				bwOut.Close();
				fsOut.Close();
			}
			catch(Exception )
			{
				Console.WriteLine("Exception writing Play Counts");
				// The file is closed first, so the backup can be copied back over it.
				try
				{
					if(fsOut != null)
						fsOut.Close();
				}
				catch(Exception) { }
				if(File.Exists(_playCountPath.Replace("Play Counts", "_Play Counts")))
					File.Copy(_playCountPath.Replace("Play Counts", "_Play Counts"), _playCountPath, true);
			}
			finally
			{
				//get rid of tempfile!
				if(File.Exists(_playCountPath.Replace("Play Counts", "_Play Counts")))
					File.Delete(_playCountPath.Replace("Play Counts", "_Play Counts"));
			}
		}


	}
}
