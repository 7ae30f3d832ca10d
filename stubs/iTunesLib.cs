// Stand-in for the iTunes application's COM library (iTunesLib). There is no iTunes on this
// machine: this keeps a library of track paths, playlists, ratings and play counts and writes it
// out as text (library.txt) after every change, in the folder named by DALROTIX_ITUNES_DIR
// (default: "iTunes stand-in" under the user's application data).
using System;
using System.Collections;
using System.IO;

namespace iTunesLib
{
	public enum ITCOMDisabledReason
	{
		ITCOMDisabledReasonOther,
		ITCOMDisabledReasonDialog,
		ITCOMDisabledReasonQuitting
	}

	public delegate void COMCallsDisabledEventHandler(ITCOMDisabledReason reason);
	public delegate void COMCallsEnabledEventHandler();

	public interface IITOperationStatus
	{
		bool InProgress { get; }
		IITTrackCollection Tracks { get; }
	}

	public interface IITUserPlaylist
	{
		IITOperationStatus AddFile(string filePath);
	}

	public class iTunesAppClass
	{
		private ArrayList _tracks = new ArrayList();
		private IITUserPlaylist _libraryPlaylist;

		public iTunesAppClass()
		{
			_libraryPlaylist = new ITPlaylist(this, null);

			// The library that earlier runs left is read back, as iTunes keeps its library.
			string libraryFile = Path.Combine(LibraryFolder, "library.txt");
			if (File.Exists(libraryFile))
			{
				foreach (string line in File.ReadAllLines(libraryFile))
				{
					string[] fields = line.Split('\t');
					IITTrack track = new IITTrack(this, fields[0], fields[1]);
					track.Load(int.Parse(fields[2]), int.Parse(fields[3]));
					_tracks.Add(track);
				}
			}
		}

		/// <summary>
		/// Tells each handler at once that COM calls are enabled, as iTunes does when it is ready.
		/// </summary>
		public event COMCallsEnabledEventHandler OnCOMCallsEnabledEvent
		{
			add { value(); }
			remove { }
		}

		public event COMCallsDisabledEventHandler OnCOMCallsDisabledEvent
		{
			add { }
			remove { }
		}

		public IITUserPlaylist LibraryPlaylist
		{
			get { return _libraryPlaylist; }
		}

		public object CreatePlaylist(string playlistName)
		{
			return new ITPlaylist(this, playlistName);
		}

		public static string LibraryFolder
		{
			get
			{
				string folder = Environment.GetEnvironmentVariable("DALROTIX_ITUNES_DIR");
				if (folder == null || folder == "")
					folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "iTunes stand-in");
				return folder;
			}
		}

		internal IITOperationStatus Add(string filePath, string playlistName)
		{
			ITOperationStatus status = new ITOperationStatus();
			if (File.Exists(filePath))
			{
				IITTrack track = new IITTrack(this, filePath, playlistName);
				_tracks.Add(track);
				status.Tracks.Add(track);
				Save();
			}
			return status;
		}

		internal void Save()
		{
			Directory.CreateDirectory(LibraryFolder);
			StreamWriter sw = File.CreateText(Path.Combine(LibraryFolder, "library.txt"));
			foreach (IITTrack track in _tracks)
				sw.WriteLine(track.Location + "\t" + track.Playlist + "\t" + track.Rating + "\t" + track.PlayedCount);
			sw.Close();
		}
	}

	internal class ITPlaylist : IITUserPlaylist
	{
		private iTunesAppClass _app;
		private string _name;

		public ITPlaylist(iTunesAppClass app, string name)
		{
			_app = app;
			_name = name;
		}

		public IITOperationStatus AddFile(string filePath)
		{
			return _app.Add(filePath, _name == null ? "Library" : _name);
		}
	}

	internal class ITOperationStatus : IITOperationStatus
	{
		private IITTrackCollection _tracks = new IITTrackCollection();

		public bool InProgress
		{
			get { return false; }
		}

		public IITTrackCollection Tracks
		{
			get { return _tracks; }
		}
	}

	/// <summary>
	/// One-based, as the COM collection is.
	/// </summary>
	public class IITTrackCollection
	{
		private ArrayList _items = new ArrayList();

		public IITTrack this[int index]
		{
			get { return (IITTrack)_items[index - 1]; }
		}

		internal void Add(IITTrack track)
		{
			_items.Add(track);
		}
	}

	public class IITTrack
	{
		private iTunesAppClass _app;
		private int _rating;
		private int _playedCount;
		public readonly string Location;
		public readonly string Playlist;

		internal IITTrack(iTunesAppClass app, string location, string playlist)
		{
			_app = app;
			Location = location;
			Playlist = playlist;
		}

		internal void Load(int rating, int playedCount)
		{
			_rating = rating;
			_playedCount = playedCount;
		}

		public int Rating
		{
			get { return _rating; }
			set { _rating = value; _app.Save(); }
		}

		public int PlayedCount
		{
			get { return _playedCount; }
			set { _playedCount = value; _app.Save(); }
		}
	}
}
