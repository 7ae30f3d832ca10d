// Stand-in for the iPod itself: writes an iPod image into a folder, that is
// iPod_Control/iTunes/iTunesDB in the layout that zalrador.itunesdb.iTunesDB reads, and each
// song's file under iPod_Control/Music. The song files hold no audio, only as many bytes as the
// song's length takes at 128 kbit/s.
//   stubs.exe FOLDER    writes the sample iPod into FOLDER.
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace stubs
{
	public class iPodTrack
	{
		public string Title;
		public string Artist;
		public string Album;
		public uint TrackNumber;
		public uint TrackCount;
		public uint Seconds;
		public uint Rating;
		public int PlayCount;
		public bool Protected;
		public string ShowURL;
		public string ShowNotes;

		public iPodTrack(string title, string artist, string album, uint trackNumber, uint trackCount, uint seconds)
		{
			Title = title;
			Artist = artist;
			Album = album;
			TrackNumber = trackNumber;
			TrackCount = trackCount;
			Seconds = seconds;
		}

		public uint FileSize
		{
			get { return Seconds * 16000; }
		}
	}

	public class iPodPlaylist
	{
		public string Name;
		public int[] Tracks;

		public iPodPlaylist(string name, params int[] tracks)
		{
			Name = name;
			Tracks = tracks;
		}
	}

	public class iPodImage
	{
		public static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.WriteLine("usage: stubs.exe FOLDER    (writes the sample iPod image into FOLDER)");
				return 1;
			}
			WriteSample(args[0]);
			Console.WriteLine("Sample iPod written to " + args[0]);
			return 0;
		}

		public static void WriteSample(string root)
		{
			iPodTrack[] tracks = new iPodTrack[]
			{
				new iPodTrack("Low Tide", "The Quiet Ones", "Harbour Lights", 1, 3, 4),
				new iPodTrack("Lanterns", "The Quiet Ones", "Harbour Lights", 2, 3, 5),
				new iPodTrack("Gull Song", "The Quiet Ones", "Harbour Lights", 3, 3, 3),
				new iPodTrack("Frost Morning", "Maria Lindqvist", "Northern Roads", 1, 2, 6),
				new iPodTrack("Open Road", "Maria Lindqvist", "Northern Roads", 2, 2, 4),
				new iPodTrack("Metro", "Bram Okafor", "City Echoes", 1, 2, 5),
				new iPodTrack("Rooftops", "Bram Okafor", "City Echoes", 2, 2, 3),
				new iPodTrack("Night Bus", "Bram Okafor", "Late Shift", 1, 1, 4),
				new iPodTrack("Episode 12: Tiny Computers", "Weekly Tech Talk", "Weekly Tech Talk", 12, 0, 8),
				new iPodTrack("Episode 13: Batteries", "Weekly Tech Talk", "Weekly Tech Talk", 13, 0, 7)
			};
			tracks[3].Protected = true;
			tracks[1].Rating = 80;
			tracks[5].PlayCount = 3;
			for (int i = 8; i < 10; i++)
			{
				tracks[i].ShowURL = "http://podcasts.example.com/weekly-tech-talk";
				tracks[i].ShowNotes = "This week: " + tracks[i].Title.Substring(tracks[i].Title.IndexOf(':') + 2).ToLower() + ", with listener questions.";
			}

			Write(root, tracks, new iPodPlaylist[]
			{
				new iPodPlaylist("Road Trip", 4, 5, 0, 7),
				new iPodPlaylist("Podcasts", 8, 9)
			});
		}

		/// <summary>
		/// Writes the database and the song files. Songs are files F00/T0000.mp3 and on (.m4p for
		/// a protected song); their ids are 100 and on.
		/// </summary>
		public static void Write(string root, iPodTrack[] tracks, iPodPlaylist[] playlists)
		{
			string iTunesFolder = Path.Combine(Path.Combine(root, "iPod_Control"), "iTunes");
			Directory.CreateDirectory(iTunesFolder);

			BinaryWriter bw = new BinaryWriter(File.Create(Path.Combine(iTunesFolder, "iTunesDB")));

			Tag(bw, "mhbd", 104, 0);
			bw.Write((uint)1);
			bw.Write((uint)0x0c);
			bw.Write((uint)2);
			bw.Write(new byte[80]);

			Tag(bw, "mhsd", 96, 0);
			bw.Write((uint)1);
			bw.Write(new byte[80]);

			Tag(bw, "mhlt", 92, (uint)tracks.Length);
			bw.Write(new byte[80]);

			for (int i = 0; i < tracks.Length; i++)
			{
				iPodTrack track = tracks[i];
				string extension = track.Protected ? ".m4p" : ".mp3";
				string folder = "F" + (i / 10).ToString("00");
				string file = "T" + i.ToString("0000") + extension;
				Directory.CreateDirectory(Path.Combine(Path.Combine(Path.Combine(root, "iPod_Control"), "Music"), folder));
				File.WriteAllBytes(Path.Combine(Path.Combine(Path.Combine(Path.Combine(root, "iPod_Control"), "Music"), folder), file), new byte[track.FileSize]);

				ArrayList mhods = new ArrayList();
				mhods.Add(StringMhod(1, track.Title));
				mhods.Add(StringMhod(2, ":iPod_Control:Music:" + folder + ":" + file));
				mhods.Add(StringMhod(3, track.Album));
				mhods.Add(StringMhod(4, track.Artist));
				mhods.Add(StringMhod(6, track.Protected ? "Protected AAC audio file" : "MPEG audio file"));
				if (track.ShowNotes != null)
					mhods.Add(StringMhod(14, track.ShowNotes));
				if (track.ShowURL != null)
					mhods.Add(UrlMhod(track.ShowURL));

				Tag(bw, "mhit", 84, 0);
				bw.Write((uint)mhods.Count);
				bw.Write((uint)(100 + i));
				bw.Write((uint)1);
				bw.Write((uint)1);
				bw.Write(new byte[] { 0, 0, 0, (byte)track.Rating });
				bw.Write((uint)0);
				bw.Write(track.FileSize);
				bw.Write(track.Seconds * 1000);
				bw.Write(track.TrackNumber);
				bw.Write(track.TrackCount);
				bw.Write((uint)2006);
				bw.Write((uint)128);
				bw.Write((uint)44100 << 16);
				bw.Write(new byte[16]);
				bw.Write(track.PlayCount);
				foreach (byte[] mhod in mhods)
					bw.Write(mhod);
			}

			Tag(bw, "mhsd", 96, 0);
			bw.Write((uint)2);
			bw.Write(new byte[80]);

			// The master playlist comes first and is passed over whole by the reader.
			Tag(bw, "mhlp", 92, (uint)playlists.Length + 1);
			bw.Write(new byte[80]);
			Tag(bw, "mhyp", 108, 108);
			bw.Write(new byte[96]);

			foreach (iPodPlaylist playlist in playlists)
			{
				byte[] name = Encoding.Unicode.GetBytes(playlist.Name);
				int itemsLength = playlist.Tracks.Length == 0 ? 0 : playlist.Tracks.Length * 32 + 16;
				Tag(bw, "mhyp", 108, (uint)(148 + name.Length + itemsLength));
				bw.Write((uint)1);
				bw.Write((uint)playlist.Tracks.Length);
				bw.Write(new byte[12 + 72]);

				Tag(bw, "mhod", 24, (uint)(40 + name.Length));
				bw.Write((uint)1);
				bw.Write(new byte[12]);
				bw.Write((uint)name.Length);
				bw.Write(new byte[8]);
				bw.Write(name);

				foreach (int track in playlist.Tracks)
				{
					Tag(bw, "mhip", 76, 32);
					bw.Write((uint)1);
					bw.Write((uint)0);
					bw.Write((uint)0);
					bw.Write((uint)(100 + track));
					bw.Write((uint)1);
				}
				if (playlist.Tracks.Length != 0)
				{
					Tag(bw, "mhod", 24, 16);
					bw.Write((uint)100);
				}
			}
			bw.Close();
		}

		private static void Tag(BinaryWriter bw, string tag, uint headerLength, uint lengthOrCount)
		{
			bw.Write(Encoding.ASCII.GetBytes(tag));
			bw.Write(headerLength);
			bw.Write(lengthOrCount);
		}

		// A string held as UTF-16: 24 bytes of header, 16 of string header, then the string.
		private static byte[] StringMhod(uint type, string text)
		{
			byte[] data = Encoding.Unicode.GetBytes(text);
			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(ms);
			Tag(bw, "mhod", 24, (uint)(40 + data.Length));
			bw.Write(type);
			bw.Write(new byte[8]);
			bw.Write((uint)1);
			bw.Write((uint)data.Length);
			bw.Write(new byte[8]);
			bw.Write(data);
			return ms.ToArray();
		}

		// The show URL is held as plain text straight after the 24 bytes of header.
		private static byte[] UrlMhod(string url)
		{
			byte[] data = Encoding.ASCII.GetBytes(url);
			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(ms);
			Tag(bw, "mhod", 24, (uint)(24 + data.Length));
			bw.Write((uint)15);
			bw.Write(new byte[8]);
			bw.Write(data);
			return ms.ToArray();
		}
	}
}
