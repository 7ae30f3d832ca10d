/*
 * Drives the listings form end to end against a fixture iPod of eight songs by three artists on
 * five albums, with playlists including Library, Podcasts and Road Trip. Its handlers and fields
 * are reached by name through the Harness helpers. Each test starts a form, acts on controls as a
 * user would, and stops the form in finally, so a failed assertion still shuts it down. Pump lets
 * selection changes propagate. Timer handlers are called directly instead of waiting for the
 * timers, and copies, transfers and playback are polled with WaitFor.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using zalrador.itunesdb;
using zalrador.protect;
using static dalrotix.Tests.Harness;

namespace dalrotix.Tests
{
	public class MainWindowTests
	{
		/// <summary>
		/// At startup the artist list opens with an All entry carrying the artist count, followed
		/// by the names in the order shown. The status line sums song count, total time and total
		/// size over all eight listed songs.
		/// </summary>
		[Fact]
		public void StartListsArtistsAlbumsSongsAndPlaylists()
		{
			listings form = Start();
			try
			{
				ListBox artists = Get<ListBox>(form, "listBoxArtists");
				Assert.Equal(new object[] { "All (3 Artists)", "Bram Okafor", "Maria Lindqvist", "The Quiet Ones" }, new ArrayList(artists.Items).ToArray());
				Assert.Equal("All (5 Albums)", Get<ListBox>(form, "listBoxAlbums").Items[0]);
				ListView playlists = Get<ListView>(form, "listViewPlaylists");
				Assert.Equal(new string[] { "Library", "Podcasts", "Road Trip" }, new string[] { playlists.Items[0].Text, playlists.Items[1].Text, playlists.Items[2].Text });
				Assert.Equal(8, Get<ListView>(form, "listViewSongs").Items.Count);
				Assert.Equal("8 Songs, 0:34, 531.3 KB", Get<Label>(form, "labelStatus").Text);
				Assert.True(Get<Label>(form, "labelDemo").Visible);
			}
			finally
			{
				Stop(form);
			}
		}

		[Fact]
		public void NoIPodShowsTheNoIPodWindowAndTheChosenDriveIsRead()
		{
			// FreshIPod rebuilds the fixture; moving iPod_Control away then makes the startup
			// check find no iPod at the root.
			FreshIPod();
			Directory.Move("/iPod_Control", "/iPod_Control.away");
			listings form = new listings();
			try
			{
				form.Show();
				// The startup timer's handler is called directly, so detection runs now rather
				// than when the timer fires.
				Call(form, "timerStartUp_Tick", form, EventArgs.Empty);
				Assert.Equal("iPod not found.", Get<Label>(form, "labelStatus").Text);
				noipodfound noipod = Get<noipodfound>(form, "noipod");
				Assert.True(noipod.Visible);
				// Copy stays disabled while no iPod is known.
				Assert.False(Get<PictureBox>(form, "pictureBoxCopy").Enabled);

				// The folder goes back before / is chosen, so buttonUseDrive_Click can read the
				// library from that drive. Pump lets the resulting list updates run.
				Directory.Move("/iPod_Control.away", "/iPod_Control");
				Get<ComboBox>(noipod, "comboBoxDriveSelect").SelectedItem = "/";
				Click(noipod, "buttonUseDrive_Click");
				Pump();

				Assert.Equal("All (3 Artists)", Get<ListBox>(form, "listBoxArtists").Items[0]);
				Assert.True(Get<PictureBox>(form, "pictureBoxCopy").Enabled);
				Assert.False(noipod.Visible);
			}
			finally
			{
				// Restores the folder if an assertion failed before it was moved back, so later
				// tests still find the fixture iPod.
				if (Directory.Exists("/iPod_Control.away"))
					Directory.Move("/iPod_Control.away", "/iPod_Control");
				Stop(form);
			}
		}

		[Fact]
		public void BrowsingAnArtistListsItsAlbumsAndSelectionTotals()
		{
			listings form = Start();
			try
			{
				ListBox artists = Get<ListBox>(form, "listBoxArtists");
				// Clearing first leaves the artist as the only selected entry.
				artists.ClearSelected();
				artists.SelectedItem = "Bram Okafor";
				Pump();
				// Choosing an artist narrows the albums to that artist's two, with their own All
				// count, and the songs to its three.
				Assert.Equal(new object[] { "All (2 Albums)", "City Echoes", "Late Shift" }, new ArrayList(Get<ListBox>(form, "listBoxAlbums").Items).ToArray());

				ListView songs = Get<ListView>(form, "listViewSongs");
				Assert.Equal(3, songs.Items.Count);
				SelectRows(songs, "Metro", "Night Bus");
				// With rows selected, the status switches to the "n of m songs selected" form and
				// sums only those rows: two of three songs give 0:09 and 140.6 KB.
				Assert.Equal("2 of 3 songs selected, 0:09, 140.6 KB", Get<Label>(form, "labelStatus").Text);

				// Picking an album within the artist narrows the list further, to that album's
				// single song.
				Get<ListBox>(form, "listBoxAlbums").SelectedItem = "Late Shift";
				Pump();
				Assert.Single(songs.Items);
			}
			finally
			{
				Stop(form);
			}
		}

		[Fact]
		public void APlaylistKeepsItsOrderAndPodcastsShowTheirNotes()
		{
			listings form = Start();
			try
			{
				ListView playlists = Get<ListView>(form, "listViewPlaylists");
				ListView songs = Get<ListView>(form, "listViewSongs");
				// Selecting the row alone is not enough; the Click handler is what loads the
				// playlist. Road Trip's songs come in playlist order, not sorted by name.
				SelectRows(playlists, "Road Trip");
				Click(form, "listViewPlaylists_Click");
				Assert.Equal(new string[] { "Open Road", "Metro", "Low Tide", "Night Bus" }, new string[] { songs.Items[0].Text, songs.Items[1].Text, songs.Items[2].Text, songs.Items[3].Text });

				// The Podcasts playlist lists two episodes. Selecting one shows the notes box with
				// the feed address and the episode's description.
				SelectRows(playlists, "Podcasts");
				Click(form, "listViewPlaylists_Click");
				Assert.Equal(2, songs.Items.Count);
				SelectRows(songs, "Episode 13: Batteries");
				RichTextBox notes = Get<RichTextBox>(form, "richTextBoxPodcastNotes");
				Assert.True(notes.Visible);
				Assert.Contains("http://podcasts.example.com/weekly-tech-talk", notes.Text);
				Assert.Contains("This week: batteries", notes.Text);
			}
			finally
			{
				Stop(form);
			}
		}

		[Fact]
		public void TheHeaderMenuRemovesAndAddsColumns()
		{
			listings form = Start();
			try
			{
				ListView songs = Get<ListView>(form, "listViewSongs");
				// menuItemTime_Click toggles the Time column. Once it is removed, GetColumnIndex
				// reports -1, and Artist is read at its current index, so the sub-items follow the
				// remaining columns. A second click puts Time back at index 1, where Low Tide
				// shows 0:04.
				Click(form, "menuItemTime_Click");
				Assert.Equal(-1, (int)Call(form, "GetColumnIndex", "Time"));
				Assert.Equal("The Quiet Ones", Row(songs, "Low Tide").SubItems[(int)Call(form, "GetColumnIndex", "Artist")].Text);
				Click(form, "menuItemTime_Click");
				Assert.Equal(1, (int)Call(form, "GetColumnIndex", "Time"));
				Assert.Equal("0:04", Row(songs, "Low Tide").SubItems[1].Text);
			}
			finally
			{
				Stop(form);
			}
		}

		[Fact]
		public void ARatingIsWrittenToThePlayCountsFile()
		{
			listings form = Start();
			try
			{
				ListView songs = Get<ListView>(form, "listViewSongs");
				SelectRows(songs, "Metro", "Gull Song");
				// Rating 4 on two selected rows shows as four asterisks and is written out at
				// once. A new iTunesDB followed by InitialiseClass rereads the iPod files:
				// PlayCounts entries 5 and 2 and the database lookup for Metro all read 80, while
				// entry 0 stays 0.
				Click(form, "menuItemRating4_Click");
				Assert.Equal("****", Row(songs, "Metro").SubItems[(int)Call(form, "GetColumnIndex", "Rating")].Text);

				new iTunesDB();
				iTunesDB.InitialiseClass();
				Assert.True(PlayCounts.FileWasPresent);
				Assert.Equal(80u, PlayCounts.GetRating(5));
				Assert.Equal(80u, PlayCounts.GetRating(2));
				Assert.Equal(80u, iTunesDB.GetTrackRating("Bram Okafor", "City Echoes", "Metro"));
				Assert.Equal(0u, PlayCounts.GetRating(0));
			}
			finally
			{
				Stop(form);
			}
		}

		[Fact]
		public void SearchListsMatchesAndCanKeepToSongNames()
		{
			listings form = Start();
			try
			{
				// The search picture shows the SearchBar. Setting the criteria or the checkbox
				// refilters at once, with no Pump. "okafor" matches the artist regardless of case,
				// giving three songs, and none once matching keeps to song names. "ROAD" then
				// matches only Open Road.
				Click(form, "pictureBoxSearch_Click");
				SearchBar bar = Get<SearchBar>(form, "_searchBar");
				Assert.True(bar.Visible);
				ListView songs = Get<ListView>(form, "listViewSongs");

				Get<TextBox>(bar, "textBoxCriteria").Text = "okafor";
				Assert.Equal(3, songs.Items.Count);
				Get<CheckBox>(bar, "checkBoxSongNameOnly").Checked = true;
				Assert.Equal(0, songs.Items.Count);
				Get<TextBox>(bar, "textBoxCriteria").Text = "ROAD";
				Assert.Equal("Open Road", songs.Items[0].Text);
				Assert.Single(songs.Items);
			}
			finally
			{
				Stop(form);
			}
		}

		/// <summary>
		/// Starts a copy of the current selection and polls until _isCopying drops, calling the
		/// copy-list timer handler on each poll instead of relying on the timer. The assertion
		/// fails if WaitFor gives up at its limit of 30.
		/// </summary>
		private static void CopyAndWait(listings form)
		{
			Click(form, "pictureBoxCopy_Click");
			Assert.True(WaitFor(delegate
			{
				Call(form, "timerNextCopyListCheck_Tick", form, EventArgs.Empty);
				return !Get<bool>(form, "_isCopying");
			}, 30));
		}

		[Fact]
		public void CopyMakesArtistAlbumAndPlaylistFoldersAndSkipsExistingFiles()
		{
			listings form = Start();
			// Makes any control access from a thread other than the one that created the control
			// throw, so stray UI access during the copy fails the test. The static flag is reset
			// in finally.
			Control.CheckForIllegalCrossThreadCalls = true;
			try
			{
				string music = Get<string>(form, "m_destPath");
				// A file already at the destination holding marker text shows whether copying
				// skips existing files or overwrites them.
				Directory.CreateDirectory(music + "/Bram Okafor/City Echoes");
				File.WriteAllText(music + "/Bram Okafor/City Echoes/02 Rooftops.mp3", "kept");

				ListBox artists = Get<ListBox>(form, "listBoxArtists");
				artists.ClearSelected();
				artists.SelectedItem = "Bram Okafor";
				Pump();
				CopyAndWait(form);
				Assert.Equal("Copy Complete", Get<Label>(form, "labelStatus").Text);
				// Copies land in artist/album folders with a two-digit track prefix. Metro's 80000
				// bytes show the whole file was written.
				Assert.Equal(80000, new FileInfo(music + "/Bram Okafor/City Echoes/01 Metro.mp3").Length);
				Assert.True(File.Exists(music + "/Bram Okafor/Late Shift/01 Night Bus.mp3"));
				Assert.Equal("kept", File.ReadAllText(music + "/Bram Okafor/City Echoes/02 Rooftops.mp3"));

				ListView playlists = Get<ListView>(form, "listViewPlaylists");
				SelectRows(playlists, "Road Trip");
				Click(form, "listViewPlaylists_Click");
				CopyAndWait(form);
				// A playlist copy goes into a folder named after the playlist and numbers files by
				// playlist position: Metro is 01 in its album but 02 here. Seven on the Protect
				// counter matches the three artist songs plus the four playlist songs.
				string[] copied = Array.ConvertAll(Directory.GetFiles(music + "/Road Trip"), Path.GetFileName);
				Array.Sort(copied);
				Assert.Equal(new string[] { "01 Open Road.mp3", "02 Metro.mp3", "03 Low Tide.mp3", "04 Night Bus.mp3" }, copied);
				Assert.Equal(7, Protect.GetCountValue());
			}
			finally
			{
				Control.CheckForIllegalCrossThreadCalls = false;
				Stop(form);
			}
		}

		[Fact]
		public void TheTrialAndTheFreeSpaceRefuseACopy()
		{
			listings form = Start();
			try
			{
				// With _tracksCopied at 45 the copy is refused with the demo dialog before
				// anything is copied or counted.
				Set(form, "_tracksCopied", 45L);
				Click(form, "pictureBoxCopy_Click");
				Assert.Contains("dalroTix Demo", DialogsSeen);
				Assert.False(Get<bool>(form, "_isCopying"));
				Assert.Equal(45L, Get<long>(form, "_tracksCopied"));
				Assert.Empty(Directory.GetFileSystemEntries(Get<string>(form, "m_destPath")));

				// At 42 the copy is allowed, and the count rises by the eight listed songs to 50.
				// Since 45 was refused, the trial check is made once on the count before copying,
				// not per song.
				Set(form, "_tracksCopied", 42L);
				CopyAndWait(form);
				Assert.Equal(50L, Get<long>(form, "_tracksCopied"));

				// A selection size of ulong.MaxValue cannot fit, so the free-space check refuses
				// the copy, sets the status and leaves the count at 50.
				Set(form, "_selectedTotalSize", ulong.MaxValue);
				Click(form, "pictureBoxCopy_Click");
				Assert.Equal("Insufficient Disk Space To Copy Selection.", Get<Label>(form, "labelStatus").Text);
				Assert.Equal(50L, Get<long>(form, "_tracksCopied"));
			}
			finally
			{
				Stop(form);
			}
		}

		[Fact]
		public void ACancelledCopyStopsAndAFailedSongIsLoggedOnTheDesktop()
		{
			listings form = Start();
			// The desktop folder is created so the log has somewhere to go. Any old log is deleted
			// so that only this run can satisfy the wait.
			Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
			string log = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/iPodCopylog.txt";
			File.Delete(log);
			try
			{
				// Removing this file on the iPod makes the Night Bus copy fail. The failure is
				// logged with artist, album and song tagged AR, AL and SO.
				File.Delete("/iPod_Control/Music/F00/T0007.mp3");
				ListView songs = Get<ListView>(form, "listViewSongs");
				SelectRows(songs, "Night Bus");
				CopyAndWait(form);
				Assert.True(WaitFor(delegate { return File.Exists(log); }, 5));
				Assert.Contains("AR:Bram Okafor AL:Late Shift SO:Night Bus", File.ReadAllText(log));

				SelectRows(songs);
				// Once the first file appears, a second click on the copy picture cancels:
				// _isCopying drops at once and the status reads Copy Cancelled. One to three files
				// after two seconds show that copying stopped instead of running on.
				Click(form, "pictureBoxCopy_Click");
				Assert.True(WaitFor(delegate
				{
					Call(form, "timerNextCopyListCheck_Tick", form, EventArgs.Empty);
					return Directory.GetFiles(Get<string>(form, "m_destPath"), "*", SearchOption.AllDirectories).Length > 0;
				}, 5));
				Click(form, "pictureBoxCopy_Click");
				Assert.False(Get<bool>(form, "_isCopying"));
				Assert.Equal("Copy Cancelled", Get<Label>(form, "labelStatus").Text);
				System.Threading.Thread.Sleep(2000);
				Assert.InRange(Directory.GetFiles(Get<string>(form, "m_destPath"), "*", SearchOption.AllDirectories).Length, 1, 3);
			}
			finally
			{
				File.Delete(log);
				Stop(form);
			}
		}

		[Fact]
		public void APlayedSongCountsInPlayCountsAndPauseHoldsItsTime()
		{
			listings form = Start();
			// Any UI access from another thread during playback throws; the flag is reset in
			// finally.
			Control.CheckForIllegalCrossThreadCalls = true;
			try
			{
				ListView songs = Get<ListView>(form, "listViewSongs");
				SelectRows(songs, "Rooftops");
				// Double-clicking a row starts playback through the QTWrapper; TrackTime rising
				// above zero shows the player is running.
				Click(form, "listViewSongs_DoubleClick");
				Assert.True(Get<bool>(form, "m_playing"));
				QTWrapper player = Get<QTWrapper>(form, "qtplayer");
				Assert.True(WaitFor(delegate { return player.TrackTime > 0; }, 5));

				// The same picture pauses and resumes. While paused, TrackTime must hold still
				// across 600 ms.
				Click(form, "pictureBoxPlayPause_Click");
				Assert.False(Get<bool>(form, "m_playing"));
				int paused = player.TrackTime;
				System.Threading.Thread.Sleep(600);
				Assert.Equal(paused, player.TrackTime);
				Click(form, "pictureBoxPlayPause_Click");
				Assert.True(Get<bool>(form, "m_playing"));

				// m_playing turning false without a click means the song ran to its end, which
				// records one play: PlayCounts entry 6 gains a delta of 1, and the database total
				// for it is 1.
				Assert.True(WaitFor(delegate { return !Get<bool>(form, "m_playing"); }, 10));
				new iTunesDB();
				iTunesDB.InitialiseClass();
				Assert.Equal(1u, PlayCounts.GetPlayCountDelta(6));
				Assert.Equal(1, iTunesDB.GetPlayCountTotal(6));
			}
			finally
			{
				Control.CheckForIllegalCrossThreadCalls = false;
				Stop(form);
			}
		}

		[Fact]
		public void NextSkipsToTheFollowingSongAndTheSliderSeeks()
		{
			listings form = Start();
			try
			{
				ListView songs = Get<ListView>(form, "listViewSongs");
				SelectRows(songs, "Low Tide");
				Click(form, "listViewSongs_DoubleClick");
				Assert.Equal("Low Tide", Get<SelectedSongItem>(form, "m_currentPlaying").song);
				Assert.True(WaitFor(delegate { return Get<QTWrapper>(form, "qtplayer").TotalTrackTime > 0; }, 5));

				// Next moves from Low Tide to Frost Morning, and the player's maximum becomes 3600
				// for the new track.
				Click(form, "pictureBoxNext_Click");
				Assert.Equal("Frost Morning", Get<SelectedSongItem>(form, "m_currentPlaying").song);
				Assert.True(WaitFor(delegate { return Get<int>(Get<QTWrapper>(form, "qtplayer"), "_trackPlayTimeMax") == 3600; }, 5));

				// A slider move flagged manualMoved seeks the player. The accepted range of 1800
				// to 2400 allows for playback continuing after the seek.
				SliderPositionMovedEventArgs seek = new SliderPositionMovedEventArgs();
				seek.Position = 1800;
				seek.manualMoved = true;
				Call(form, "timeSlider_OnSliderPositionMovedEvent", form, seek);
				Assert.InRange(Get<QTWrapper>(form, "qtplayer").TrackTime, 1800, 2400);
			}
			finally
			{
				Stop(form);
			}
		}

		[Fact]
		public void OptionsAreKeptInTheRegistryAndADriveChangeReadsTheIPod()
		{
			listings form = Start();
			try
			{
				COptions options = Get<COptions>(form, "optForm");
				Get<TextBox>(options, "textBoxSavePath").Text = "/tmp/dalrotix-tests/saved";
				Get<CheckBox>(options, "checkBoxAskITunes").Checked = false;
				Get<CheckBox>(options, "checkBoxPlaylists").Checked = true;
				Get<CheckBox>(options, "checkBoxPrefixTrackNames").Checked = false;
				options.Volume = 40;
				// OK stores the options, and a fresh COptions reads them back.
				// SaveSearchResultsAsPlaylist reads true although no box for it was touched here.
				Click(options, "buttonOptionsOk_Click");

				COptions reread = new COptions();
				Assert.Equal("/tmp/dalrotix-tests/saved", reread.SavePath);
				Assert.False(reread.AskBeforeiTunes);
				Assert.True(reread.SavePlaylistsAsArtistAlbum);
				Assert.True(reread.SaveSearchResultsAsPlaylist);
				Assert.False(reread.PrefixTrackNamesWithTrackNumber);
				Assert.Equal(40, reread.Volume);

				// Notes is opened before a note file is written behind its back. Setting iPodDrive
				// to / after the artist list is emptied makes the form read the iPod again: the
				// artists refill, the drive is stored, and Elsewhere appears when the notes are
				// opened again.
				Click(form, "pictureBoxNotes_Click");
				File.WriteAllText("/Notes/Elsewhere", "");
				Get<ListBox>(form, "listBoxArtists").Items.Clear();
				options.iPodDrive = "/";
				Assert.Equal("All (3 Artists)", Get<ListBox>(form, "listBoxArtists").Items[0]);
				Assert.Equal("/", new COptions().iPodDrive);
				Click(form, "pictureBoxNotes_Click");
				Assert.NotNull(Row(Get<ListView>(Get<noteeditorcontrol1>(form, "_noteEditorControl"), "listViewNotes"), "Elsewhere"));
			}
			finally
			{
				Stop(form);
			}
		}

		[Fact]
		public void ARewrittenDatabaseIsReadAgainAtTheNextCopy()
		{
			listings form = Start();
			try
			{
				// Writing a one-track database and moving its write time a minute ahead sets
				// iTunesDB.iPodUpdated. The next copy click then refuses to copy, shows the update
				// dialog, reloads the lists from the new database and clears the flag.
				stubs.iPodImage.Write("/", new stubs.iPodTrack[] { new stubs.iPodTrack("Only Song", "New Artist", "New Album", 1, 1, 2) }, new stubs.iPodPlaylist[0]);
				File.SetLastWriteTime("/iPod_Control/iTunes/iTunesDB", DateTime.Now.AddMinutes(1));
				Assert.True(iTunesDB.iPodUpdated);

				Click(form, "pictureBoxCopy_Click");
				Assert.Contains("iPod Has Been Updated", DialogsSeen);
				Assert.False(Get<bool>(form, "_isCopying"));
				Assert.Equal(new object[] { "All (1 Artists)", "New Artist" }, new ArrayList(Get<ListBox>(form, "listBoxArtists").Items).ToArray());
				Assert.Equal("iPod Information Updated.", Get<Label>(form, "labelStatus").Text);
				Assert.False(iTunesDB.iPodUpdated);
			}
			finally
			{
				Stop(form);
			}
		}
	}
}
