using System;
using System.Collections;
using System.IO;
using System.Text;

namespace zalrador.itunesdb
{
	/// <summary>
	/// Reads the track and playlist data from an iPod's iTunesDB file
	/// </summary>

    #region iTunesDB Class
    public class iTunesDB
	{
        #region Variables Declaration
        /// <summary>
        /// Never set true by any shown path, so the reader always takes the iPod (unreversed)
        /// branches unless this changes.
        /// </summary>
        private static bool m_isPhone = false;
        /// <summary>
        /// Drive root as returned by Environment.GetLogicalDrives, e.g. "E:\", so file names are
        /// appended directly; "Auto Detect", null and "NOTFOUND" act as markers rather than paths.
        /// </summary>
        private static string m_podPath;
        private static string m_fileVersion;
        private static int m_numberOfTunes;
        private static int m_numberOfPlayLists;
        private static ArrayList m_tunesDetail;
        private static ArrayList m_playLists;
        /// <summary>
        /// Last write time of iTunesDB taken when it was opened; iPodUpdated compares against it to
        /// notice that the file has been rewritten.
        /// </summary>
        private static DateTime m_dbModifiedTime;
        /// <summary>
        /// Counts failed open/parse attempts across calls and is never reset, so after ten failures
        /// in the process later reads give up at once.
        /// </summary>
        private static int m_readDBRetryCount;
        private static bool m_dbReadOK;
        private static bool m_waitingForiTunesLockClear;
        private static string m_DBPath;
        /// <summary>
        /// Becomes true only after a full successful read; every public lister calls
        /// InitialiseClass while it is false.
        /// </summary>
        private static bool m_classInitialised = false;
        #endregion

        #region Class Initialise
        /// <summary>
        /// State is static and shared by all instances, so constructing one resets the flags for
        /// everyone and forces the next access to re-read the database.
        /// </summary>
        public iTunesDB()
		{
            // Declare defaults
            m_classInitialised = false;
            m_readDBRetryCount = 0;
            m_dbReadOK = false;
            m_waitingForiTunesLockClear = false;

		}
        #endregion

        #region Class Properties
        public static string GetiTunesDBVersion
        {
            get
            {
                if (!m_classInitialised)
                    InitialiseClass();

                return m_fileVersion;
            }
        }
        /// <summary>
        /// True when the drive has gone, the file is missing, or its write time differs from the
        /// one recorded at read time, meaning the cached lists are stale.
        /// </summary>
        public static bool iPodUpdated
        {
            get
            {
                if (iPodStillConnected() &&
                   File.Exists(m_podPath + @"iPod_Control\iTunes\iTunesDB") == true &&
                   File.GetLastWriteTime(m_podPath + @"iPod_Control\iTunes\iTunesDB") == m_dbModifiedTime)
                {
                    return false;
                }
                else
                    return true;
            }
        }
        public static string iPodDrive
        {
            get { return m_podPath; }
            set { m_podPath = value; }
        }
        public static bool iPodDatabaseReadOK
        {
            get { return m_dbReadOK; }
        }
        /// <summary>
        /// Side effect: also records the result in m_waitingForiTunesLockClear, which
        /// WaitingForLockClear reports.
        /// </summary>
        public static bool iTunesLockPresent
        {
            get
            {
                if (m_podPath != "NOTFOUND")
                {
                    // The lock file exists while iTunes is writing the database; reading then
                    // could give a half-written file.
                    bool retVal = File.Exists(m_podPath + @"iPod_Control\iTunes\iTunesLock");
                    m_waitingForiTunesLockClear = retVal;
                    return retVal;
                }
                else
                    return false;
            }
        }
        public static bool WaitingForLockClear
        {
            get { return m_waitingForiTunesLockClear; }
        }
        #endregion

