/*
 * Value types holding what the iTunesDB reader extracts: one s_mhltData per track, one Playlist
 * per playlist, and a PodcastGroup pairing a show URL with a list.
 */
using System;
using System.Collections;
using iTunesLib;

using dalrotix;

namespace zalrador.itunesdb
{
    #region iTunesDB Type Definitions
    // track header - one for each track
    public struct s_mhltData    
    {
        public String track_name;
        public String artist;
        public String album;
        public String genre;
        public String kind;
        public bool trackProtection;
        public String path;
        public String comment;
        public String composer;
        public String grouping;
        public UInt32 duration;
        public UInt32 file_size;
        public UInt32 track_number;
        public UInt32 total_track_number;
        public UInt32 year;
        public UInt32 bit_rate;
        public UInt32 songID;
        public UInt32 rating;
        public String podcastShownote;
        public String podcastShowURL;
        public UInt32 songIndex;
        public int playCount;
        public bool IsPodcast;

        /// <summary>
        /// Search matches against this string, and its track-only mode accepts a hit only if it
        /// starts before the first "|", that is inside the track name; null fields concatenate as
        /// empty.
        /// </summary>
        public override string ToString()
        {
            return (track_name + "|" + album + "|" + artist); 
        }
    }

    // Playlist - one for each playlist
	public struct Playlist
	{
		public string playlistName;
		/// <summary>
		/// Holds songID values that are matched against s_mhltData.songID, not list indexes.
		/// </summary>
		public ArrayList songIDList; // dbid of track

		public Playlist(string name)
		{
			playlistName = name;
			songIDList   = new ArrayList();
		}
	}


    // Podcast Group - one for each pocast found on ipod
    public struct PodcastGroup
    {
        public string podcastShowURL;
        public ArrayList ShowList; // dbid of track

        public PodcastGroup(string name)
        {
            ShowList = new ArrayList();
            podcastShowURL = name;
        }
    }
    #endregion
}
