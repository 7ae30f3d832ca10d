/*
 * Bundles a chosen song's artist, album, title, duration and image index with its song index and a
 * podcast flag into one value type.
 */
namespace dalrotix
{
	/// <summary>
	/// Class to hold info around selected song(s)
	/// </summary>
	public struct SelectedSongItem
	{
		public string artist;
		public string album;
		public string song;
		public int imageindex;
		public int duration;
		public uint songIndex;
		public bool IsPodcast;

		
		public SelectedSongItem(string inArtist, string inAlbum, string inSong,
			int inDuration, int imageInd, uint inSongIndex, bool inIsPodcast)
		{
			artist		= inArtist;
			album		= inAlbum;
			song		= inSong;
			imageindex  = imageInd;
			duration	= inDuration;
			songIndex	= inSongIndex;
			IsPodcast	= inIsPodcast;
		}
	}
}