        #region Initialise and Read Db
        /// <summary>
        /// Does nothing once a read has succeeded. If no drive is found it returns with the lists
        /// left as they were, possibly null, which the listers check for.
        /// </summary>
        public static void InitialiseClass()
        {
            if (m_classInitialised == true)
                return;

            if ((m_podPath == "Auto Detect") || (m_podPath == null) || (m_podPath == "NOTFOUND"))
            {
                m_podPath = GetiPodDrive();
            }
            if (m_podPath == "NOTFOUND")
            {
                Console.WriteLine("iPod not found");
                return;
            }

            // Drive names are stripped of '@' and '"' before use as a path, the same cleaning
            // GetiPodDrive applies before its test.
            string dbFolder = m_podPath.Replace("@", "").Replace("\"", "") + @"iPod_Control\iTunes";
            // If the folder is missing, m_DBPath keeps its previous value (or null) and the open
            // below fails into the retry path.
            if (Directory.Exists(dbFolder))
            {
                m_isPhone = false;
                m_DBPath = dbFolder + @"\iTunesDB";
            }

            Console.WriteLine("Drive : " + m_podPath);

            m_numberOfTunes = 0;
            m_numberOfPlayLists = 0;
            
            m_tunesDetail = new ArrayList();
            m_playLists = new ArrayList();

            // A failed or lock-interrupted read leaves the class uninitialised, so the next lister
            // call tries again.
            m_classInitialised = ReadiTunesDB();
        }
        /// <summary>
        /// Now read the BigEdian iTunesDB
        /// File is in Big Edian format.  
        /// </summary>
        private static bool ReadiTunesDB()
        {
            string bufferASCII;

            // Assumed good until the catch block sets it false after ten retries.
            m_dbReadOK = true;

            if (iTunesLockPresent == true)
                return false;

            FileStream fs = null;
            CITunesDBBinaryReader br = null;

            try
            {
                // Opened read-only and shared for reading, so iTunes can still open it for
                // reading; the 1000-byte buffer and async flag do not change the parse.
                fs = new FileStream(m_DBPath,
                                                                            FileMode.Open,
                                                                            FileAccess.Read,
                                                                            FileShare.Read,
                                                                            1000,
                                                                            true);

                // Recorded before parsing so that a write during the read shows up in iPodUpdated.
                m_dbModifiedTime = File.GetLastWriteTime(m_DBPath);

                br = new CITunesDBBinaryReader(fs);
                br.IsiPod = m_isPhone == false;

                // Cleared here as well as in callers because the recursive retry re-enters with
                // lists that may hold a partial read.
                m_tunesDetail.Clear();
                m_playLists.Clear();

                m_numberOfTunes = 0;
                m_numberOfPlayLists = 0;

                // Tag - 4 bytes
                bufferASCII = new string(Encoding.ASCII.GetChars(br.ReadBytes(4)));

                // Header length - 4 bytes
                br.ReadUInt32();

                // Total length - 4 bytes
                br.ReadUInt32();

                // Magic code - 4 bytes [1][4] x 4
                uint temp = br.ReadUInt32();
                string ver1 = temp.ToString("X");
                temp = br.ReadUInt32();
                string ver2 = temp.ToString("X");
                temp = br.ReadUInt32();
                // Three 32-bit words are joined as hex with no padding, so the version string's
                // length varies with the values.
                m_fileVersion = ver1 + ver2 + temp.ToString("X");

                // Don't know the 80 zero bytes for the '[hdfm]' tag
                br.ReadBytes(80);


                //***********************************************************************************
                // Tag - 4 bytes - '[hdsm]'
                bufferASCII = new string(Encoding.ASCII.GetChars(br.ReadBytes(4)));

                // Header length - 4 bytes
                br.ReadUInt32();

                // Total length - 4 bytes
                br.ReadUInt32();

                // Index of what's this ? - 4 bytes
                br.ReadUInt32();

                // Don't know the 80 zero bytes so just skip over them
                br.ReadBytes(80);



                //***********************************************************************************
                // Between the 80 zero bytes then '[hdsm]' tag is a 4 byte since our last tag
                // so we are truly at the next tag '[hdsm]' tag 

                // Tag - 4 bytes - '[mhlt]'
                bufferASCII = new string(Encoding.ASCII.GetChars(br.ReadBytes(4)));

                // Header length - 4 bytes
                br.ReadUInt32();

                // How many tunes will there be in this file
                uint noOfSong = br.ReadUInt32();

                // Don't know the 80 zero bytes so just skip over them
                br.ReadBytes(80);



                // The lock is re-checked between sections so a database being rewritten is
                // abandoned early rather than parsed.
                if (iTunesLockPresent == true)
                    return false;

                // noOfSong comes straight from the file; a corrupt count shows up as a length
                // error from ToReadCount, handled by the retry logic.
                for (uint i = 0; i < noOfSong; ++i)
                {
                    m_numberOfTunes++;

                    s_mhltData mhltData = new s_mhltData();

                    // Tag - 4 bytes - '[mhit]'
                    bufferASCII = new string(Encoding.ASCII.GetChars(br.ReadBytes(4)));

                    // Header length - 4 bytes - i.e. 'offset'
                    uint length = br.ReadUInt32();

                    // TotalLength - 4 bytes - i.e. 'len'
                    br.ReadUInt32();

                    // No of mhod records that follow the mhit record for this song - 4 bytes
                    uint numberChildren = br.ReadUInt32();

                    // songID is what playlist entries refer to; GetSongIDIndex maps it back to a
                    // position in m_tunesDetail.
                    mhltData.songID = br.ReadUInt32();

                    // 1 1 0 - 12 Bytes
                    // mhit's can have mhod's for track artist, track name, album, genre etc etc
                    // The 'size' field tells us how much data should be read for the object that is
                    // being described by the mhod.
                    //
                    // For example if the dhod then describes the 'Track' tag - then the size tag
                    // will be the size of the track name. 
                    br.ReadUInt32();
                    br.ReadUInt32();

                    // The Star rating - 4 bytes - 'Artist Byte'
                    byte[] ratingReverseByte = br.ReadBytes(4);
                    // Only the fourth byte is kept as the rating, e.g. bytes 00 00 00 3C give 0x3C
                    // = 60.
                    mhltData.rating = ratingReverseByte[3];

                    // Unknown - 4 Bytes
                    br.ReadUInt32();

                    // Get the File Size
                    mhltData.file_size = br.ReadUInt32();

                    // Get the duration
                    mhltData.duration = br.ReadUInt32();

                    // Get the Track Number
                    mhltData.track_number = br.ReadUInt32();

                    // Get the Total Number of Tracks
                    mhltData.total_track_number = br.ReadUInt32();

                    // Get the Year
                    mhltData.year = br.ReadUInt32();

                    // Get the Bit Rate
                    mhltData.bit_rate = br.ReadUInt32();

                    // 44,100 etc - 4 Bytes
                    br.ReadUInt32();

                    // Track Volume Level and others - 16 Bytes
                    br.ReadBytes(16);

                    // Play Count - 4 bytes
                    mhltData.playCount = br.ReadInt32();

                    // Skip the remaining "Header length - 4 bytes" of the mhit record to the next tag
                    // Set leftOver to the remaining bytes left for the mhit record in a  byte[]. 
                    byte[] leftOver = br.ReadBytes(ToReadCount(br, (long)length - 84));

                    // Convert the leftover log to ASCII
                    bufferASCII = new string(Encoding.ASCII.GetChars(leftOver));


                    //***********************************************************************************


                    // At this point we are at the first tag inside the mhit record.
                    //
                    // Loop around reading all the mhod records that are associated with the mhit record.
                    // mhod can be Track, Artist, Album, Genre etc etc
                    // The 'size' field tells us how much data should be read for the object that is
                    // being described by the mhod.
                    // For example if the dhod then describes the 'Track' tag - then the size tag
                    // will be the size of the track name. 
                    for (uint childCounter = 1; childCounter <= numberChildren; ++childCounter)
                    {


                        //***********************************************************************************
                        //
                        // Tag - 4 bytes - '[mhod]'
                        bufferASCII = new string(Encoding.ASCII.GetChars(br.ReadBytes(4)));

                        // Header Length - Usually 24
                        br.ReadUInt32();

                        // TotalLength - Tell us how much whs held inside the mhod tag
                        uint mhodOffset = br.ReadUInt32();

                        // 1 = Title
                        // 2 = Location (file path)
                        // 3 = Album
                        // 4 = Artist
                        // 5 = Genre
                        uint mhodType = br.ReadUInt32();


                        //***********************************************************************************

                        if (mhodType == 17 || mhodType == 18)
                        {
                            // Skip over the whole mhod record
                            br.ReadBytes(ToReadCount(br, (long)mhodOffset - 16));
                        }
                        else
                        {

                            // 0 0 - 8 Bytes - Don't know what these are
                            br.ReadUInt32();
                            br.ReadUInt32();


                            //***********************************************************************************
                            // Skip over some other bytes e.g.
                            //
                            //      Title - 4 bytes - Track Title
                            //      Non Null Terminate Characters
                            //      0 1 0 - 12 bytes - Don't know what this is 
                            //      Length If Following Data - 4 bytes


                            bufferASCII = "";
                            // Types 15 and 16 are taken raw: total length minus the 24 bytes
                            // consumed so far, read as characters in the reader's default UTF-8
                            // encoding.
                            if (mhodType == 15 || mhodType == 16)
                            {
                                char[] buf1 = br.ReadChars(ToReadCount(br, (long)mhodOffset - (6 * 4)));
                                foreach (char myChar in buf1)
                                {
                                    bufferASCII += myChar;
                                }
                            }
                            else
                            {
                                // Great - this is a 'Track', 'Artist', 'Album' etc
                                byte[] buf1;

                                // 0 1 0 - 12 Bytes
                                br.ReadUInt32();
                                // Byte length of the string data, not its character count; each
                                // character takes two bytes below.
                                uint bytesToRead = br.ReadUInt32();
                                br.ReadUInt32();
                                br.ReadUInt32();

                                switch (m_isPhone)
                                {
                                    case false:
                                        {
                                            buf1 = new byte[2];

                                            // Length If Following Data - 4 bytes
                                            // Don't want the actual size since this is NOT a null term string
                                            // so I divide the int bytesToRead, and loop for just half the bytes to read
                                            for (; bytesToRead > 0; bytesToRead -= 2)
                                            {
                                                buf1 = br.ReadBytes(2);
                                                bufferASCII += (char)bytesToInt(buf1);
                                            }
                                        }
                                        break;
                                    case true:
                                        {
                                            char[] buf2 = br.ReadChars(ToReadCount(br, (long)bytesToRead));

                                            foreach (char myChar in buf2)
                                            {
                                                bufferASCII += myChar;
                                            }
                                        }
                                        break;
                                }
                            }
                            //***********************************************************************************


                            switch (mhodType)
                            {
                                case 1:         // Track Title
                                    mhltData.track_name = bufferASCII;
                                    break;
                                case 2:         // File path
                                    // The on-device path uses ':' separators with a leading one,
                                    // e.g. ":iPod_Control:Music:F00:A.mp3" becomes drive +
                                    // "iPod_Control\Music\F00\A.mp3" after dropping the first
                                    // character. This throws on an empty string.
                                    bufferASCII = bufferASCII.Replace(@":", @"\");
                                    mhltData.path = m_podPath + bufferASCII.Remove(0, 1);
                                    break;
                                case 3:         // Album
                                    mhltData.album = bufferASCII;
                                    break;
                                case 4:         // Artist
                                    mhltData.artist = bufferASCII;
                                    break;
                                case 5:         // Genre
                                    mhltData.genre = bufferASCII;
                                    break;
                                case 6:         // Kind
                                    mhltData.kind = bufferASCII;
                                    break;
                                case 8:         // Comment
                                    mhltData.comment = bufferASCII;
                                    break;
                                case 12:        // Composer
                                    mhltData.composer = bufferASCII;
                                    break;
                                case 13:        // Grouping
                                    mhltData.grouping = bufferASCII;
                                    break;
                                case 14:        // Show note
                                    mhltData.podcastShownote = bufferASCII;
                                    break;
                                case 15:        // Show Url
                                    mhltData.podcastShowURL = bufferASCII;
                                    break;
                                // Other types are only logged; their text does not reach the
                                // record.
                                default:
                                    {
                                        Console.WriteLine(mhodType + "=" + bufferASCII);
                                    }
                                    break;

                            }
                        }
                    } // All mhod's for a single mhit record


                    // Keep track of where this entry is in the song list
                    // Don't want to have to keep on reading and reading this file!
                    mhltData.songIndex = (uint)m_tunesDetail.Count;

                    // If we can't find 'IsPodcast', the value will stay false from now on
                    mhltData.IsPodcast = false;

                    // A track counts as protected when its kind text contains "rotect", which
                    // matches either case of the first letter.
                    if (mhltData.kind != null)
                    {
                        if (mhltData.kind.IndexOf("rotect") != -1)
                            mhltData.trackProtection = true;
                        else
                            mhltData.trackProtection = false;
                    }
                    else
                        mhltData.trackProtection = false;

                    // Finally add this to our track holding object
                    m_tunesDetail.Add(mhltData);
                }

                // If the lock appeared during the track loop, the tracks are discarded; the
                // playlists have not been read yet.
                if (iTunesLockPresent == true)
                {
                    m_tunesDetail.Clear();
                    return false;
                }

                // We've now read all the tracks within the iTunesDB
                // Next is the Play lists where each map's to a single iTuneDB entry
                // The format of the file is

                // [mhsd] = 4 bytes
                //  Header length = 4
                //  Total length = 4
                //  Index of what's this = 4
                bufferASCII = new string(Encoding.ASCII.GetChars(br.ReadBytes(4)));
                br.ReadUInt32();
                br.ReadUInt32();
                br.ReadUInt32();

                // Don't know what or why - but more zeros
                br.ReadBytes(80);

                // [mhlp] = 4 bytes
                bufferASCII = new string(Encoding.ASCII.GetChars(br.ReadBytes(4)));
                br.ReadUInt32();

                // How manay playlist are there
                uint noOfPlaylists = br.ReadUInt32();

                // Don't know what or why - but more zeros
                br.ReadBytes(80);

                // [mhyp] = 4 bytes
                bufferASCII = new string(Encoding.ASCII.GetChars(br.ReadBytes(4)));

                // Lengtho of header is 4 bytes
                br.ReadUInt32();

                // Total length is 4 bytes
                uint playListHeaderLen = br.ReadUInt32();
                // Skips the first mhyp record completely, 12 bytes already read, so the loop below
                // starts at the second playlist.
                br.ReadBytes(ToReadCount(br, (long)playListHeaderLen - 12));

                // Now read all PlayList entries
                if (iTunesLockPresent == true)
                {
                    m_tunesDetail.Clear();
                    m_playLists.Clear();
                    return false;
                }

                // Starts at 1 because the first playlist was skipped above, so it runs
                // noOfPlaylists - 1 times.
                for (uint pl = 1; pl < noOfPlaylists; ++pl)
                {
                    m_numberOfPlayLists++;

                    // mhyp = 4 bytes
                    bufferASCII = new string(Encoding.ASCII.GetChars(br.ReadBytes(4)));

                    //  4 x 1
                    br.ReadUInt32();

                    //  4 x Total Length
                    uint tLen = br.ReadUInt32();

                    //  4 x mhod Records something dodgy here
                    br.ReadUInt32();

                    // Number of items in the playlist - 4 bytes, then 12 bytes not known
                    uint playlistItemCount = br.ReadUInt32();
                    br.ReadUInt32();
                    br.ReadUInt32();
                    br.ReadUInt32();

                    // 0 x 72  72 bytes of Zeros - Don't know
                    br.ReadBytes(72);

                    // Now we are a mhod
                    bufferASCII = new string(Encoding.ASCII.GetChars(br.ReadBytes(4)));

                    // Offset - this denoted where we start the category items.
                    br.ReadUInt32();

                    // Length Of Header 28
                    uint mhodHeaderLength = br.ReadUInt32();

                    //   1 or 100
                    //   50 - SmartList
                    //   51 - SmartList Criteria
                    uint mhodType = br.ReadUInt32();

                    br.ReadUInt32();
                    br.ReadUInt32();

                    // Could be anything - 4 Bytes - 1 1 5 0 3 15 15 12 5    Ignore
                    br.ReadUInt32();

                    // Now read the Playlist name if mhodType = 1
                    uint playlistNameLen = br.ReadUInt32();
                    br.ReadUInt32();
                    br.ReadUInt32();

                    uint nameLength = playlistNameLen;
                    bufferASCII = "";

                    // The name is read as UTF-16 two bytes at a time, as for track strings;
                    // nameLength keeps the original byte count, because playlistNameLen is counted
                    // down to zero.
                    if (!m_isPhone)
                    {
                        byte[] buf2 = new byte[2];

                        for (; playlistNameLen > 0; playlistNameLen -= 2)
                        {
                            // Length If Following Data - 4 bytes
                            // Don't want the actual size since this is NOT a null term string
                            // so I divide the int bytesToRead, and loop for just half the bytes to read
                            buf2 = br.ReadBytes(2);
                            bufferASCII += (char)bytesToInt(buf2);
                        }
                    }
                    else
                    {
                        char[] buf3 = br.ReadChars(ToReadCount(br, (long)playlistNameLen));
                        foreach (char myChar in buf3)
                        {
                            bufferASCII += myChar;
                        }                    
                    }

                    // Create the new playlist manager class with the playlist name
                    Playlist playlist = new Playlist(bufferASCII);

                    // Process each mhod entry within the playlist
                    if (playlistItemCount == 0)
                    {
                        // With no items, the rest of the record is skipped: total length minus the
                        // name, minus the 76 + 72 bytes of header and first mhod already consumed.
                        br.ReadBytes(ToReadCount(br, ((long)tLen - nameLength) - 76 - 72));
                        m_playLists.Add(playlist);
                    }
                    else
                    {
                        uint song = 0;
                        // Extra mhod records (types 100, 50, 51 or others) may sit between items;
                        // they are skipped and do not count towards the item total.
                        while (song < playlistItemCount)
                        {
                            // 72 bytes of zero - 4 mhod - 4 Header length - 4 mhod object type
                            bufferASCII = new string(Encoding.ASCII.GetChars(br.ReadBytes(4)));
                            br.ReadUInt32();
                            mhodHeaderLength = br.ReadUInt32();

                            // The next item could be the next part of a list, or it could be the end
                            // of the playlist information. This has to be handled differently
                            if (bufferASCII == "mhod")
                            {
                                mhodType = br.ReadUInt32();
                                if (mhodType == 100 || mhodType == 50 || mhodType == 51)
                                    br.ReadBytes(ToReadCount(br, (long)mhodHeaderLength - 16));
                                else
                                {
                                    Console.WriteLine("NEW MHOD TYPE : " + mhodType);
                                    br.ReadBytes(ToReadCount(br, (long)mhodHeaderLength - 16));
                                }

                            }
                            else
                            {
                                // Count this playlist item
                                song++;

                                // 1 1 0 Reclen
                                br.ReadUInt32();
                                br.ReadUInt32();
                                br.ReadUInt32();

                                // Read the SongID
                                uint songID = br.ReadUInt32();

                                // on an iPhone the songID is stored at a different position in the mhit header than
                                //on an iPod. Not sure why this is, but iPhones require handling differently
                                uint surplusHeaderBytes = br.ReadUInt32();

                                // Skip to the next mhit - we're only interested in 'songID' at the moment
                                br.ReadBytes(ToReadCount(br, (long)mhodHeaderLength - 32));

                                // Entries whose fifth word is zero are counted as items but not
                                // added to the playlist.
                                if (surplusHeaderBytes != 0)
                                {
                                    playlist.songIDList.Add(songID);

                                    // Tracks listed in the playlist named exactly "Podcasts" are
                                    // flagged so that the artist and track lists can leave them
                                    // out.
                                    if (playlist.playlistName == "Podcasts")
                                    {
                                        // Update our local m_tunesDetail with the fact that this is a podcast
                                        // IsPodcast is a flag used to filter normal playlist artists, albums and songs
                                        int songIndex = GetSongIDIndex(songID);
                                        if (songIndex != -1)
                                        {
                                            s_mhltData trackData = (s_mhltData)m_tunesDetail[songIndex];
                                            trackData.IsPodcast = true;
                                            m_tunesDetail[songIndex] = trackData;
                                        }

                                    }
                                }
                            }
                        }


                        // Skip though the rest of the stuff - don't know what's this !
                        bufferASCII = new string(Encoding.ASCII.GetChars(br.ReadBytes(4)));

                        // Parse the 4 byte string result

                        string tag_mhod = bufferASCII[0].ToString() + bufferASCII[1].ToString() + bufferASCII[2].ToString() + bufferASCII[3].ToString();
                        if (tag_mhod == "mhod")
                        {
                            br.ReadUInt32();
                            mhodHeaderLength = br.ReadUInt32();
                            mhodType = br.ReadUInt32();
                            br.ReadBytes(ToReadCount(br, (long)mhodHeaderLength - 16));
                        }
                        else
                        {
                            // Rewind by 4 bytes since this is the next playlist so we need to start from there
                            br.BaseStream.Position = br.BaseStream.Position - 4;
                        }

                        // OK - create the next playlist
                        m_playLists.Add(playlist);

                        // Check if we need to wait for iTunes to accepts new entries
                        if (iTunesLockPresent == true || iPodUpdated == true)
                        {
                            m_tunesDetail.Clear();
                            m_playLists.Clear();
                            return false;
                        }
                    }

                } // iTunesDB Read completely

                // Read play counts and overwrite flags for all tracks, irrespective if 
                // the Play Counts and/or OwnerDefined Files are present on the iPod
                dalrotix.PlayCounts.SetPlayCountPath(m_podPath.Replace("@", "").Replace("\"", "") + @"iPod_Control\iTunes\Play Counts");

                dalrotix.PlayCounts.LoadPlayCounts(ref m_tunesDetail);

                // Check if the iPod is update to date with iTunes 
                for (int idx = m_tunesDetail.Count - 1; idx >= 0; idx--)
                {
                    // If a track is modified in iTunes, then the Play Counts file will contain the new version data in overwrite{Version}
                    uint updatedRating = dalrotix.PlayCounts.GetRating(idx);
                    uint deltaPlayCount = dalrotix.PlayCounts.GetPlayCountDelta(idx);
                    s_mhltData trackData = (s_mhltData)m_tunesDetail[idx];

                    // A rating from Play Counts replaces the stored one only when that file
                    // actually existed.
                    if ((updatedRating != trackData.rating) && dalrotix.PlayCounts.FileWasPresent == true)
                        trackData.rating = updatedRating;

                    // The delta is added to the base count from iTunesDB.
                    trackData.playCount = trackData.playCount + (int)deltaPlayCount;

                    // Now eventually update m_tunesDetail
                    m_tunesDetail[idx] = trackData;
                }


                return m_dbReadOK;
            }
            catch (Exception e)
            {
                // Any failure, including the length errors from ToReadCount, ends up here.
                Console.WriteLine("Error opening Db Filestream.\r\n" + e.ToString());

                // Have a few attempts at this, might be that iTunes is just busy in
                // updating the database rather than not being able to open the db for reading.
                if (m_readDBRetryCount < 10)
                {
                    m_readDBRetryCount++;
                    System.Threading.Thread.Sleep(1000);
                    // Retries recursively after a one-second sleep, up to ten times over the
                    // process lifetime, and returns what the retry returns.
                    return ReadiTunesDB();
                }
                else
                {
                    m_dbReadOK = false;
                }
            }
            finally
            {
                // Closing the reader also closes fs; the second Close is harmless.
                if (br != null) br.Close();
                if (fs != null) fs.Close();
            }

            // Reached only from the catch path, once the retries are used up.
            return m_dbReadOK;
        }
        // Check a record length read from the file against the data left in the stream
        private static int ToReadCount(BinaryReader br, long count)
        {
            long remaining = br.BaseStream.Length - br.BaseStream.Position;
            if (count < 0 || count > remaining)
                throw new InvalidDataException("Record length " + count + " does not fit the remaining " + remaining + " bytes of the iTunesDB file.");
            return (int)count;
        }
        // Convert a byte array to an integer
        // BEWARE: Only works for non-negative ints and byte[2/3/4], NOT byte[1]!
        private static int bytesToInt(byte[] buf) 
        {
            int value = 0, i = 0;

            value += unsignedByteToInt(buf[i++]);
            value += unsignedByteToInt(buf[i++]) << 8;

            if (buf.Length > 2)
                value += unsignedByteToInt(buf[i++]) << 16;
            if (buf.Length > 3)
                value += unsignedByteToInt(buf[i++]) << 24;

            return value;
        }
        public static int unsignedByteToInt(byte b) 
        {
            return (int) b & 0xFF;
        }
        #endregion

        #region Searching and Listing
        /// <summary>
        /// Returns the first drive in enumeration order that has an iPod_Control folder, in its
        /// original uncleaned form, or "NOTFOUND".
        /// </summary>
        public static string GetiPodDrive()
        {
            string[] logicalDrives = Environment.GetLogicalDrives();

            foreach (string logicalDrive in logicalDrives)
            {
                string drive = logicalDrive.Replace("@", "").Replace("\"", "");
                if (Directory.Exists(drive + @"iPod_Control"))
                {
                    return logicalDrive;
                }
            }

            return "NOTFOUND";

        }
        public static bool iPodStillConnected()
        {
            if (m_podPath == "NOTFOUND")
                return false;

            string[] logicalDrives = Environment.GetLogicalDrives();

            // Check that our currently attached drive is still visible, so we can 
            // decide to connect to a new drive.
            foreach (string logicalDrive in logicalDrives)
            {
                // An exact string match against the drive names, so m_podPath must be stored in
                // the same form GetLogicalDrives returns.
                if (logicalDrive == m_podPath)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// If the previous drive vanished and no new one is found, the cached data is dropped and
        /// the class marked uninitialised. Otherwise it re-reads from the current path; a drive
        /// that is still set but gone makes the read fail.
        /// </summary>
        public static bool ReScan()
        {
            if (m_classInitialised == false)
            {
                InitialiseClass();
            }
            
            if (iPodStillConnected() == false)
            {
                if (m_podPath == "Auto Detect" || m_podPath == null)
                {
                    // "NOTFOUND" is not retried here, so a drive plugged in after loss is found
                    // only through InitialiseClass.
                    m_podPath = GetiPodDrive();
                }
                if (m_podPath == "NOTFOUND")
                {
                    if (m_tunesDetail != null)
                    {
                        m_tunesDetail.Clear();
                        m_tunesDetail = null;
                    }
                    if (m_playLists != null)
                    {
                        m_playLists.Clear();
                        m_playLists = null;
                    }

                    m_classInitialised = false;
                    return false;
                }

                
            }
            if (m_tunesDetail != null)
            {

                m_tunesDetail.Clear();
                // m_playLists is assumed non-null whenever m_tunesDetail is; both are created and
                // nulled together.
                m_playLists.Clear();

                m_numberOfTunes = 0;
                m_numberOfPlayLists = 0;

                m_classInitialised = ReadiTunesDB();
                return m_classInitialised;

            }

            return false;
        }

        public static ArrayList ListArtists()
        {
			if (m_classInitialised == false)
				InitialiseClass();

			ArrayList retVal = new ArrayList();

            // Protection against an iTunesDB that can't be read
            if (m_tunesDetail == null)
                return retVal;

            // Podcast tracks are left out; the result is distinct non-null artists.
            foreach (s_mhltData trackData in m_tunesDetail)
            {
                // Find and add all tracks that have no Playlist information, i.e. no song id
                if (trackData.IsPodcast == false)
                {
                    if (retVal.Contains(trackData.artist) == false)
                    {
                        if (trackData.artist != null)
                            retVal.Add(trackData.artist);

                    }
                }
            }

            CThestringComparer comparer = new CThestringComparer();

            retVal.Sort(comparer); 

            return retVal;
        }

        public static ArrayList ListAlbumsByArtist(string artist)
        {
			if (m_classInitialised == false)
				InitialiseClass();

            ArrayList retVal = new ArrayList();

            // Protection against an iTunesDB that can't be read
            if (m_tunesDetail == null)
                return retVal;

            foreach (s_mhltData trackData in m_tunesDetail)
            {
                // A null filter matches everything; podcast tracks are not excluded here.
                if (trackData.artist == artist || artist == null)
                {
                    if (retVal.Contains(trackData.album) == false)
                    {
                        if (trackData.album != null)
                            retVal.Add(trackData.album);
                    }
                }

            }

            CThestringComparer comparer = new CThestringComparer();

            retVal.Sort(comparer); 

            return retVal;
        }
        public static ArrayList ListTracks(string album, string artist)
        {
			if (m_classInitialised == false)
				InitialiseClass();

            ArrayList retVal = new ArrayList();

            // Protection against an iTunesDB that can't be read
            if (m_tunesDetail == null)
                return retVal;

            foreach (s_mhltData trackData in m_tunesDetail)
            {
                if (trackData.album == album || album == null)
                {
                    if (trackData.artist == artist || artist == null)
                    {
                        if (retVal.Contains(trackData.track_name) == false)
                        {
                            if (trackData.track_name != null)
                                retVal.Add(trackData.track_name);
                        }
                    }
                }
            }
            return retVal;
        }
        public static ArrayList ListTracksWithDetail(string album, string artist)
        {
			if (m_classInitialised == false)
				InitialiseClass();

            ArrayList retVal = new ArrayList();

            // Protection against an iTunesDB that can't be read
            if (m_tunesDetail == null)
                return retVal;

            foreach (s_mhltData trackData in m_tunesDetail)
            {
                if (trackData.IsPodcast == false)
                {
                    if (trackData.album == album || album == null)
                    {
                        if (trackData.artist == artist || artist == null)
                        {
                            // Duplicates are checked against track names, but records are added,
                            // so Contains never matches and duplicates are not removed.
                            if (retVal.Contains(trackData.track_name) == false)
                            {
                                if (trackData.track_name != null)
                                    retVal.Add(trackData);
                            }
                        }
                    }
                }
            }

            return retVal;
        }
        public static ArrayList GetPlaylists()
        {
			if (m_classInitialised == false)
				InitialiseClass();

			ArrayList retVal = new ArrayList();

            // Protection against an iTunesDB that can't be read
            if (m_playLists == null)
                return retVal;

            foreach (Playlist playlist in m_playLists)
                retVal.Add(playlist.playlistName);

            return retVal;
        }
        /// <summary>
        /// Matches a case-insensitive substring of each record's ToString. With trackOnly, the hit
        /// must come before the first '|', the part before the first '|' in that string.
        /// </summary>
        public static ArrayList Search(string criteria, bool trackOnly)
        {
			if (m_classInitialised == false)
				InitialiseClass();

            ArrayList foundIt = new ArrayList();
            int whereIsCriteria = -1;

            // Protection against an iTunesDB that can't be read
            if (m_tunesDetail == null)
                return foundIt;


            // Need to work through the list and convert all the entries to a string first. This is 
            // required because the container element is an mhit, would need to work through 
            // the mhit to find the Artist, Album and Track names are have to inspect the strings there,
            // much easier to convert to string now and work with the strings later
            foreach (s_mhltData trackData in m_tunesDetail)
            {
                whereIsCriteria = trackData.ToString().ToLower().IndexOf(criteria.ToLower());

                // Found it?
                if (whereIsCriteria != -1)
                {
                    if (trackOnly == false || whereIsCriteria < trackData.ToString().IndexOf("|"))
                        foundIt.Add(trackData);
                }
            }

            return foundIt;
        }
        public static ArrayList ListTracksWithDetail(string playlist)
        {
			if (m_classInitialised == false)
				InitialiseClass();

            ArrayList retVal = new ArrayList();

            // Protection against an iTunesDB that can't be read
            if (m_playLists == null)
                return retVal;

            foreach (Playlist pl in m_playLists)
            {
                if (pl.playlistName.Equals(playlist))
                {
                    foreach (uint songID in pl.songIDList)
                    {
                        int index = GetSongIDIndex(songID);

                        // GetSongIDIndex returns -1 for an unknown ID, which is left out.
                        if (index != -1)
                        {
                            retVal.Add(m_tunesDetail[index]);
                        }
                    }
                }
            }

            return retVal;
        }
        /// <summary>
        /// Linear scan; returns the first match. When nothing matches, the returned value is -1.
        /// </summary>
        private static int GetSongIDIndex(uint songID)
        {
            int ctr = -1;
            foreach (s_mhltData trackData in m_tunesDetail)
            {
                ctr++;
                if (trackData.songID == songID)
                {
                    return ctr;
                }
            }

            return -1;
        }
        /// <summary>
        /// Returns the path of the first record matching all non-null filters; null filters act as
        /// wildcards. Not found gives "NOTFOUND".
        /// </summary>
        public static string GetTrackPath(string artist, string album, string track)
        {
            foreach (s_mhltData trackData in m_tunesDetail)
            {
                if (trackData.album == album || album == null)
                {
                    if (trackData.track_name == track || track == null)
                    {
                        if (trackData.artist == artist || artist == null)
                        {
                            return trackData.path;
                        }
                    }
                }
            }
            return "NOTFOUND";
        }
        public static uint GetTrackRating(string artist, string album, string track)
        {
            foreach (s_mhltData trackData in m_tunesDetail)
            {
                if (trackData.album == album || album == null)
                {
                    if (trackData.track_name == track || track == null)
                    {
                        if (trackData.artist == artist || artist == null)
                        {
                            return trackData.rating;
                        }
                    }
                }
            }
            return 0;
        }
        public static string GetAlbum(string artist, string track)
        {
            foreach (s_mhltData trackData in m_tunesDetail)
            {
                if (trackData.track_name == track && trackData.artist == artist)
                {
                    return trackData.album;
                }
            }
            return "NOTFOUND";

        }


        /// <summary>
        /// Changes only the in-memory copy; a re-read replaces it.
        /// </summary>
        public static void UpdateTemporaryRating(int index, int rating)
        {
            if (index < m_tunesDetail.Count)
            {
                s_mhltData trackData = (s_mhltData)m_tunesDetail[index];
                trackData.rating = (uint)rating;
                m_tunesDetail[index] = trackData;

            }
        }

        public static int GetPlayCountTotal(int index)
        {
            if (index < m_tunesDetail.Count)
            {
                s_mhltData trackData = (s_mhltData)m_tunesDetail[index];
                return trackData.playCount;
            }
            else
            {
                return 0;
            }
        }

        public static void UpdateTemporaryPlayCount(int index)
        {
            if (index < m_tunesDetail.Count)
            {
                s_mhltData trackData = (s_mhltData)m_tunesDetail[index];
                trackData.playCount = trackData.playCount + 1;
                m_tunesDetail[index] = trackData;
            }
        }
        #endregion

        #region CThestringComparer Interface
        /// <summary>
        /// Names without a leading "the " are compared as if they had one, so "The Beatles" and
        /// "Beatles" sort side by side; comparison is then case-insensitive. Null items would
        /// throw.
        /// </summary>
        private class CThestringComparer : IComparer
        {
            #region IComparer Members

            Int32 IComparer.Compare(Object x, Object y) 
            {
                string first = (string)x;
                string second = (string)y;

                // Sort as if every name starts with "The ", so that "The X" sorts next to "X"
                if (!first.StartsWith("the ") && !first.StartsWith("The "))
                    first = "The " + first;

                if (!second.StartsWith("the ") && !second.StartsWith("The "))
                    second = "The " + second;

                CaseInsensitiveComparer comparer = new CaseInsensitiveComparer();
                return comparer.Compare(first, second);
            }

            #endregion
        }
        #endregion

        #region CITunesDBBinaryReader Interface
        /// <summary>
        /// For non-iPod data, multi-byte reads are reversed; odd counts and 2-byte reads are passed
        /// through, so 2-byte UTF-16 reads keep file order.
        /// </summary>
        private class CITunesDBBinaryReader : BinaryReader
        {
            public bool IsiPod = true;

            public CITunesDBBinaryReader(FileStream fs)
                : base(fs)
            {

            }

            public override byte[] ReadBytes(int count)
            {
                if (IsiPod == true)
                    return base.ReadBytes(count);

                // iPhone stores data in reversed order
                if ((count % 2 != 0) || (count == 2))
                    return base.ReadBytes(count);

                byte[] result = new byte[count];

                for (int i = 0; i < count; i++)
                {
                    // Byte i of the stream goes to position count-1-i. End of stream gives -1,
                    // which is stored as 0xFF.
                    result[(count - i) - 1] = (byte)this.BaseStream.ReadByte();
                }
                return result;
            }

            public override UInt32 ReadUInt32()
            {
                if (IsiPod == true)
                    return base.ReadUInt32();

                // iPhone stores data in reversed order
                Byte[] result = this.ReadBytes(4);
                // Each byte is two hex digits, e.g. 01 00 gives "0100".
                string hex = result[3].ToString("x2") + result[2].ToString("x2") + result[1].ToString("x2") + result[0].ToString("x2");
                return Convert.ToUInt32(hex, 16);
            }
        }
        #endregion
    }
    #endregion
}
