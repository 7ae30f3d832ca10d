/*
 * Wraps the iTunes COM application to add a list of track files to the library or to a user
 * playlist, copying each track's rating and play count. The caller sets FilesToTransfer,
 * optionally calls CreatePlaylist so additions go to that playlist, then calls iTunesAddFiles,
 * which raises progress events around each private iTunesAddFile call. Adds and playlist creation
 * only go ahead while _COMEnabled is true, a flag kept by the COM enabled and disabled event
 * handlers.
 */
using System;
using System.Collections;


namespace dalrotix
{
	public class iTunesWrapper
	{
		/// <summary>
		/// One queued file plus the rating and play count written onto its track once added.
		/// </summary>
		public struct s_TrackData
		{
			public string FilePath;
			public int Rating;
			public int PlayedCount;
		}


        // Declare the event.
        public event EventHandler OnAllTracksAdded;
        public event EventHandler OnTrackAdded;
        public event TransferTrackCompleteEventHandler OnTrackAddStart;

        private iTunesLib.iTunesAppClass _itunesApp;
		/// <summary>
		/// Starts false and becomes true only when iTunes raises its COM-calls-enabled event, so
		/// operations wait for that event.
		/// </summary>
		private bool _COMEnabled;
		/// <summary>
		/// Set by the constructor once the application is created; every public operation returns
		/// early while it is false.
		/// </summary>
		private bool _itunesInstalled = false;
		private ArrayList _transferDataArrayList;
		/// <summary>
		/// When set, iTunesAddFile adds to this playlist instead of the library.
		/// </summary>
		private iTunesLib.IITUserPlaylist _userPlaylist;
		/// <summary>
		/// Checked before each add; when true the loop stops, the flag is reset to false and
		/// OnAllTracksAdded still fires.
		/// </summary>
		public bool CancelTransfer;

		public iTunesWrapper()
		{
			// Where the application cannot be created, iTunes is not installed.
			try
			{
				_itunesApp = new iTunesLib.iTunesAppClass();
				_itunesApp.OnCOMCallsDisabledEvent += new iTunesLib.COMCallsDisabledEventHandler(_itunesApp_OnCOMCallsDisabledEvent);
				_itunesApp.OnCOMCallsEnabledEvent += new iTunesLib.COMCallsEnabledEventHandler(_itunesApp_OnCOMCallsEnabledEvent);
				_itunesInstalled = true;
			}
			catch (Exception e)
			{
				Console.WriteLine("iTunes not found: " + e.Message);
			}
		}

		public bool IsiTunesInstalled
		{
			get { return _itunesInstalled; }
		}

		public ArrayList FilesToTransfer
		{
			get { return _transferDataArrayList; }
			set { _transferDataArrayList = value; }
		}

		public void iTunesAddFiles()
		{
			if (_itunesInstalled == false)
				return;

			if (_transferDataArrayList.Count == 0)
				return;

			// Get a file into an array
			foreach (s_TrackData trackData in _transferDataArrayList)
			{
                if (OnTrackAddStart != null)
                {
                    CopyEventArgs ev = new CopyEventArgs("", "", "");
                    ev.TotalTracks = _transferDataArrayList.Count;
                    // TrackNumber is one-based, e.g. the third entry of five gives 3 of 5.
                    ev.TrackNumber = _transferDataArrayList.IndexOf(trackData) + 1;

                    OnTrackAddStart(this, ev);
                }

				if (this.CancelTransfer == true)
				{
					this.CancelTransfer = false;
					break;
				}

                this.iTunesAddFile(trackData.FilePath, trackData.Rating, trackData.PlayedCount);

                if (OnTrackAdded != null)
                {
                    OnTrackAdded(this, new EventArgs()); 
                }
			}

            if (OnAllTracksAdded != null)
            {
                OnAllTracksAdded(this, new EventArgs()); 
            }

            // Later adds go to the library unless CreatePlaylist is called again.
            _userPlaylist = null;
		}

        public void CreatePlaylist(string playlistName, bool nameOnly)
        {
            if (_itunesInstalled == false)
                return;

            // Two attempts one second apart; if COM calls stay disabled, no playlist is created.
            for (int count = 2; count != 0; count--)
            {
                if (_COMEnabled == true)
                {
                    _userPlaylist = (iTunesLib.IITUserPlaylist)_itunesApp.CreatePlaylist(playlistName);
                    break;
                }
                System.Threading.Thread.Sleep(1000);
            }

            // The playlist still exists in iTunes, but its reference is dropped so files go to the
            // library.
            if (nameOnly == true)
                _userPlaylist = null;
        }


		private void iTunesAddFile(string path, int rating, int count)
		{
			// Any exception is swallowed, so iTunesAddFiles moves on to the next file.
			try
			{
				if (_itunesInstalled == false)
					return;

				// this is expensive - so wait for iTunes to processs a couple of times
				for (int i = 2 ; i != 0; i--)
				{
					if (_COMEnabled == true)
					{
						iTunesLib.IITOperationStatus itTrack;
						if (_userPlaylist == null)
						{
							itTrack = _itunesApp.LibraryPlaylist.AddFile(path);
						}
						else
						{
							itTrack = _userPlaylist.AddFile(path);
						}

						// need to wait for iTunes to catch up, so wait for process bar to finish
						while (itTrack.InProgress == true)
						{
							System.Threading.Thread.Sleep(200);

						}

						itTrack.Tracks[1].Rating = rating;
						itTrack.Tracks[1].PlayedCount = count;

						break;
					}


                    System.Threading.Thread.Sleep(1000);                    


				}


			}
			catch (Exception)
			{
				// Do nothing
			}
		}




		private void _itunesApp_OnCOMCallsDisabledEvent(iTunesLib.ITCOMDisabledReason reason)
		{
			Console.WriteLine(reason.ToString());
			_COMEnabled = false;
		}

		private void _itunesApp_OnCOMCallsEnabledEvent()
		{
			_COMEnabled = true;
		}


	}
}
