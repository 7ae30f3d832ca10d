/*
 * Checks sending songs and playlists to iTunes by reading library.txt in the folder named by
 * DALROTIX_ITUNES_DIR. The file holds one tab-separated line per song: iPod path, playlist,
 * rating, then play count. TransferAndWait starts a transfer, calls the transfer timer handler on
 * each poll until _isTransfering drops, and returns those lines.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static dalrotix.Tests.Harness;

namespace dalrotix.Tests
{
	public class TransferTests
	{
		private static string[] TransferAndWait(listings form)
		{
			Click(form, "pictureBoxITunes_Click");
			Assert.True(WaitFor(delegate
			{
				Call(form, "timerNextPlaylistTransfer_Tick", form, EventArgs.Empty);
				return !Get<bool>(form, "_isTransfering");
			}, 30));
			return File.ReadAllLines(Environment.GetEnvironmentVariable("DALROTIX_ITUNES_DIR") + "/library.txt");
		}

		[Fact]
		public void SongsAndPlaylistsGoToTheITunesLibraryWithRatingAndPlayCount()
		{
			listings form = Start();
			Control.CheckForIllegalCrossThreadCalls = true;
			try
			{
				ListView songs = Get<ListView>(form, "listViewSongs");
				SelectRows(songs, "Lanterns", "Metro");
				Click(form, "pictureBoxITunes_Click");
				Assert.Contains("dalroTix may launch iTunes", DialogsSeen);
				Assert.Null(Get<iTunesWrapper>(form, "itapp"));

				DialogAnswer = DialogResult.Yes;
				string[] library = TransferAndWait(form);
				Assert.Equal("iTunes Copy Complete", Get<Label>(form, "labelStatus").Text);
				Assert.Equal(new string[] { @"/iPod_Control\Music\F00\T0005.mp3	Library	0	3", @"/iPod_Control\Music\F00\T0001.mp3	Library	80	0" }, library);

				SelectRows(Get<ListView>(form, "listViewPlaylists"), "Road Trip");
				Click(form, "listViewPlaylists_Click");
				library = TransferAndWait(form);
				Assert.Equal(6, library.Length);
				Assert.Equal(@"/iPod_Control\Music\F00\T0004.mp3	Road Trip	0	0", library[2]);
			}
			finally
			{
				Control.CheckForIllegalCrossThreadCalls = false;
				Stop(form);
			}
		}

		[Fact]
		public void PlaylistsGoIntoTheLibraryWhenOptionsSaySoAndATransferCanBeCancelled()
		{
			listings form = Start();
			try
			{
				COptions options = Get<COptions>(form, "optForm");
				// With asking off and the playlists option on, playlist songs go into Library
				// rather than a playlist of their own. A click during a transfer cancels it and
				// hides the progress panel.
				Get<CheckBox>(options, "checkBoxAskITunes").Checked = false;
				Get<CheckBox>(options, "checkBoxPlaylists").Checked = true;
				SelectRows(Get<ListView>(form, "listViewPlaylists"), "Road Trip");
				Click(form, "listViewPlaylists_Click");
				string[] library = TransferAndWait(form);
				Assert.Equal(4, library.Length);
				Assert.All(library, delegate(string line) { Assert.Contains("\tLibrary\t", line); });

				Click(form, "pictureBoxITunes_Click");
				Assert.True(Get<bool>(form, "_isTransfering"));
				Click(form, "pictureBoxITunes_Click");
				Assert.False(Get<bool>(form, "_isTransfering"));
				Assert.Equal("itunes transfer Cancelled", Get<Label>(form, "labelStatus").Text);
				Assert.False(Get<Panel>(form, "panelCopyProgress").Visible);
			}
			finally
			{
				Stop(form);
			}
		}
	}
}
