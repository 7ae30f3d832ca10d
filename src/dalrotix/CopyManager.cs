/*
 * Copies tracks listed in the iPod's track database to a folder on disk and reports progress
 * through events. CopyList queues named groups of track records and keeps a running total plus a
 * 1-based counter for the caller. CopyThread takes its own copy of a track queue, and CopyTracks
 * drains it one record at a time. For each record it looks up the source file through
 * iTunesDB.GetTrackPath, builds an artist\album or playlist folder, copies the file and raises
 * start, complete or error events, with a final event once the queue is empty.
 */
using zalrador.itunesdb;
using zalrador.Utilities;
using System;
using System.Collections;
using System.Threading;
using System.IO;

namespace dalrotix
{
    /// <summary>
    /// Pairs a playlist name with a queue of track records; since it is a struct holding a Queue
    /// reference, its copies share the same queue.
    /// </summary>
    public struct sCopyLists
    {
        public String PlayListName;
        public Queue memberTrackDetails; 

        public sCopyLists(String name)
        {
            PlayListName = name;
            memberTrackDetails = new Queue();
        }
    }

    public class CopyList
    {
        private Queue _copyLists;
        /// <summary>
        /// The total is summed when each list is added, so records enqueued into a list's queue
        /// afterwards are not counted.
        /// </summary>
        private int   _trackCount;
        private int   _currentTrack;

        public int TrackCount
        {
            get { return _trackCount;}
        }

        public int CurrentTrack
        {
            get { return _currentTrack;}
        }
    
        public CopyList()
        {
            _copyLists     = new Queue();
            _trackCount    = 0;
            // Starts at 1 and only InformTrackCopied raises it; after two calls it reads 3, and
            // Clear sets it back to 1.
            _currentTrack  = 1;
        }

        public void AddList(sCopyLists list)
        {
            _copyLists.Enqueue(list);
            _trackCount = _trackCount + list.memberTrackDetails.Count;
        }

        public sCopyLists GetNextList()
        {
            // Queue.Dequeue throws InvalidOperationException when no list remains, so check
            // AllListsCopied first.
            return (sCopyLists)_copyLists.Dequeue();
        }

        public bool AllListsCopied()
        {
            if(_copyLists.Count != 0)
            {
                return false;
            }

            return true;
        }

        public void InformTrackCopied()
        {
            _currentTrack++;
        }

        public void Clear()
        {
            _trackCount    = 0;
            _currentTrack  = 1;
            _copyLists.Clear();
        }
    
    }

    public class CopyThread
    {
        public event CopyTrackCompleteEventHandler OnCopyTrackComplete;
        public event AllCopyCompleteEventHandler   OnAllCopyingComplete;
        public event CopyTrackStartedEventHandler  OnCopyTrackStart;
        public event CopyTrackErrorEventHandler    OnCopyTrackError;

        private String _destination;
        private String _playlistName;
        private Queue  _trackListItems;
        private int    _totalTracks;
        private bool   _setTrackNumberPrefix;

        public bool CopyWithTrackNumberPrefix
        {
            set {_setTrackNumberPrefix = value;}
        }

        public CopyThread(Queue listItems, String destination)
        {
            // A backslash is appended so folder and file names can be concatenated directly, e.g.
            // D:\Music becomes D:\Music\.
            _destination         = destination + "\\";
            // The queue is cloned so CopyTracks drains its own copy and leaves the caller's queue
            // intact; _totalTracks fixes the total used in every progress event.
            _trackListItems      = (Queue)(listItems.Clone());
            _totalTracks         = _trackListItems.Count;
            _playlistName        = null;
            _setTrackNumberPrefix = false;
        }

        public CopyThread(Queue listItems, String destination, String playlist)
        {
            _destination    = destination + "\\";
            _trackListItems = (Queue)(listItems.Clone());
            _totalTracks    = _trackListItems.Count;
		
            // The name "Library" is treated like no playlist, which gives the artist\album folder
            // layout instead of a playlist folder.
            if(playlist == "Library")
            {
                _playlistName = null;
            }
            else
            {
                _playlistName = playlist;
            }
        }
    
        public void CopyTracks()
        {
            string artist = "";
            string album  = "";
            string track  = "";
            string path   = "";
            string copyingToPath;
            uint intTrackNumber;
            // Becomes true once a missing file's path already starts with the current drive
            // letter, after which no more remapping is tried.
            bool pathRemapped = false;
            uint intPlaylistTrackIndex = 0;
            string remapMessage = "";
            s_mhltData trackInfo;

            while(_trackListItems.Count != 0)
            {
                // Counts every dequeued record, including ones that later fail, so playlist
                // prefixes follow queue order: the third record gets "03 ".
                intPlaylistTrackIndex++;
                trackInfo = (s_mhltData)_trackListItems.Dequeue();

                // Keeps the base destination, because _destination is extended with folders and a
                // file name in each pass and restored from this at the end.
                copyingToPath = _destination;
                //sometimes tracks don't exist, catch error and let the copy proceed.
                try
                {
                    artist      = trackInfo.artist;
                    album       = trackInfo.album;
                    intTrackNumber     = trackInfo.track_number;
                    track       = trackInfo.track_name;

                    path = iTunesDB.GetTrackPath(artist, album, track);

                    //attempt to remap the ipod drive of all tracks if stored drive letter isn't accurate.
                    if (path != "NOTFOUND" && !File.Exists(path) && !pathRemapped)
                    {
                        // Example: GetiPodDrive returning E:\ gives driveLetter "E"; a stored path
                        // F:\iPod_Control\Music\a.mp3 is rewritten to E:\iPod_Control\Music\a.mp3
                        // and the database is rescanned.
                        string driveLetter = iTunesDB.GetiPodDrive().Replace("\\","").Replace(":","");
                        
                        //make sure tracks are remapped to right drive..stop attempting when in this guard block
                        if (!path.StartsWith(driveLetter))
                        {
                            remapMessage = "iPod drive remapped to " +  driveLetter +
                                                " from " + path[0];

                            System.Console.WriteLine(remapMessage);
                            //make sure to set path again since it will still have the original path
                            //that we tried to remap and reScan with
                            path = path.Remove(0,1);

                            path = driveLetter+path;

                            iTunesDB.ReScan();
                        }
                        else
                        {
                            pathRemapped = true;
                        }
                    }

                    Utilities.RemoveIllegalChars(ref artist);
                    Utilities.RemoveIllegalChars(ref album);
                    Utilities.RemoveIllegalChars(ref track);

                    if (_setTrackNumberPrefix && intTrackNumber > 0)
                    {
                        if (_playlistName == null)
                        {
                            // Format "0# " pads to two digits and adds a space: track 3 gives "03
                            // ", track 12 gives "12 ", track 123 gives "123 ".
                            track = intTrackNumber.ToString("0# ") + track;
                        }
                        else
                        {
                            track = intPlaylistTrackIndex.ToString("0# ") + track;
                        }
                    }

                    if(_playlistName == null)
                    {    
                        _destination = _destination + artist + "\\";

                        // Folders are created only while the path stays within 260 characters; a
                        // longer one is not created and the file path falls back below.
                        if(_destination.Length <= 260 && !Directory.Exists(_destination))
                        {
                            Directory.CreateDirectory(_destination);
                        }
												
                        _destination = _destination + album + "\\";
				
                        if(_destination.Length <= 260 && ! Directory.Exists(_destination))
                        {
                            Directory.CreateDirectory(_destination);
                        }

                    }
                    else
                    {
                        Utilities.RemoveIllegalChars(ref _playlistName);
                        // Playlist copies go into one folder named after the playlist, without
                        // artist or album subfolders.
                        _destination = _destination + _playlistName + "\\";

                        if(_destination.Length <= 260 && !Directory.Exists(_destination))
                        {
                            Directory.CreateDirectory(_destination);
                        }
                    }

                    if (OnCopyTrackStart != null)
                    {
                        // The progress number is taken after the dequeue: with 10 tracks, the
                        // first record leaves 9 queued and reports 1 of 10.
                        CopyEventArgs CopyEvents = new CopyEventArgs(artist, album, track, _totalTracks - _trackListItems.Count);
                        CopyEvents.TotalTracks = _totalTracks;

                       OnCopyTrackStart(this, CopyEvents);
                     
                    }
                    
                    // Records with no matching path skip the copy but still raise the complete
                    // event.
                    if (path != "NOTFOUND")
                    {
                        int findExtension = path.LastIndexOf(".");
                        _destination = _destination + track + path.Substring(findExtension, path.Length - findExtension);
					
                        if(_destination.Length > 260)
                        {
                            // If the full file path exceeds 260 characters, the file goes straight
                            // into the base destination without the artist, album or playlist
                            // folders.
                            _destination = copyingToPath + track + path.Substring(findExtension, path.Length - findExtension);
                        }
					
                        // An existing target file is not copied again, so a repeated run skips
                        // tracks already present.
                        if(!File.Exists(_destination))
                        {	
                            File.Copy(path, _destination, true);
                            Thread.Sleep(500);
                        }
                    }

                    if (OnCopyTrackComplete != null)
                    {
                        // Carries the name as stored in the database, without character stripping
                        // or number prefix, unlike the start event.
                        CopyEventArgs copyEvents = new CopyEventArgs(artist, album, trackInfo.track_name, _totalTracks - _trackListItems.Count);
                        copyEvents.TotalTracks = _totalTracks;

                        OnCopyTrackComplete(this, copyEvents);
                    }
                }

                catch(Exception exc)
                {
                    if (OnCopyTrackError != null)
                    {
                        // An exception for one record is reported here and the loop goes on with
                        // the next; the remap message goes out with the error and is cleared only
                        // when a handler is attached.
                        CopyEventArgs copyEvents = new CopyEventArgs(artist, album, trackInfo.track_name, _totalTracks - _trackListItems.Count);
                        copyEvents.TotalTracks = _totalTracks;
                        OnCopyTrackError(this, copyEvents, exc, remapMessage);
                        remapMessage = "";
                    }
                }
				
                _destination = copyingToPath;

            }

            if (OnAllCopyingComplete != null)
            {
                CopyEventArgs FinalCopyEvents = new CopyEventArgs();
                FinalCopyEvents.TotalTracks = _totalTracks;
                OnAllCopyingComplete(this, FinalCopyEvents);
            }
        }
    }
    /// <summary>
    /// CopyThread sets TrackNumber to the 1-based progress position, not the album track number,
    /// and assigns TotalTracks after construction.
    /// </summary>
    public class CopyEventArgs : EventArgs
    {
        public string Song;
        public string Artist;
        public string Album;
        public int TrackNumber;
        public int TotalTracks;

        public CopyEventArgs(string inArtist, string inAlbum, string inSong)
        {
            Song = inSong;
            Artist = inArtist;
            Album = inAlbum;
        }
        public CopyEventArgs() 
        {
        }

        public CopyEventArgs(string inArtist, string inAlbum, string inSong, int track)
        {
            Song = inSong;
            Artist = inArtist;
            Album = inAlbum;
            TrackNumber = track;
        }
    }
}
