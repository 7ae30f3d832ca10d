/*
 * Main window of a desktop app that reads an iPod's music database through iTunesDB. It lets the
 * user browse, play, copy tracks to disk and transfer them to iTunes, and the constructor checks
 * the licence and trial state. After construction a one-shot startup timer finds and reads the
 * iPod, and InitialListDisplay fills the artist and playlist lists. Selection handlers gather
 * s_mhltData records into _songsToList, and UpdateSongList renders them with each record kept in
 * its row's Tag. Copy and transfer share one pattern: SelectedLists packs tracks into a CopyList,
 * a 500 ms timer polls a ready flag, and each list runs on its own worker thread. A 15 s timer
 * watches for disconnection or database changes and calls InitiateRescan.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using zalrador.itunesdb;
using zalrador.Utilities;
using zalrador.protect;
using Microsoft.Win32;

namespace dalrotix
{
	/// <summary>
	/// Summary description for listings.
	/// </summary>
	public class listings : System.Windows.Forms.Form
	{
		/// <summary>
		/// Trial copy limit. It is set to 50 only in the trial branch of the constructor, and
		/// SelectedLists reads it only when _isDemo is true.
		/// </summary>
		private int COPY_LIMIT;
		private ListView listViewSongs;
		private ColumnHeader columnSongName;
		/// <summary>
		/// Alternation state for song row colours. GetBackColor toggles it for each row, and
		/// UpdateSongList resets it so every rebuilt list starts on the same colour.
		/// </summary>
		private bool listRowColorBlue;
		private ImageList imageListFileTypes;
		private Panel panelAlbums;
		private Splitter splitterVertical;
		private Label label2;
		private Splitter splitterHorizontal;
		private Panel panelArtistAndAlbum;
		private PictureBox pictureBoxPlayPause;
		private Panel panelControls;
		private Label labelStatus;
		private System.ComponentModel.IContainer components;
		private COptions optForm;
		/// <summary>
		/// Copy and transfer can run at the same time and share panelCopyProgress. Whichever one
		/// finishes or is cancelled hides the panel only when the other flag is false.
		/// </summary>
		private bool _isCopying;
		private bool _isTransfering;
		private System.Threading.Thread _copyThread;
		private System.Threading.Thread _transferThread;
		private iTunesWrapper itapp;
		private ArrayList tmppaths;
		/// <summary>
		/// Running totals of the listed or selected songs. UpdateSongList and
		/// listViewSongs_SelectedIndexChanged recompute them, and pictureBoxCopy_Click passes the
		/// size to the disk space check.
		/// </summary>
		private ulong _selectedTotalSize;
		private ulong _selectedTotalDuration;
		private string _selectedPlaylistText;
		private bool _isDemo;
		private bool _metalMoveMode;
		/// <summary>
		/// True while a playlist other than Library is shown. UpdateSongList then keeps the
		/// playlist's own order instead of sorting, and the search button stays hidden.
		/// </summary>
		private bool _isPlaylist;
		private bool _isAllArtists;
		/// <summary>
		/// Error text gathered by ct_OnCopyTrackError during one copy list. ct_OnAllCopyingComplete
		/// appends it to a desktop log file and then empties it.
		/// </summary>
		private string _copyErrorLog;
		/// <summary>
		/// The track the player is on. clearSpeaker, setSpeaker and setSpeakerMute find its row by
		/// song text plus album, and songIndex keys the play count update.
		/// </summary>
		private SelectedSongItem m_currentPlaying;
		/// <summary>
		/// Mirrors the tracks handed to qtplayer, in the same order. Each track change dequeues the
		/// head into m_currentPlaying, so the queue holds the tracks still to come.
		/// </summary>
		private Queue m_selectedSongs;
		private SearchBar _searchBar;
		private noipodfound noipod;
		private noteeditorcontrol1 _noteEditorControl;
		private AddbkControl _contactsControl;
		private QTWrapper qtplayer;
		private bool _isItunesInstalled;
		/// <summary>
		/// Handshake between itapp_OnAllTracksAdded and timerNextPlaylistTransfer_Tick. It stays
		/// false while a transfer thread runs, which keeps lists from overlapping.
		/// </summary>
		private bool _readyForNextPlaylist;
		private ArrayList _allPlaylists;
		private int _transferCount;
		private int _transferTotal;
		private string _transferSource;
		private bool m_playing;
		/// <summary>
		/// Folder that copies are written to. It is read from the options form at start-up and
		/// again each time that dialog closes with OK.
		/// </summary>
		private string m_destPath;
		/// <summary>
		/// Tracks charged against the trial limit. It is loaded from and saved back through
		/// Protect, so the count carries across runs.
		/// </summary>
		private long _tracksCopied;
		/// <summary>
		/// Point where a drag of the control panel began, in the coordinates of the control that
		/// was pressed.
		/// </summary>
		private Point _initialMousePosition;
		/// <summary>
		/// The s_mhltData records that UpdateSongList renders. Every browse, search and playlist
		/// handler refills it before calling UpdateSongList.
		/// </summary>
		private ArrayList _songsToList;
		/// <summary>
		/// Button images come in pairs, a normal one and a hover one, and the MouseEnter and
		/// MouseLeave handlers swap between them. They are loaded by name in the constructor.
		/// </summary>
		private Bitmap play;
		private Bitmap play_hover;
		private Bitmap pause;
		private Bitmap pause_hover;
		private Bitmap copy;
		private Bitmap copy_hover;
		private Bitmap next;
		private Bitmap next_hover;
		private Bitmap options;
		private Bitmap options_hover;
		private Bitmap copy_cancel;
		private Bitmap copy_cancel_hover;
		private Bitmap search;
		private Bitmap search_hover;
		private Bitmap help;
		private Bitmap help_hover;
		private Bitmap itunes;
		private Bitmap itunes_hover;
		private Bitmap itunes_cancel;
		private Bitmap itunes_cancel_hover;
		private Bitmap note;
		private Bitmap note_hover;
		private Bitmap button_blanker;
		private Bitmap button_blanker_small;
		private Bitmap contacts;
		private Bitmap contacts_hover;
		private Bitmap back;
		private Bitmap back_hover;
		private System.Windows.Forms.Timer timerStartUp;
		private Label labelTrack;
		private Label labelArtist;
		private ColumnHeader columnAlbum;
		private PictureBox pictureBoxNext;
		private PictureBox pictureBoxOptions;
		private ProgressBar progressBarCopy;
		private Panel panelCopyProgress;
		private Label labelCurrentCopy;
		private PictureBox pictureBoxITunes;
		private ToolTip toolTip;
		private Label labelDemo;
		private ListBox listBoxAlbums;
		private ListBox listBoxArtists;
		private Label label1;
		private Panel panelArtist;
		private ColumnHeader fileSize;
		private ColumnHeader trackDuration;
		private ColumnHeader trackOf;
		private ColumnHeader columnArtist;
		private ContextMenu contextMenuListHeaders;
		private MenuItem menuItemAlbum;
		private MenuItem menuItemArtist;
		private MenuItem menuItemTrackNumber;
		private MenuItem menuItemSize;
		private MenuItem menuItemTime;
		private ListView listViewPlaylists;
		private CBarSplitter splitterPlaylist;
		private ColumnHeader columnHeaderPlaylist;
		private ImageList imageListPlaylist;
		private PictureBox pictureBoxSearch;
		private System.Windows.Forms.Timer timerDBChangedCheck;
		private PictureBox pictureBoxHelp;
		private PictureBox pictureBoxNotes;
		private Panel panelCurrentlyPlaying;
		private Label labelTransferButton;
		private Label labelHelpButton;
		private Label labelOptionsButton;
		private Label labelNotesButton;
		private Label labelSearchButton;
		private Label labelCopyButton;
		private NiceSlider timeSlider;
		private System.Windows.Forms.Timer timerSlideProgress;
		/// <summary>
		/// Polls _readyForNextPlaylist every 500 ms while an iTunes transfer job runs.
		/// </summary>
		public System.Windows.Forms.Timer timerNextPlaylistTransfer;
		private PictureBox pictureBoxCopy;
		private Label labelContactsButton;
		private PictureBox pictureBoxContacts;
		private PictureBox pictureBoxBackToMusic;
		private Label labelBackToMusic;
		private System.Windows.Forms.Timer timerControlDisabled;
		private ColumnHeader columnRating;
		private ImageList imageListStars;
		private MenuItem menuItemRating;
		private RichTextBox richTextBoxPodcastNotes;
		private Splitter splitterPodcastNotes;
		private MenuItem menuItemRatingTop;
		private MenuItem menuItemRating1;
		private MenuItem menuItemRating2;
		private MenuItem menuItemRatingNone;
		private MenuItem menuItemRating3;
		private MenuItem menuItemRating4;
		private MenuItem menuItemRating5;
		private ColumnHeader columnCount;
		private MenuItem menuItemPlayCount;
		private Queue soc_transfer;
		/// <summary>
		/// Polls _readyForCopyList every 500 ms while a copy job runs.
		/// </summary>
		private System.Windows.Forms.Timer timerNextCopyListCheck;
		private bool _readyForCopyList;
		/// <summary>
		/// Copy and transfer each have their own CopyList. Their progress counters therefore stay
		/// apart when both jobs run at once.
		/// </summary>
		private CopyList copy_copylist;
		private CopyList transfer_copylist;

		/// <summary>
		/// Builds the form, the options form, the player and the search bar, then loads the button
		/// images and checks the licence. It ends by arming the startup timer, so the iPod is first
		/// read after the window exists.
		/// </summary>
		public listings()
		{
			// Must come first, because the lines below use designer-made controls such as
			// panelArtistAndAlbum, labelDemo and timerStartUp.
			InitializeComponent();

			// The options form holds the drive, save path and volume settings. It is created
			// before m_destPath is read from it.
			optForm = new COptions();
			optForm.OnDriveChanged += new DriveSettingChangedEvent(optForm_OnDriveChanged);
			m_destPath = optForm.SavePath;

			// The player's two events drive playback. A finished track advances m_currentPlaying,
			// and a finished playlist resets the play button.
			qtplayer = new QTWrapper();
			qtplayer.OnTrackCompleteEvent += new EventHandler(qtplayer_OnTrackCompleteEvent);
			qtplayer.OnPlayListCompleteEvent += new EventHandler(qtplayer_OnPlayListCompleteEvent);

			// The search bar shares the artist and album panel; DisplaySearchBar shows it there.
			_searchBar = new SearchBar();
			_searchBar.Dock = DockStyle.Fill;
			_searchBar.Visible = false;
			_searchBar.OnSearchCriteriaChanged += new SearchCriteriaChanged(_searchBar_OnSearchCriteriaChanged);
			panelArtistAndAlbum.Controls.Add(_searchBar);

			// GetObject looks each image up by resource name. A name that is not in the resources
			// gives null rather than an image.
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(listings));
			play = (Bitmap)resources.GetObject("play");
			play_hover = (Bitmap)resources.GetObject("play_hover");
			pause = (Bitmap)resources.GetObject("pause");
			pause_hover = (Bitmap)resources.GetObject("pause_hover");
			copy = (Bitmap)resources.GetObject("copy");
			copy_hover = (Bitmap)resources.GetObject("copy_hover");
			next = (Bitmap)resources.GetObject("next");
			next_hover = (Bitmap)resources.GetObject("next_hover");
			options = (Bitmap)resources.GetObject("options");
			options_hover = (Bitmap)resources.GetObject("options_hover");
			copy_cancel = (Bitmap)resources.GetObject("copy_cancel");
			copy_cancel_hover = (Bitmap)resources.GetObject("copy_cancel_hover");
			search = (Bitmap)resources.GetObject("search");
			search_hover = (Bitmap)resources.GetObject("search_hover");
			help = (Bitmap)resources.GetObject("help");
			help_hover = (Bitmap)resources.GetObject("help_hover");
			itunes = (Bitmap)resources.GetObject("itunes");
			itunes_hover = (Bitmap)resources.GetObject("itunes_hover");
			itunes_cancel = (Bitmap)resources.GetObject("itunes_cancel");
			itunes_cancel_hover = (Bitmap)resources.GetObject("itunes_cancel_hover");
			note = (Bitmap)resources.GetObject("note");
			note_hover = (Bitmap)resources.GetObject("note_hover");
			button_blanker = (Bitmap)resources.GetObject("button_blanker");
			button_blanker_small = (Bitmap)resources.GetObject("button_blanker_small");
			contacts = (Bitmap)resources.GetObject("contacts");
			contacts_hover = (Bitmap)resources.GetObject("contacts_hover");
			back = (Bitmap)resources.GetObject("back");
			back_hover = (Bitmap)resources.GetObject("back_hover");

			// These collections exist before the startup timer can fire any handler that fills
			// them.
			m_selectedSongs = new Queue();
			_songsToList = new ArrayList();
			_allPlaylists = new ArrayList();
			copy_copylist = new CopyList();
			transfer_copylist = new CopyList();
			// The iTunes button shows until startiTunes finds iTunes missing.
			_isItunesInstalled = true;

			// No key file is a first run: a new key file starts the trial.
			Protect protect = new Protect();
			// Settings for the Protect check: the name of the key file plus the Key, IV and
			// Allowance values it is given.
			protect.KeyName = "dtxcal.dat";
			protect.Key = "dT4x9Lr2";
			protect.IV = "q7Tz3mK1";
			protect.Allowance = 30;
			ProtectionStatus status = protect.CheckProtection();
			// After a new key file is made, the check runs again so that status describes the new
			// file rather than the missing one.
			if (status == ProtectionStatus.ErrorFindingKey)
			{
				protect.MakeNewKeyFile();
				status = protect.CheckProtection();
			}

			// Licensed runs hide the purchase label. A running trial shows it, loads the saved
			// copy count and sets the limit. Every other status shows a message and ends the
			// process with Environment.Exit, so the break after it is never reached.
			switch (status)
			{
				case ProtectionStatus.Licenced:
					_isDemo = false;
					labelDemo.Visible = false;
					break;
				case ProtectionStatus.TrialPeriodRunning:
					_isDemo = true;
					labelDemo.Visible = true;
					_tracksCopied = Protect.GetCountValue();
					COPY_LIMIT = 50;
					break;
				case ProtectionStatus.TrialExpired:
					MessageBox.Show("The trial period of dalroTix has ended.\r\nPlease purchase the full version to go on using dalroTix.", "Trial Ended", MessageBoxButtons.OK, MessageBoxIcon.Information);
					Environment.Exit(0);
					break;
				case ProtectionStatus.EMailBlackList:
					MessageBox.Show("This licence of dalroTix has been withdrawn.", "Licence Withdrawn", MessageBoxButtons.OK, MessageBoxIcon.Error);
					Environment.Exit(0);
					break;
				default:
					MessageBox.Show("dalroTix could not read its licence.", "Licence Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					Environment.Exit(0);
					break;
			}

			// The designer leaves the timer off; its first tick is the first scan for the iPod.
			timerStartUp.Enabled = true;
		}


		/// <summary>
		/// One-shot handler: the timer is turned off first, so its 1000 ms interval fires just
		/// once. With "Auto Detect" it searches for the iPod; otherwise it uses the configured
		/// drive and reads the database itself. On failure the buttons are blanked and the no-iPod
		/// window opens.
		/// </summary>
		private void timerStartUp_Tick(object sender, System.EventArgs e)
		{
			timerStartUp.Enabled = false;

			if (optForm.iPodDrive=="Auto Detect")
			{
				labelStatus.Text = "Finding iPod...";
				labelStatus.Refresh();
				// GetiPodDrive reports failure as the text "NOTFOUND" rather than as null.
				string iPodDrive = zalrador.itunesdb.iTunesDB.GetiPodDrive();

				if (iPodDrive=="NOTFOUND")
				{
					labelStatus.Text = "iPod not found.";
					labelStatus.Refresh();
					ControlPanelButtonsNoiPod();

                    ShowNoIpodWindow("Auto Detect");
				}
				else
				{
					System.Console.WriteLine("iTunes DB version : "+zalrador.itunesdb.iTunesDB.GetiTunesDBVersion+"\r\n");

					labelStatus.Text = "Reading iPod...";
					labelStatus.Refresh();
					this.Cursor = Cursors.WaitCursor;
					InitialListDisplay();
					this.Cursor = Cursors.Default;
				}
			} 
			else
			{
				// The configured drive is handed to iTunesDB before any connection check or read,
				// because both work against iTunesDB.iPodDrive.
				iTunesDB.iPodDrive = optForm.iPodDrive;

                if (!iTunesDB.iPodStillConnected())
                {
                    // Replace(":\\", "") turns a drive such as "E:\\" into "E" for display, giving
                    // "iPod not connected to drive E".
                    labelStatus.Text = "iPod not connected to drive " + optForm.iPodDrive.Replace(":\\", "");
                    ControlPanelButtonsNoiPod();
                    labelStatus.Refresh();
                    ShowNoIpodWindow(optForm.iPodDrive);
                }
                else
                {
                    labelStatus.Text = "Reading iPod from drive " + optForm.iPodDrive.Replace(":\\", "");
                    labelStatus.Refresh();
                    // InitialiseClass reads the database, and iPodDatabaseReadOK reports whether
                    // that read worked.
                    iTunesDB.InitialiseClass();
                    if (!iTunesDB.iPodDatabaseReadOK)
                    {
                        labelStatus.Text = "Error reading iPod from drive " + optForm.iPodDrive.Replace(":\\", "");
                        labelStatus.Refresh();
                        ControlPanelButtonsNoiPod();
                        ShowNoIpodWindow(optForm.iPodDrive);
                    }
                    else
                    {
                        // ok found and read
                        this.Cursor = Cursors.WaitCursor;
                        InitialListDisplay();
                        this.Cursor = Cursors.Default;
                        ControlPanelButtonsiPodPresent();
                    }

                }
			}
			this.Refresh();
			// The change check starts whether or not the first read worked. Its rescans can
			// therefore pick up an iPod that is connected later.
			timerDBChangedCheck.Enabled = true;
		}

        /// <summary>
        /// Keeps at most one no-iPod window by closing the previous one, then centres the new one
        /// over this form. For example, a form at top 100 and 430 high with a 200-high window gives
        /// 100 + 215 - 100 = 215.
        /// </summary>
        private void ShowNoIpodWindow(string drive)
        {
            if (noipod != null)
                noipod.Close();

            noipod = new noipodfound(drive);
            noipod.StartPosition = FormStartPosition.Manual;
            noipod.Top = Top + Height / 2 - noipod.Height / 2;
            noipod.Left = Left + Width / 2 - noipod.Width / 2;
            // The window's drive choice goes to the options form. A reload follows only through
            // optForm_OnDriveChanged.
            noipod.OnDriveChanged += new DriveSettingChangedEvent(noipod_OnDriveChanged);
            noipod.Show();
            noipod.BringToFront();
        }

        /// <summary>
        /// Stores the drive picked in the no-iPod window into the options form's setting.
        /// </summary>
        private void noipod_OnDriveChanged(object sender, DriveEventArgs dea)
        {
            optForm.iPodDrive = dea.Drive;
        }

			
		#region Designer generated code
		/// <summary>
		/// Designer layout. The song columns and the header menu items are created in matching
		/// order, and the menu handlers reach items by position: 0 Track #, 1 Time, 2 Artist, 3
		/// Album, 4 Size, 5 Rating, 6 Play Count. Timer intervals are also set here: startup 1000
		/// ms, database check 15000 ms, slider 1000 ms, copy and transfer polls 500 ms, panel close
		/// 700 ms.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(listings));
			this.listViewSongs = new System.Windows.Forms.ListView();
			this.columnSongName = new System.Windows.Forms.ColumnHeader();
			this.trackOf = new System.Windows.Forms.ColumnHeader();
			this.trackDuration = new System.Windows.Forms.ColumnHeader();
			this.columnArtist = new System.Windows.Forms.ColumnHeader();
			this.columnAlbum = new System.Windows.Forms.ColumnHeader();
			this.columnRating = new System.Windows.Forms.ColumnHeader();
			this.fileSize = new System.Windows.Forms.ColumnHeader();
			this.columnCount = new System.Windows.Forms.ColumnHeader();
			this.contextMenuListHeaders = new System.Windows.Forms.ContextMenu();
			this.menuItemTrackNumber = new System.Windows.Forms.MenuItem();
			this.menuItemTime = new System.Windows.Forms.MenuItem();
			this.menuItemArtist = new System.Windows.Forms.MenuItem();
			this.menuItemAlbum = new System.Windows.Forms.MenuItem();
			this.menuItemSize = new System.Windows.Forms.MenuItem();
			this.menuItemRating = new System.Windows.Forms.MenuItem();
			this.menuItemPlayCount = new System.Windows.Forms.MenuItem();
			this.menuItemRatingTop = new System.Windows.Forms.MenuItem();
			this.menuItemRatingNone = new System.Windows.Forms.MenuItem();
			this.menuItemRating1 = new System.Windows.Forms.MenuItem();
			this.menuItemRating2 = new System.Windows.Forms.MenuItem();
			this.menuItemRating3 = new System.Windows.Forms.MenuItem();
			this.menuItemRating4 = new System.Windows.Forms.MenuItem();
			this.menuItemRating5 = new System.Windows.Forms.MenuItem();
			this.imageListFileTypes = new System.Windows.Forms.ImageList(this.components);
			this.splitterHorizontal = new System.Windows.Forms.Splitter();
			this.panelArtistAndAlbum = new System.Windows.Forms.Panel();
			this.panelAlbums = new System.Windows.Forms.Panel();
			this.listBoxAlbums = new System.Windows.Forms.ListBox();
			this.label2 = new System.Windows.Forms.Label();
			this.splitterVertical = new System.Windows.Forms.Splitter();
			this.panelArtist = new System.Windows.Forms.Panel();
			this.listBoxArtists = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.listViewPlaylists = new System.Windows.Forms.ListView();
			this.columnHeaderPlaylist = new System.Windows.Forms.ColumnHeader();
			this.imageListPlaylist = new System.Windows.Forms.ImageList(this.components);
			this.pictureBoxPlayPause = new System.Windows.Forms.PictureBox();
			this.panelControls = new System.Windows.Forms.Panel();
			this.labelBackToMusic = new System.Windows.Forms.Label();
			this.pictureBoxBackToMusic = new System.Windows.Forms.PictureBox();
			this.pictureBoxContacts = new System.Windows.Forms.PictureBox();
			this.labelContactsButton = new System.Windows.Forms.Label();
			this.panelCurrentlyPlaying = new System.Windows.Forms.Panel();
			this.labelArtist = new System.Windows.Forms.Label();
			this.labelTrack = new System.Windows.Forms.Label();
			this.timeSlider = new NiceSlider();
			this.labelTransferButton = new System.Windows.Forms.Label();
			this.labelHelpButton = new System.Windows.Forms.Label();
			this.labelOptionsButton = new System.Windows.Forms.Label();
			this.labelNotesButton = new System.Windows.Forms.Label();
			this.labelSearchButton = new System.Windows.Forms.Label();
			this.labelCopyButton = new System.Windows.Forms.Label();
			this.pictureBoxNotes = new System.Windows.Forms.PictureBox();
			this.pictureBoxHelp = new System.Windows.Forms.PictureBox();
			this.pictureBoxSearch = new System.Windows.Forms.PictureBox();
			this.pictureBoxITunes = new System.Windows.Forms.PictureBox();
			this.pictureBoxOptions = new System.Windows.Forms.PictureBox();
			this.pictureBoxNext = new System.Windows.Forms.PictureBox();
			this.pictureBoxCopy = new System.Windows.Forms.PictureBox();
			this.panelCopyProgress = new System.Windows.Forms.Panel();
			this.progressBarCopy = new System.Windows.Forms.ProgressBar();
			this.labelCurrentCopy = new System.Windows.Forms.Label();
			this.labelStatus = new System.Windows.Forms.Label();
			this.timerStartUp = new System.Windows.Forms.Timer(this.components);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.labelDemo = new System.Windows.Forms.Label();
			this.timerDBChangedCheck = new System.Windows.Forms.Timer(this.components);
			this.splitterPlaylist = new CBarSplitter();
			this.timerSlideProgress = new System.Windows.Forms.Timer(this.components);
			this.timerNextPlaylistTransfer = new System.Windows.Forms.Timer(this.components);
			this.timerControlDisabled = new System.Windows.Forms.Timer(this.components);
			this.imageListStars = new System.Windows.Forms.ImageList(this.components);
			this.richTextBoxPodcastNotes = new System.Windows.Forms.RichTextBox();
			this.splitterPodcastNotes = new System.Windows.Forms.Splitter();
			this.timerNextCopyListCheck = new System.Windows.Forms.Timer(this.components);
			this.panelArtistAndAlbum.SuspendLayout();
			this.panelAlbums.SuspendLayout();
			this.panelArtist.SuspendLayout();
			this.panelControls.SuspendLayout();
			this.panelCurrentlyPlaying.SuspendLayout();
			this.panelCopyProgress.SuspendLayout();
			this.SuspendLayout();
			// 
			// listViewSongs
			// 
			this.listViewSongs.AllowColumnReorder = true;
			this.listViewSongs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listViewSongs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnSongName,
            this.trackOf,
            this.trackDuration,
            this.columnArtist,
            this.columnAlbum,
            this.columnRating,
            this.fileSize,
            this.columnCount});
			this.listViewSongs.ContextMenu = this.contextMenuListHeaders;
			this.listViewSongs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewSongs.FullRowSelect = true;
			this.listViewSongs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewSongs.Location = new System.Drawing.Point(143, 234);
			this.listViewSongs.Name = "listViewSongs";
			this.listViewSongs.Size = new System.Drawing.Size(506, 81);
			this.listViewSongs.SmallImageList = this.imageListFileTypes;
			this.listViewSongs.TabIndex = 3;
			this.listViewSongs.View = System.Windows.Forms.View.Details;
			this.listViewSongs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxArtists_KeyDown);
			this.listViewSongs.DoubleClick += new System.EventHandler(this.listViewSongs_DoubleClick);
			this.listViewSongs.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listBoxArtists_KeyUp);
			this.listViewSongs.SelectedIndexChanged += new System.EventHandler(this.listViewSongs_SelectedIndexChanged);
			// 
			// columnSongName
			// 
			this.columnSongName.Text = "Song Name";
			this.columnSongName.Width = 200;
			// 
			// trackOf
			// 
			this.trackOf.Text = "Track #";
			this.trackOf.Width = 70;
			// 
			// trackDuration
			// 
			this.trackDuration.Text = "Time";
			this.trackDuration.Width = 50;
			// 
			// columnArtist
			// 
			this.columnArtist.Text = "Artist";
			this.columnArtist.Width = 150;
			// 
			// columnAlbum
			// 
			this.columnAlbum.Text = "Album";
			this.columnAlbum.Width = 200;
			// 
			// columnRating
			// 
			this.columnRating.Text = "Rating";
			// 
			// fileSize
			// 
			this.fileSize.Text = "Size";
			this.fileSize.Width = 94;
			// 
			// columnCount
			// 
			this.columnCount.Text = "Play Count";
			this.columnCount.Width = 70;
			// 
			// contextMenuListHeaders
			// 
			this.contextMenuListHeaders.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemTrackNumber,
            this.menuItemTime,
            this.menuItemArtist,
            this.menuItemAlbum,
            this.menuItemSize,
            this.menuItemRating,
            this.menuItemPlayCount,
            this.menuItemRatingTop});
			this.contextMenuListHeaders.Popup += new System.EventHandler(this.contextMenuListHeaders_Popup);
			// 
			// menuItemTrackNumber
			// 
			this.menuItemTrackNumber.Checked = true;
			this.menuItemTrackNumber.Index = 0;
			this.menuItemTrackNumber.Text = "Track #";
			this.menuItemTrackNumber.Click += new System.EventHandler(this.menuItemTrackNumber_Click);
			// 
			// menuItemTime
			// 
			this.menuItemTime.Checked = true;
			this.menuItemTime.Index = 1;
			this.menuItemTime.Text = "Time";
			this.menuItemTime.Click += new System.EventHandler(this.menuItemTime_Click);
			// 
			// menuItemArtist
			// 
			this.menuItemArtist.Checked = true;
			this.menuItemArtist.Index = 2;
			this.menuItemArtist.Text = "Artist";
			this.menuItemArtist.Click += new System.EventHandler(this.menuItemArtist_Click);
			// 
			// menuItemAlbum
			// 
			this.menuItemAlbum.Checked = true;
			this.menuItemAlbum.Index = 3;
			this.menuItemAlbum.Text = "Album";
			this.menuItemAlbum.Click += new System.EventHandler(this.menuItemAlbum_Click);
			// 
			// menuItemSize
			// 
			this.menuItemSize.Checked = true;
			this.menuItemSize.Index = 4;
			this.menuItemSize.Text = "Size";
			this.menuItemSize.Click += new System.EventHandler(this.menuItemSize_Click);
			// 
			// menuItemRating
			// 
			this.menuItemRating.Checked = true;
			this.menuItemRating.Index = 5;
			this.menuItemRating.Text = "Rating";
			this.menuItemRating.Click += new System.EventHandler(this.menuItemRating_Click);
			// 
			// menuItemPlayCount
			// 
			this.menuItemPlayCount.Checked = true;
			this.menuItemPlayCount.Index = 6;
			this.menuItemPlayCount.Text = "Play Count";
			this.menuItemPlayCount.Click += new System.EventHandler(this.menuItemPlayCount_Click);
			// 
			// menuItemRatingTop
			// 
			this.menuItemRatingTop.Enabled = false;
			this.menuItemRatingTop.Index = 7;
			this.menuItemRatingTop.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemRatingNone,
            this.menuItemRating1,
            this.menuItemRating2,
            this.menuItemRating3,
            this.menuItemRating4,
            this.menuItemRating5});
			this.menuItemRatingTop.Text = "My Rating";
			// 
			// menuItemRatingNone
			// 
			this.menuItemRatingNone.Index = 0;
			this.menuItemRatingNone.Text = "None";
			this.menuItemRatingNone.Click += new System.EventHandler(this.menuItemRatingNone_Click);
			// 
			// menuItemRating1
			// 
			this.menuItemRating1.Index = 1;
			this.menuItemRating1.Text = "1";
			this.menuItemRating1.Click += new System.EventHandler(this.menuItemRating1_Click);
			// 
			// menuItemRating2
			// 
			this.menuItemRating2.Index = 2;
			this.menuItemRating2.Text = "2";
			this.menuItemRating2.Click += new System.EventHandler(this.menuItemRating2_Click);
			// 
			// menuItemRating3
			// 
			this.menuItemRating3.Index = 3;
			this.menuItemRating3.Text = "3";
			this.menuItemRating3.Click += new System.EventHandler(this.menuItemRating3_Click);
			// 
			// menuItemRating4
			// 
			this.menuItemRating4.Index = 4;
			this.menuItemRating4.Text = "4";
			this.menuItemRating4.Click += new System.EventHandler(this.menuItemRating4_Click);
			// 
			// menuItemRating5
			// 
			this.menuItemRating5.Index = 5;
			this.menuItemRating5.Text = "5";
			this.menuItemRating5.Click += new System.EventHandler(this.menuItemRating5_Click);
			// 
			// imageListFileTypes
			// 
			this.imageListFileTypes.ColorDepth = System.Windows.Forms.ColorDepth.Depth16Bit;
			this.imageListFileTypes.ImageSize = new System.Drawing.Size(14, 15);
			this.imageListFileTypes.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListFileTypes.ImageStream")));
			this.imageListFileTypes.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// splitterHorizontal
			// 
			this.splitterHorizontal.BackColor = System.Drawing.SystemColors.ScrollBar;
			this.splitterHorizontal.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitterHorizontal.Location = new System.Drawing.Point(143, 231);
			this.splitterHorizontal.MinExtra = 30;
			this.splitterHorizontal.MinSize = 63;
			this.splitterHorizontal.Name = "splitterHorizontal";
			this.splitterHorizontal.Size = new System.Drawing.Size(506, 3);
			this.splitterHorizontal.TabIndex = 4;
			this.splitterHorizontal.TabStop = false;
			// 
			// panelArtistAndAlbum
			// 
			this.panelArtistAndAlbum.BackColor = System.Drawing.Color.Transparent;
			this.panelArtistAndAlbum.Controls.Add(this.panelAlbums);
			this.panelArtistAndAlbum.Controls.Add(this.splitterVertical);
			this.panelArtistAndAlbum.Controls.Add(this.panelArtist);
			this.panelArtistAndAlbum.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelArtistAndAlbum.Location = new System.Drawing.Point(143, 68);
			this.panelArtistAndAlbum.Name = "panelArtistAndAlbum";
			this.panelArtistAndAlbum.Size = new System.Drawing.Size(506, 163);
			this.panelArtistAndAlbum.TabIndex = 6;
			// 
			// panelAlbums
			// 
			this.panelAlbums.BackColor = System.Drawing.Color.Transparent;
			this.panelAlbums.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelAlbums.BackgroundImage")));
			this.panelAlbums.Controls.Add(this.listBoxAlbums);
			this.panelAlbums.Controls.Add(this.label2);
			this.panelAlbums.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelAlbums.Location = new System.Drawing.Point(235, 0);
			this.panelAlbums.Name = "panelAlbums";
			this.panelAlbums.Size = new System.Drawing.Size(271, 163);
			this.panelAlbums.TabIndex = 2;
			// 
			// listBoxAlbums
			// 
			this.listBoxAlbums.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listBoxAlbums.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listBoxAlbums.IntegralHeight = false;
			this.listBoxAlbums.Location = new System.Drawing.Point(0, 16);
			this.listBoxAlbums.Name = "listBoxAlbums";
			this.listBoxAlbums.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.listBoxAlbums.Size = new System.Drawing.Size(271, 147);
			this.listBoxAlbums.TabIndex = 1;
			this.listBoxAlbums.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxArtists_KeyDown);
			this.listBoxAlbums.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listBoxArtists_KeyUp);
			this.listBoxAlbums.SelectedIndexChanged += new System.EventHandler(this.listBoxAlbums_SelectedIndexChanged);
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Dock = System.Windows.Forms.DockStyle.Top;
			this.label2.Location = new System.Drawing.Point(0, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(271, 16);
			this.label2.TabIndex = 0;
			this.label2.Text = "Albums";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// splitterVertical
			// 
			this.splitterVertical.BackColor = System.Drawing.SystemColors.ScrollBar;
			this.splitterVertical.Location = new System.Drawing.Point(232, 0);
			this.splitterVertical.Name = "splitterVertical";
			this.splitterVertical.Size = new System.Drawing.Size(3, 163);
			this.splitterVertical.TabIndex = 1;
			this.splitterVertical.TabStop = false;
			// 
			// panelArtist
			// 
			this.panelArtist.BackColor = System.Drawing.Color.Transparent;
			this.panelArtist.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelArtist.BackgroundImage")));
			this.panelArtist.Controls.Add(this.listBoxArtists);
			this.panelArtist.Controls.Add(this.label1);
			this.panelArtist.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelArtist.Location = new System.Drawing.Point(0, 0);
			this.panelArtist.Name = "panelArtist";
			this.panelArtist.Size = new System.Drawing.Size(232, 163);
			this.panelArtist.TabIndex = 0;
			// 
			// listBoxArtists
			// 
			this.listBoxArtists.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listBoxArtists.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listBoxArtists.IntegralHeight = false;
			this.listBoxArtists.Location = new System.Drawing.Point(0, 16);
			this.listBoxArtists.Name = "listBoxArtists";
			this.listBoxArtists.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.listBoxArtists.Size = new System.Drawing.Size(232, 147);
			this.listBoxArtists.TabIndex = 1;
			this.listBoxArtists.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxArtists_KeyDown);
			this.listBoxArtists.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listBoxArtists_KeyUp);
			this.listBoxArtists.SelectedIndexChanged += new System.EventHandler(this.listBoxArtists_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(232, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Artist";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// listViewPlaylists
			// 
			this.listViewPlaylists.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listViewPlaylists.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderPlaylist});
			this.listViewPlaylists.Dock = System.Windows.Forms.DockStyle.Left;
			this.listViewPlaylists.FullRowSelect = true;
			this.listViewPlaylists.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listViewPlaylists.LabelWrap = false;
			this.listViewPlaylists.Location = new System.Drawing.Point(0, 68);
			this.listViewPlaylists.Name = "listViewPlaylists";
			this.listViewPlaylists.Size = new System.Drawing.Size(136, 346);
			this.listViewPlaylists.SmallImageList = this.imageListPlaylist;
			this.listViewPlaylists.TabIndex = 2;
			this.listViewPlaylists.View = System.Windows.Forms.View.List;
			this.listViewPlaylists.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxArtists_KeyDown);
			this.listViewPlaylists.Click += new System.EventHandler(this.listViewPlaylists_Click);
			this.listViewPlaylists.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listBoxArtists_KeyUp);
			// 
			// columnHeaderPlaylist
			// 
			this.columnHeaderPlaylist.Text = "Playlist";
			// 
			// imageListPlaylist
			// 
			this.imageListPlaylist.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListPlaylist.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListPlaylist.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListPlaylist.ImageStream")));
			this.imageListPlaylist.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// pictureBoxPlayPause
			// 
			this.pictureBoxPlayPause.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxPlayPause.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxPlayPause.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxPlayPause.Image")));
			this.pictureBoxPlayPause.Location = new System.Drawing.Point(8, 5);
			this.pictureBoxPlayPause.Name = "pictureBoxPlayPause";
			this.pictureBoxPlayPause.Size = new System.Drawing.Size(41, 42);
			this.pictureBoxPlayPause.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxPlayPause.TabIndex = 0;
			this.pictureBoxPlayPause.TabStop = false;
			this.pictureBoxPlayPause.Click += new System.EventHandler(this.pictureBoxPlayPause_Click);
			this.pictureBoxPlayPause.MouseEnter += new System.EventHandler(this.pictureBoxPlayPause_MouseEnter);
			this.pictureBoxPlayPause.MouseLeave += new System.EventHandler(this.pictureBoxPlayPause_MouseLeave);
			// 
			// panelControls
			// 
			this.panelControls.BackColor = System.Drawing.Color.Transparent;
			this.panelControls.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelControls.BackgroundImage")));
			this.panelControls.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelControls.Controls.Add(this.labelBackToMusic);
			this.panelControls.Controls.Add(this.pictureBoxBackToMusic);
			this.panelControls.Controls.Add(this.pictureBoxContacts);
			this.panelControls.Controls.Add(this.labelContactsButton);
			this.panelControls.Controls.Add(this.panelCurrentlyPlaying);
			this.panelControls.Controls.Add(this.labelTransferButton);
			this.panelControls.Controls.Add(this.labelHelpButton);
			this.panelControls.Controls.Add(this.labelOptionsButton);
			this.panelControls.Controls.Add(this.labelNotesButton);
			this.panelControls.Controls.Add(this.labelSearchButton);
			this.panelControls.Controls.Add(this.labelCopyButton);
			this.panelControls.Controls.Add(this.pictureBoxNotes);
			this.panelControls.Controls.Add(this.pictureBoxHelp);
			this.panelControls.Controls.Add(this.pictureBoxSearch);
			this.panelControls.Controls.Add(this.pictureBoxITunes);
			this.panelControls.Controls.Add(this.pictureBoxOptions);
			this.panelControls.Controls.Add(this.pictureBoxNext);
			this.panelControls.Controls.Add(this.pictureBoxCopy);
			this.panelControls.Controls.Add(this.pictureBoxPlayPause);
			this.panelControls.Controls.Add(this.panelCopyProgress);
			this.panelControls.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelControls.Location = new System.Drawing.Point(0, 0);
			this.panelControls.Name = "panelControls";
			this.panelControls.Size = new System.Drawing.Size(649, 68);
			this.panelControls.TabIndex = 5;
			this.panelControls.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseUp);
			this.panelControls.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseMove);
			this.panelControls.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseDown);
			// 
			// labelBackToMusic
			// 
			this.labelBackToMusic.Location = new System.Drawing.Point(93, 46);
			this.labelBackToMusic.Name = "labelBackToMusic";
			this.labelBackToMusic.Size = new System.Drawing.Size(95, 14);
			this.labelBackToMusic.TabIndex = 22;
			this.labelBackToMusic.Text = "Back To Music";
			this.labelBackToMusic.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.labelBackToMusic.Visible = false;
			// 
			// pictureBoxBackToMusic
			// 
			this.pictureBoxBackToMusic.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxBackToMusic.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxBackToMusic.Image")));
			this.pictureBoxBackToMusic.Location = new System.Drawing.Point(120, 5);
			this.pictureBoxBackToMusic.Name = "pictureBoxBackToMusic";
			this.pictureBoxBackToMusic.Size = new System.Drawing.Size(40, 40);
			this.pictureBoxBackToMusic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxBackToMusic.TabIndex = 21;
			this.pictureBoxBackToMusic.TabStop = false;
			this.pictureBoxBackToMusic.Visible = false;
			this.pictureBoxBackToMusic.Click += new System.EventHandler(this.pictureBoxBackToMusic_Click);
			this.pictureBoxBackToMusic.MouseEnter += new System.EventHandler(this.pictureBoxBackToMusic_MouseEnter);
			this.pictureBoxBackToMusic.MouseLeave += new System.EventHandler(this.pictureBoxBackToMusic_MouseLeave);
			// 
			// pictureBoxContacts
			// 
			this.pictureBoxContacts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxContacts.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxContacts.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxContacts.Image")));
			this.pictureBoxContacts.Location = new System.Drawing.Point(471, 5);
			this.pictureBoxContacts.Name = "pictureBoxContacts";
			this.pictureBoxContacts.Size = new System.Drawing.Size(40, 40);
			this.pictureBoxContacts.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxContacts.TabIndex = 20;
			this.pictureBoxContacts.TabStop = false;
			this.pictureBoxContacts.Click += new System.EventHandler(this.pictureBoxContacts_Click);
			this.pictureBoxContacts.MouseEnter += new System.EventHandler(this.pictureBoxContacts_MouseEnter);
			this.pictureBoxContacts.MouseLeave += new System.EventHandler(this.pictureBoxContacts_MouseLeave);
			// 
			// labelContactsButton
			// 
			this.labelContactsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelContactsButton.Location = new System.Drawing.Point(466, 46);
			this.labelContactsButton.Name = "labelContactsButton";
			this.labelContactsButton.Size = new System.Drawing.Size(50, 14);
			this.labelContactsButton.TabIndex = 19;
			this.labelContactsButton.Text = "Contacts";
			this.labelContactsButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panelCurrentlyPlaying
			// 
			this.panelCurrentlyPlaying.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panelCurrentlyPlaying.BackColor = System.Drawing.Color.Transparent;
			this.panelCurrentlyPlaying.Controls.Add(this.labelArtist);
			this.panelCurrentlyPlaying.Controls.Add(this.labelTrack);
			this.panelCurrentlyPlaying.Controls.Add(this.timeSlider);
			this.panelCurrentlyPlaying.Location = new System.Drawing.Point(230, 4);
			this.panelCurrentlyPlaying.Name = "panelCurrentlyPlaying";
			this.panelCurrentlyPlaying.Size = new System.Drawing.Size(228, 58);
			this.panelCurrentlyPlaying.TabIndex = 12;
			// 
			// labelArtist
			// 
			this.labelArtist.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.labelArtist.BackColor = System.Drawing.Color.Transparent;
			this.labelArtist.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelArtist.Location = new System.Drawing.Point(13, 21);
			this.labelArtist.Name = "labelArtist";
			this.labelArtist.Size = new System.Drawing.Size(203, 14);
			this.labelArtist.TabIndex = 3;
			this.labelArtist.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.labelArtist.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseUp);
			this.labelArtist.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseMove);
			this.labelArtist.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseDown);
			// 
			// labelTrack
			// 
			this.labelTrack.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.labelTrack.BackColor = System.Drawing.Color.Transparent;
			this.labelTrack.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelTrack.Location = new System.Drawing.Point(13, 7);
			this.labelTrack.Name = "labelTrack";
			this.labelTrack.Size = new System.Drawing.Size(203, 14);
			this.labelTrack.TabIndex = 2;
			this.labelTrack.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.labelTrack.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseUp);
			this.labelTrack.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseMove);
			this.labelTrack.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseDown);
			// 
			// timeSlider
			// 
			this.timeSlider.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.timeSlider.BackColor = System.Drawing.SystemColors.ControlDark;
			this.timeSlider.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("timeSlider.BackgroundImage")));
			this.timeSlider.CurrentPosition = 0;
			this.timeSlider.Location = new System.Drawing.Point(13, 37);
			this.timeSlider.MaximumPosition = 0;
			this.timeSlider.Name = "timeSlider";
			this.timeSlider.Size = new System.Drawing.Size(202, 16);
			this.timeSlider.TabIndex = 4;
			this.timeSlider.OnSliderPositionMovedEvent += new SliderPositionMoved(this.timeSlider_OnSliderPositionMovedEvent);
			// 
			// labelTransferButton
			// 
			this.labelTransferButton.Location = new System.Drawing.Point(139, 47);
			this.labelTransferButton.Name = "labelTransferButton";
			this.labelTransferButton.Size = new System.Drawing.Size(40, 14);
			this.labelTransferButton.TabIndex = 18;
			this.labelTransferButton.Text = "iTunes";
			this.labelTransferButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelHelpButton
			// 
			this.labelHelpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelHelpButton.Location = new System.Drawing.Point(595, 46);
			this.labelHelpButton.Name = "labelHelpButton";
			this.labelHelpButton.Size = new System.Drawing.Size(39, 14);
			this.labelHelpButton.TabIndex = 17;
			this.labelHelpButton.Text = "Help";
			this.labelHelpButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelOptionsButton
			// 
			this.labelOptionsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelOptionsButton.Location = new System.Drawing.Point(550, 46);
			this.labelOptionsButton.Name = "labelOptionsButton";
			this.labelOptionsButton.Size = new System.Drawing.Size(47, 14);
			this.labelOptionsButton.TabIndex = 16;
			this.labelOptionsButton.Text = "Options";
			this.labelOptionsButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelNotesButton
			// 
			this.labelNotesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelNotesButton.Location = new System.Drawing.Point(512, 46);
			this.labelNotesButton.Name = "labelNotesButton";
			this.labelNotesButton.Size = new System.Drawing.Size(40, 14);
			this.labelNotesButton.TabIndex = 15;
			this.labelNotesButton.Text = "Notes";
			this.labelNotesButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelSearchButton
			// 
			this.labelSearchButton.Location = new System.Drawing.Point(181, 47);
			this.labelSearchButton.Name = "labelSearchButton";
			this.labelSearchButton.Size = new System.Drawing.Size(40, 14);
			this.labelSearchButton.TabIndex = 14;
			this.labelSearchButton.Text = "Search";
			this.labelSearchButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelCopyButton
			// 
			this.labelCopyButton.Location = new System.Drawing.Point(97, 47);
			this.labelCopyButton.Name = "labelCopyButton";
			this.labelCopyButton.Size = new System.Drawing.Size(40, 14);
			this.labelCopyButton.TabIndex = 13;
			this.labelCopyButton.Text = "Copy";
			this.labelCopyButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBoxNotes
			// 
			this.pictureBoxNotes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxNotes.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxNotes.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxNotes.Image")));
			this.pictureBoxNotes.Location = new System.Drawing.Point(512, 5);
			this.pictureBoxNotes.Name = "pictureBoxNotes";
			this.pictureBoxNotes.Size = new System.Drawing.Size(40, 40);
			this.pictureBoxNotes.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxNotes.TabIndex = 11;
			this.pictureBoxNotes.TabStop = false;
			this.pictureBoxNotes.Click += new System.EventHandler(this.pictureBoxNotes_Click);
			this.pictureBoxNotes.MouseEnter += new System.EventHandler(this.pictureBoxNotes_MouseEnter);
			this.pictureBoxNotes.MouseLeave += new System.EventHandler(this.pictureBoxNotes_MouseLeave);
			// 
			// pictureBoxHelp
			// 
			this.pictureBoxHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxHelp.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxHelp.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxHelp.Image")));
			this.pictureBoxHelp.Location = new System.Drawing.Point(594, 5);
			this.pictureBoxHelp.Name = "pictureBoxHelp";
			this.pictureBoxHelp.Size = new System.Drawing.Size(40, 40);
			this.pictureBoxHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxHelp.TabIndex = 10;
			this.pictureBoxHelp.TabStop = false;
			this.pictureBoxHelp.Click += new System.EventHandler(this.pictureBoxHelp_Click);
			this.pictureBoxHelp.MouseEnter += new System.EventHandler(this.pictureBoxHelp_MouseEnter);
			this.pictureBoxHelp.MouseLeave += new System.EventHandler(this.pictureBoxHelp_MouseLeave);
			// 
			// pictureBoxSearch
			// 
			this.pictureBoxSearch.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxSearch.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxSearch.Image")));
			this.pictureBoxSearch.Location = new System.Drawing.Point(181, 6);
			this.pictureBoxSearch.Name = "pictureBoxSearch";
			this.pictureBoxSearch.Size = new System.Drawing.Size(40, 40);
			this.pictureBoxSearch.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxSearch.TabIndex = 9;
			this.pictureBoxSearch.TabStop = false;
			this.pictureBoxSearch.Click += new System.EventHandler(this.pictureBoxSearch_Click);
			this.pictureBoxSearch.MouseEnter += new System.EventHandler(this.pictureBoxSearch_MouseEnter);
			this.pictureBoxSearch.MouseLeave += new System.EventHandler(this.pictureBoxSearch_MouseLeave);
			// 
			// pictureBoxITunes
			// 
			this.pictureBoxITunes.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxITunes.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxITunes.Image")));
			this.pictureBoxITunes.Location = new System.Drawing.Point(139, 5);
			this.pictureBoxITunes.Name = "pictureBoxITunes";
			this.pictureBoxITunes.Size = new System.Drawing.Size(41, 43);
			this.pictureBoxITunes.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxITunes.TabIndex = 8;
			this.pictureBoxITunes.TabStop = false;
			this.pictureBoxITunes.Click += new System.EventHandler(this.pictureBoxITunes_Click);
			this.pictureBoxITunes.MouseEnter += new System.EventHandler(this.pictureBoxITunes_MouseEnter);
			this.pictureBoxITunes.MouseLeave += new System.EventHandler(this.pictureBoxITunes_MouseLeave);
			// 
			// pictureBoxOptions
			// 
			this.pictureBoxOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxOptions.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxOptions.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxOptions.Image")));
			this.pictureBoxOptions.Location = new System.Drawing.Point(553, 5);
			this.pictureBoxOptions.Name = "pictureBoxOptions";
			this.pictureBoxOptions.Size = new System.Drawing.Size(40, 40);
			this.pictureBoxOptions.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxOptions.TabIndex = 5;
			this.pictureBoxOptions.TabStop = false;
			this.pictureBoxOptions.Click += new System.EventHandler(this.pictureBoxOptions_Click);
			this.pictureBoxOptions.MouseEnter += new System.EventHandler(this.pictureBoxOptions_MouseEnter);
			this.pictureBoxOptions.MouseLeave += new System.EventHandler(this.pictureBoxOptions_MouseLeave);
			// 
			// pictureBoxNext
			// 
			this.pictureBoxNext.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxNext.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxNext.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxNext.Image")));
			this.pictureBoxNext.Location = new System.Drawing.Point(49, 11);
			this.pictureBoxNext.Name = "pictureBoxNext";
			this.pictureBoxNext.Size = new System.Drawing.Size(32, 31);
			this.pictureBoxNext.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxNext.TabIndex = 4;
			this.pictureBoxNext.TabStop = false;
			this.pictureBoxNext.Click += new System.EventHandler(this.pictureBoxNext_Click);
			this.pictureBoxNext.MouseEnter += new System.EventHandler(this.pictureBoxNext_MouseEnter);
			this.pictureBoxNext.MouseLeave += new System.EventHandler(this.pictureBoxNext_MouseLeave);
			// 
			// pictureBoxCopy
			// 
			this.pictureBoxCopy.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxCopy.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxCopy.Image")));
			this.pictureBoxCopy.Location = new System.Drawing.Point(97, 5);
			this.pictureBoxCopy.Name = "pictureBoxCopy";
			this.pictureBoxCopy.Size = new System.Drawing.Size(41, 43);
			this.pictureBoxCopy.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxCopy.TabIndex = 1;
			this.pictureBoxCopy.TabStop = false;
			this.pictureBoxCopy.Click += new System.EventHandler(this.pictureBoxCopy_Click);
			this.pictureBoxCopy.MouseEnter += new System.EventHandler(this.pictureBoxCopy_MouseEnter);
			this.pictureBoxCopy.MouseLeave += new System.EventHandler(this.pictureBoxCopy_MouseLeave);
			// 
			// panelCopyProgress
			// 
			this.panelCopyProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panelCopyProgress.Controls.Add(this.progressBarCopy);
			this.panelCopyProgress.Controls.Add(this.labelCurrentCopy);
			this.panelCopyProgress.Location = new System.Drawing.Point(228, 3);
			this.panelCopyProgress.Name = "panelCopyProgress";
			this.panelCopyProgress.Size = new System.Drawing.Size(233, 59);
			this.panelCopyProgress.TabIndex = 6;
			this.panelCopyProgress.Visible = false;
			// 
			// progressBarCopy
			// 
			this.progressBarCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.progressBarCopy.Location = new System.Drawing.Point(14, 31);
			this.progressBarCopy.Name = "progressBarCopy";
			this.progressBarCopy.Size = new System.Drawing.Size(205, 12);
			this.progressBarCopy.Step = 1;
			this.progressBarCopy.TabIndex = 8;
			// 
			// labelCurrentCopy
			// 
			this.labelCurrentCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.labelCurrentCopy.Location = new System.Drawing.Point(14, 15);
			this.labelCurrentCopy.Name = "labelCurrentCopy";
			this.labelCurrentCopy.Size = new System.Drawing.Size(205, 14);
			this.labelCurrentCopy.TabIndex = 9;
			this.labelCurrentCopy.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelStatus
			// 
			this.labelStatus.BackColor = System.Drawing.Color.Transparent;
			this.labelStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.labelStatus.Location = new System.Drawing.Point(0, 414);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(649, 16);
			this.labelStatus.TabIndex = 7;
			this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.labelStatus.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseUp);
			this.labelStatus.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseMove);
			this.labelStatus.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseDown);
			// 
			// timerStartUp
			// 
			this.timerStartUp.Interval = 1000;
			this.timerStartUp.Tick += new System.EventHandler(this.timerStartUp_Tick);
			// 
			// toolTip
			// 
			this.toolTip.AutoPopDelay = 5000;
			this.toolTip.InitialDelay = 500;
			this.toolTip.ReshowDelay = 100;
			// 
			// labelDemo
			// 
			this.labelDemo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelDemo.BackColor = System.Drawing.Color.Tomato;
			this.labelDemo.Cursor = System.Windows.Forms.Cursors.Hand;
			this.labelDemo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelDemo.Location = new System.Drawing.Point(-1, 415);
			this.labelDemo.Name = "labelDemo";
			this.labelDemo.Size = new System.Drawing.Size(198, 16);
			this.labelDemo.TabIndex = 8;
			this.labelDemo.Text = "Click Here To Purchase Full Version";
			this.labelDemo.Visible = false;
			this.labelDemo.Click += new System.EventHandler(this.labelDemo_Click);
			this.labelDemo.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseUp);
			this.labelDemo.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseMove);
			this.labelDemo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseDown);
			// 
			// timerDBChangedCheck
			// 
			this.timerDBChangedCheck.Interval = 15000;
			this.timerDBChangedCheck.Tick += new System.EventHandler(this.timerDBChangedCheck_Tick);
			// 
			// splitterPlaylist
			// 
			this.splitterPlaylist.BackColor = System.Drawing.Color.Silver;
			this.splitterPlaylist.Location = new System.Drawing.Point(136, 68);
			this.splitterPlaylist.MinSize = 0;
			this.splitterPlaylist.Name = "splitterPlaylist";
			this.splitterPlaylist.Size = new System.Drawing.Size(7, 346);
			this.splitterPlaylist.TabIndex = 0;
			this.splitterPlaylist.TabStop = false;
			this.splitterPlaylist.Move += new System.EventHandler(this.splitterPlaylist_Move);
			// 
			// timerSlideProgress
			// 
			this.timerSlideProgress.Interval = 1000;
			this.timerSlideProgress.Tick += new System.EventHandler(this.timerSlideProgress_Tick);
			// 
			// timerNextPlaylistTransfer
			// 
			this.timerNextPlaylistTransfer.Interval = 500;
			this.timerNextPlaylistTransfer.Tick += new System.EventHandler(this.timerNextPlaylistTransfer_Tick);
			// 
			// timerControlDisabled
			// 
			this.timerControlDisabled.Interval = 700;
			this.timerControlDisabled.Tick += new System.EventHandler(this.timerControlDisabled_Tick);
			// 
			// imageListStars
			// 
			this.imageListStars.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListStars.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListStars.ImageStream")));
			this.imageListStars.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// richTextBoxPodcastNotes
			// 
			this.richTextBoxPodcastNotes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.richTextBoxPodcastNotes.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.richTextBoxPodcastNotes.Location = new System.Drawing.Point(143, 318);
			this.richTextBoxPodcastNotes.Name = "richTextBoxPodcastNotes";
			this.richTextBoxPodcastNotes.ReadOnly = true;
			this.richTextBoxPodcastNotes.Size = new System.Drawing.Size(506, 96);
			this.richTextBoxPodcastNotes.TabIndex = 9;
			this.richTextBoxPodcastNotes.Text = "Podcast Show Note";
			this.richTextBoxPodcastNotes.Visible = false;
			this.richTextBoxPodcastNotes.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.richTextBoxPodcastNotes_LinkClicked);
			// 
			// splitterPodcastNotes
			// 
			this.splitterPodcastNotes.BackColor = System.Drawing.SystemColors.ScrollBar;
			this.splitterPodcastNotes.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitterPodcastNotes.Location = new System.Drawing.Point(143, 315);
			this.splitterPodcastNotes.MinExtra = 150;
			this.splitterPodcastNotes.Name = "splitterPodcastNotes";
			this.splitterPodcastNotes.Size = new System.Drawing.Size(506, 3);
			this.splitterPodcastNotes.TabIndex = 10;
			this.splitterPodcastNotes.TabStop = false;
			this.splitterPodcastNotes.Visible = false;
			// 
			// timerNextCopyListCheck
			// 
			this.timerNextCopyListCheck.Interval = 500;
			this.timerNextCopyListCheck.Tick += new System.EventHandler(this.timerNextCopyListCheck_Tick);
			// 
			// listings
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.Silver;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(649, 430);
			this.Controls.Add(this.labelDemo);
			this.Controls.Add(this.listViewSongs);
			this.Controls.Add(this.splitterPodcastNotes);
			this.Controls.Add(this.richTextBoxPodcastNotes);
			this.Controls.Add(this.splitterHorizontal);
			this.Controls.Add(this.panelArtistAndAlbum);
			this.Controls.Add(this.splitterPlaylist);
			this.Controls.Add(this.listViewPlaylists);
			this.Controls.Add(this.panelControls);
			this.Controls.Add(this.labelStatus);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(520, 455);
			this.Name = "listings";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "dalroTix";
			this.Resize += new System.EventHandler(this.listings_Resize);
			this.panelArtistAndAlbum.ResumeLayout(false);
			this.panelAlbums.ResumeLayout(false);
			this.panelArtist.ResumeLayout(false);
			this.panelControls.ResumeLayout(false);
			this.panelCurrentlyPlaying.ResumeLayout(false);
			this.panelCopyProgress.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		/// <summary>
		/// Fills the artist list and playlist list from iTunesDB and then selects "All" artists.
		/// That selection raises listBoxArtists_SelectedIndexChanged, which loads the albums and
		/// songs.
		/// </summary>
		private void InitialListDisplay()
		{
            listBoxArtists.Items.AddRange(iTunesDB.ListArtists().ToArray());

            // The artists are already in listBoxArtists by this point. On failure, the "All" row and the
            // playlists are not added.
            if (!CheckAndDisplayiPodStatus()) return;

            // With no artists, neither the Library row nor the playlists are added.
            if (listBoxArtists.Items.Count > 0)
            {
            
                // Image 1 marks Library, image 0 marks ordinary playlists and image 2 marks
                // Podcasts. Podcasts is inserted at index 1, right under Library, whatever order
                // GetPlaylists returns.
                ListViewItem lviLibrary = new ListViewItem("Library", 1);
                listViewPlaylists.Items.Add(lviLibrary);
                // The "All" row is inserted after counting, so the count leaves it out. For
                // example, 12 artists give "All (12 Artists)". Index 0 of listBoxArtists means "all
                // artists" throughout this form.
                listBoxArtists.Items.Insert(0, "All (" + listBoxArtists.Items.Count.ToString() + " Artists)");
                labelStatus.Text = "";
                // The single column is kept 10 pixels narrower than the list.
                // splitterPlaylist_Move does the same when the list is resized.
                listViewPlaylists.Columns[0].Width = listViewPlaylists.Width - 10;

                foreach (string str1 in iTunesDB.GetPlaylists().ToArray())
                {
                    ListViewItem lvi1 = new ListViewItem(str1, 0);
                    if (lvi1.Text == "Podcasts")
                    {
                        lvi1.ImageIndex = 2;
                        listViewPlaylists.Items.Insert(1, lvi1);             
                    }
                    else
                    {
                        listViewPlaylists.Items.Add(lvi1);             
                    }
                }

            }

			// Setting SelectedIndex raises the selection handler, which needs the iPod connected
			// to query it.
			if (iTunesDB.iPodStillConnected() && listBoxArtists.Items.Count!=0)
				listBoxArtists.SelectedIndex = 0;

			panelCurrentlyPlaying.Visible = false;
			timeSlider.Visible = true;

		}

		/// <summary>
		/// Empties all four lists. Callers use it before the database is read again.
		/// </summary>
		private void ClearAllLists()
		{
			listBoxArtists.Items.Clear();
			listBoxAlbums.Items.Clear();
			listViewPlaylists.Items.Clear();
			listViewSongs.Items.Clear();
		}

		/// <summary>
		/// Rebuilds the album list and _songsToList for the selected artists. Index 0 ("All")
		/// passes null to iTunesDB, which stands for every artist; otherwise each selected artist
		/// is queried in turn. Album lists from several artists are appended one after another
		/// without merging, so an album name shared by two artists appears twice.
		/// </summary>
		private void listBoxArtists_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			listBoxAlbums.Items.Clear();

			ArrayList artists = new ArrayList();
			ArrayList albums = new ArrayList();
			_songsToList.Clear();
			
			if (listBoxArtists.SelectedIndices.Contains(0))
			{
				albums.AddRange(iTunesDB.ListAlbumsByArtist(null));
				_songsToList.AddRange(iTunesDB.ListTracksWithDetail(null,null));
			}
			else
			{
				artists.AddRange(listBoxArtists.SelectedItems);
				foreach (object o in listBoxArtists.SelectedItems)
				{
					albums.AddRange(iTunesDB.ListAlbumsByArtist(o.ToString()));
					_songsToList.AddRange(iTunesDB.ListTracksWithDetail(null,o.ToString()));
				}
			}

			if (listBoxArtists.SelectedIndex==0 && _isPlaylist==false )
				_isAllArtists = true;
			else
				_isAllArtists = false;


			
			listBoxAlbums.Items.AddRange(albums.ToArray());
			// The "All" row is inserted after counting, so 3 albums give "All (3 Albums)" and the
			// count leaves that row out.
			listBoxAlbums.Items.Insert(0, "All (" + albums.Count.ToString() + " Albums)");


			if (listBoxArtists.SelectedItems.Contains(0))
				listBoxAlbums.SelectedItem = 0;
			else
				UpdateSongList();


			this.Cursor = Cursors.Default;

			// The rebuilt rows have lost the speaker icon, so it is put back on the playing song
			// if that song is listed.
			setSpeaker();

		}

		/// <summary>
		/// Rebuilds _songsToList from the album and artist selections. With "All" albums or no
		/// album selected, tracks come by artist only. Otherwise every selected album is paired
		/// with every selected artist, so 2 albums and 3 artists make 6 queries.
		/// </summary>
		private void listBoxAlbums_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
		
			_selectedTotalSize = 0;
			_selectedTotalDuration = 0;

			_songsToList.Clear();

			ArrayList artists = new ArrayList();
			if (listBoxArtists.SelectedIndices.Contains(0))
				artists.AddRange(listBoxArtists.Items);
			else
				artists.AddRange(listBoxArtists.SelectedItems);

			// The list cleared above is replaced with a fresh one before it is filled.
			_songsToList = new ArrayList();
			

            if (listBoxAlbums.SelectedIndices.Contains(0) || listBoxAlbums.SelectedItems.Count == 0)
            {
                if (listBoxArtists.SelectedIndices.Contains(0))
                {
                    _isAllArtists = true;
                    _songsToList.AddRange(iTunesDB.ListTracksWithDetail(null, null));
                }
                else
                {
                    foreach (string artist in artists)
                    {
                        _songsToList.AddRange(iTunesDB.ListTracksWithDetail(null, artist));
                    }
                }
            }
            else
            {
                _isAllArtists = false;
                foreach (object album in listBoxAlbums.SelectedItems)
                {
                    foreach (string artist in artists)
                    {
                        _songsToList.AddRange(iTunesDB.ListTracksWithDetail(album.ToString(), artist));
                    }
                }
            }
			UpdateSongList();

        
			this.Cursor = Cursors.Default;
			setSpeaker();
		}

		/// <summary>
		/// Renders _songsToList into listViewSongs and totals the songs' size and duration in the
		/// status line. An empty source leaves the list and status blank. Each row gets its data by
		/// column heading through GetColumnIndex, so removed columns are skipped and moved ones
		/// still line up.
		/// </summary>
		private void UpdateSongList()
		{
			labelStatus.Text = "";
			listViewSongs.Items.Clear();
			listRowColorBlue = false;
			_selectedTotalSize = 0;
			_selectedTotalDuration = 0;

			if (_songsToList.Count == 0)
				return;

			// Library views are ordered by track number through CSongListComparer; playlists keep
			// the order iTunesDB returned.
			if (!_isPlaylist)
			{
				IComparer sorter = new CSongListComparer();
				_songsToList.Sort( sorter);
			}

			foreach (s_mhltData msd in _songsToList)
			{
				// Row texts are placed by column position, which is why every column toggle
				// rebuilds the whole list.
				string[] lvItem = new string[listViewSongs.Columns.Count];

				int col;

				if ((col = GetColumnIndex("Song Name")) != -1)
					lvItem[col] = msd.track_name;
				if ((col = GetColumnIndex("Track #")) != -1)
					lvItem[col] = msd.track_number+" of "+msd.total_track_number;
				if ((col = GetColumnIndex("Time")) != -1)
					lvItem[col] = Utilities.ConvertToTime((int)msd.duration);
				if ((col = GetColumnIndex("Artist")) != -1)
					lvItem[col] = msd.artist;
				if ((col = GetColumnIndex("Album")) != -1)
					lvItem[col] = msd.album;
				if ((col = GetColumnIndex("Size")) != -1)
					lvItem[col] = Utilities.formatFileSize(msd.file_size);

				if ((col = GetColumnIndex("Rating")) != -1)
					lvItem[col] = Utilities.formatRating(PlayCounts.GetRating((int)msd.songIndex));
				if ((col = GetColumnIndex("Play Count")) != -1)
				{
					// Songs never played are left with an empty cell rather than showing 0.
					if(msd.playCount>0)
						lvItem[col] = (iTunesDB.GetPlayCountTotal((int)msd.songIndex)).ToString();
				}

				ListViewItem lvi = new ListViewItem(lvItem);
				// Image 0 marks a protected track and 3 any other. 4 marks an unplayed podcast and
				// replaces either. Indexes 1 and 2 are left for the playing and paused speaker.
				if (msd.trackProtection)
					lvi.ImageIndex = 0;
				else
					lvi.ImageIndex = 3;

				if (msd.playCount==0 && msd.IsPodcast)
					lvi.ImageIndex = 4;

				_selectedTotalSize += msd.file_size;
				_selectedTotalDuration += msd.duration;

				lvi.BackColor = GetBackColor();
				// The record stays on the row. Copying, playing, rating and the podcast notes all
				// read it back from Tag.
				lvi.Tag = msd;
			
				listViewSongs.Items.Add(lvi);
			}

			labelStatus.Text = listViewSongs.Items.Count+" Songs, "+Utilities.formatTime(_selectedTotalDuration)+", "+Utilities.formatFileSize(_selectedTotalSize);

		}

		/// <summary>
		/// Shows the count, duration and size of the selected rows. For example, 2 of 12 songs
		/// selected gives "2 of 12 songs selected, ..." with formatted totals. When the first
		/// selected row is a podcast, its link and notes are written into the notes box; any other
		/// song hides that box.
		/// </summary>
		private void listViewSongs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			_selectedTotalSize = 0;
			_selectedTotalDuration = 0;

			if (listViewSongs.SelectedItems.Count != 0)
			{
				foreach (ListViewItem lvi in listViewSongs.SelectedItems)
				{
					_selectedTotalSize += ((s_mhltData)lvi.Tag).file_size;
					_selectedTotalDuration += ((s_mhltData)lvi.Tag).duration;
				}
			
				labelStatus.Text = listViewSongs.SelectedItems.Count+" of "+listViewSongs.Items.Count+" songs selected, "+Utilities.formatTime(_selectedTotalDuration)+", "+Utilities.formatFileSize(_selectedTotalSize);
				labelStatus.Refresh();

				ListViewItem lvi0 = listViewSongs.SelectedItems[0];

				if (((s_mhltData)lvi0.Tag).IsPodcast)
				{
					if (!richTextBoxPodcastNotes.Visible)
						ShowPodcastShowNotes();

					richTextBoxPodcastNotes.Clear();

					Font f1 = new Font(this.Font.FontFamily, 8.0F, FontStyle.Bold);
					Font f2 = new Font(this.Font.FontFamily, 8.0F, FontStyle.Regular);
					Font f4 = new Font(this.Font.FontFamily, 10.0F, FontStyle.Bold);


					// Each heading is appended after switching SelectionFont to the bold 10 pt
					// font, and its body after switching to the regular 8 pt one.
					if (((s_mhltData)lvi0.Tag).podcastShowURL != null)
					{
						richTextBoxPodcastNotes.SelectionFont = f4;
						richTextBoxPodcastNotes.AppendText("Show Link\r\n");
						richTextBoxPodcastNotes.SelectionFont = f2;
						richTextBoxPodcastNotes.AppendText(((s_mhltData)lvi0.Tag).podcastShowURL+"\r\n\r\n");
					}
					if (((s_mhltData)lvi0.Tag).podcastShownote != null)
					{
						richTextBoxPodcastNotes.SelectionFont = f4;
						richTextBoxPodcastNotes.AppendText("Show Notes\r\n");
						richTextBoxPodcastNotes.SelectionFont = f2;
						richTextBoxPodcastNotes.AppendText(((s_mhltData)lvi0.Tag).podcastShownote);
					}
					
				}
				else
				{
					HidePodcastShowNotes();
				}
			}
			else
			{
				labelStatus.Text = "";
				labelStatus.Refresh();
			}
		}

		/// <summary>
		/// Toggles before returning, so after UpdateSongList resets the flag the rows run
		/// AliceBlue, White, AliceBlue and so on.
		/// </summary>
		private Color GetBackColor()
		{
			listRowColorBlue = !listRowColorBlue;

			if (listRowColorBlue)
				return Color.AliceBlue;
			return Color.White;
		}

		/// <summary>
		/// Takes the speaker icon off the current song's row and puts back the image it had when
		/// queued. Only rows showing icon 1 or 2 change. If nothing is left in the queue, the
		/// now-playing panel and slider are reset too.
		/// </summary>
		private void clearSpeaker()
		{
			foreach ( ListViewItem lvi in listViewSongs.Items)
			{
				// lvi.Text is column 0, which is the song name because re-added columns go in at
				// index 1.
				if (lvi.Text== m_currentPlaying.song )
					if (((s_mhltData)lvi.Tag).album== m_currentPlaying.album)
						if (lvi.ImageIndex==1 || lvi.ImageIndex==2)
							lvi.ImageIndex = m_currentPlaying.imageindex;
			}
			if (m_selectedSongs.Count == 0)
			{
				labelTrack.Text = "";
				labelArtist.Text = "";
				m_currentPlaying.album = "";
				m_currentPlaying.artist= "";
				m_currentPlaying.song= "";
				panelCurrentlyPlaying.Visible = false;
				timerSlideProgress.Enabled = false;
				timeSlider.CurrentPosition = 0;
				timeSlider.MaximumPosition = 0;
			}
		}

		/// <summary>
		/// Marks the current song's row with icon 1 and fills the now-playing panel. The panel is
		/// shown only while playing and while a song name is set.
		/// </summary>
		private void setSpeaker()
		{
			foreach ( ListViewItem lvi in listViewSongs.Items)
			{
				if (lvi.Text== m_currentPlaying.song )
					if (((s_mhltData)lvi.Tag).album== m_currentPlaying.album)
						lvi.ImageIndex=1;
			}

			if (m_playing && m_currentPlaying.song!="")
			{
				labelArtist.ForeColor = Color.Black;
				labelArtist.Text =  m_currentPlaying.artist; 
				labelTrack.Text = m_currentPlaying.song; 
				timeSlider.Enabled = true;
				timerSlideProgress.Enabled = true;
				this.panelCurrentlyPlaying.Visible = true;
			}

		}
		
		/// <summary>
		/// Paused state: the row gets icon 2, and the slider and its timer stop.
		/// </summary>
		private void setSpeakerMute()
		{
			foreach ( ListViewItem lvi in listViewSongs.Items)
			{
				if (lvi.Text== m_currentPlaying.song )
					if (((s_mhltData)lvi.Tag).album== m_currentPlaying.album)
						lvi.ImageIndex=2;
			}
			timeSlider.Enabled = false;
			timerSlideProgress.Enabled = false;
		}

		/// <summary>
		/// Finds a column by its header text and returns its present position, or -1 when that
		/// column is hidden.
		/// </summary>
		private int GetColumnIndex(string columnHeading)
		{
			foreach ( ColumnHeader c in listViewSongs.Columns)
				if (c.Text.Equals(columnHeading))
					return c.Index;

			return -1;
		}

		/// <summary>
		/// Hides or shows the Track # column and rebuilds the rows. The menu item is reached as
		/// MenuItems[0], so the designer's item order must stay as it is. If the column is already
		/// missing while checked, nothing changes.
		/// </summary>
		private void menuItemTrackNumber_Click(object sender, System.EventArgs e)
		{
			if (contextMenuListHeaders.MenuItems[0].Checked)
			{
				int col = GetColumnIndex("Track #");
				if (col==-1)
					return;

				contextMenuListHeaders.MenuItems[0].Checked = false;
				listViewSongs.Columns.RemoveAt(col);
				UpdateSongList();
			}
			else
			{
				contextMenuListHeaders.MenuItems[0].Checked = true;
				// A column added back goes in at index 1. The rows are rebuilt either way, because
				// each row's texts are placed by column position.
				listViewSongs.Columns.Insert(1, "Track #", 65, HorizontalAlignment.Left);
				UpdateSongList();
			}
			setSpeaker();
		}

		/// <summary>
		/// Same toggle as Track #, for the Time column at menu index 1.
		/// </summary>
		private void menuItemTime_Click(object sender, System.EventArgs e)
		{
			if (contextMenuListHeaders.MenuItems[1].Checked)
			{
				int col = GetColumnIndex("Time");
				if (col==-1)
					return;

				contextMenuListHeaders.MenuItems[1].Checked = false;
				listViewSongs.Columns.RemoveAt(col);
				UpdateSongList();
			}
			else
			{
				contextMenuListHeaders.MenuItems[1].Checked = true;
				listViewSongs.Columns.Insert(1, "Time", 100, HorizontalAlignment.Left);
				UpdateSongList();
			}
			setSpeaker();
		}

		/// <summary>
		/// Same toggle, for the Artist column at menu index 2.
		/// </summary>
		private void menuItemArtist_Click(object sender, System.EventArgs e)
		{
			if (contextMenuListHeaders.MenuItems[2].Checked)
			{
				int col = GetColumnIndex("Artist");
				if (col==-1)
					return;

				contextMenuListHeaders.MenuItems[2].Checked = false;
				listViewSongs.Columns.RemoveAt(col);
				UpdateSongList();
			
			}
			else
			{
				contextMenuListHeaders.MenuItems[2].Checked = true;
				listViewSongs.Columns.Insert(1, "Artist", 200, HorizontalAlignment.Left);
				UpdateSongList();
			}
			setSpeaker();
		}

		/// <summary>
		/// Same toggle, for the Album column at menu index 3.
		/// </summary>
		private void menuItemAlbum_Click(object sender, System.EventArgs e)
		{
			if (contextMenuListHeaders.MenuItems[3].Checked)
			{
				int col = GetColumnIndex("Album");
				if (col==-1)
					return;

				contextMenuListHeaders.MenuItems[3].Checked = false;
				listViewSongs.Columns.RemoveAt(col);			
				UpdateSongList();
			}
			else
			{
				contextMenuListHeaders.MenuItems[3].Checked = true;
				listViewSongs.Columns.Insert(1, "Album", 200, HorizontalAlignment.Left);
				UpdateSongList();
			}		
			setSpeaker();
		}

		/// <summary>
		/// Same toggle, for the Rating column at menu index 5.
		/// </summary>
		private void menuItemRating_Click(object sender, System.EventArgs e)
		{
			if (contextMenuListHeaders.MenuItems[5].Checked)
			{
				int col = GetColumnIndex("Rating");
				if (col==-1)
					return;

				contextMenuListHeaders.MenuItems[5].Checked = false;
				listViewSongs.Columns.RemoveAt(col);			
				UpdateSongList();
			}
			else
			{
				contextMenuListHeaders.MenuItems[5].Checked = true;
				listViewSongs.Columns.Insert(1, "Rating", 100, HorizontalAlignment.Left);
				UpdateSongList();
			}		
			setSpeaker();
		}

		/// <summary>
		/// Same toggle, for the Play Count column at menu index 6.
		/// </summary>
		private void menuItemPlayCount_Click(object sender, System.EventArgs e)
		{
			if (contextMenuListHeaders.MenuItems[6].Checked)
			{
				int col = GetColumnIndex("Play Count");
				if (col==-1)
					return;

				contextMenuListHeaders.MenuItems[6].Checked = false;
				listViewSongs.Columns.RemoveAt(col);			
				UpdateSongList();
			}
			else
			{
				contextMenuListHeaders.MenuItems[6].Checked = true;
				listViewSongs.Columns.Insert(1, "Play Count", 70, HorizontalAlignment.Left);
				UpdateSongList();
			}		
			setSpeaker();
		}
		
		/// <summary>
		/// Same toggle, for the Size column at menu index 4.
		/// </summary>
		private void menuItemSize_Click(object sender, System.EventArgs e)
		{
			if (contextMenuListHeaders.MenuItems[4].Checked)
			{
				int col = GetColumnIndex("Size");
				if (col==-1)
					return;

				contextMenuListHeaders.MenuItems[4].Checked = false;
				listViewSongs.Columns.RemoveAt(col);
				UpdateSongList();
			
			}
			else
			{
				contextMenuListHeaders.MenuItems[4].Checked = true;
				listViewSongs.Columns.Insert(1, "Size", 85, HorizontalAlignment.Left);
				UpdateSongList();
			}
			setSpeaker();
		}

		/// <summary>
		/// The My Rating submenu acts on the selected rows, so it is enabled only while a row is
		/// selected.
		/// </summary>
		private void contextMenuListHeaders_Popup(object sender, System.EventArgs e)
		{
			if (listViewSongs.SelectedItems.Count>0)
				menuItemRatingTop.Enabled = true;
			else
				menuItemRatingTop.Enabled = false;
		}

		/// <summary>
		/// Ratings are passed as 20 per star: 1 star is 20 and 5 stars are 100, with 0 for none.
		/// </summary>
		private void menuItemRating2_Click(object sender, System.EventArgs e)
		{
			UpdateSongRating(40);
		}

		private void menuItemRating1_Click(object sender, System.EventArgs e)
		{
			UpdateSongRating(20);
		}

		private void menuItemRating3_Click(object sender, System.EventArgs e)
		{
			UpdateSongRating(60);
		}

		private void menuItemRating4_Click(object sender, System.EventArgs e)
		{
			UpdateSongRating(80);
		}
		
		private void menuItemRating5_Click(object sender, System.EventArgs e)
		{
			UpdateSongRating(100);
		}
		private void menuItemRatingNone_Click(object sender, System.EventArgs e)
		{
			UpdateSongRating(0);
		}

		/// <summary>
		/// Stores the rating for every selected song in both PlayCounts and iTunesDB's temporary
		/// ratings, and refreshes the Rating cell if that column is shown. The play count file is
		/// written once, after the loop.
		/// </summary>
		private void UpdateSongRating(int rating)
		{
			if (listViewSongs.SelectedItems.Count<1)
				return;

			int col = GetColumnIndex("Rating");
			
			foreach ( ListViewItem lvi in listViewSongs.SelectedItems)
			{
				uint uiSongIndex = ((s_mhltData)lvi.Tag).songIndex;
				PlayCounts.SetSongRating((int)uiSongIndex, rating);
				iTunesDB.UpdateTemporaryRating((int)uiSongIndex,rating);
				if (col!=-1)
					lvi.SubItems[col].Text = Utilities.formatRating((uint)rating);
			}

			PlayCounts.WritePlayCountFile();
		}

		/// <summary>
		/// True when some row carries the playing or paused speaker icon, meaning the current song
		/// is in the list shown.
		/// </summary>
		private bool IsCurrentVisible()
		{
			foreach ( ListViewItem lvi in listViewSongs.Items)
			{
				if (lvi.ImageIndex==1 || lvi.ImageIndex==2)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Switches the top panel back from the search bar to the artist and album lists. It takes
		/// half the height below the controls: a 430-high client area with controls ending at 68
		/// gives 181.
		/// </summary>
		private void DisplayArtistAlbumLists()
		{
			splitterHorizontal.Enabled = true;
			splitterHorizontal.Visible = true;
			panelArtist.Visible = true;
			panelAlbums.Visible = true;
			_searchBar.Visible = false;

			panelArtistAndAlbum.Height = (ClientRectangle.Height-panelControls.Bottom)/2;
		}

		/// <summary>
		/// Fills list with the tracks to copy or transfer, choosing by priority. Selected songs
		/// come first, then search results, then the listed songs when Library or no playlist is
		/// selected, and otherwise each selected playlist. In trial mode it returns false and shows
		/// the limit dialog when the job would pass COPY_LIMIT. Otherwise it charges the job to the
		/// saved count at once.
		/// </summary>
		private bool SelectedLists(ref CopyList list)
		{
			if ( listViewSongs.SelectedItems.Count > 0)
			{
				// copy selected song only
				sCopyLists copyList = new sCopyLists("Library");
				foreach ( ListViewItem lvi in listViewSongs.SelectedItems)
					copyList.memberTrackDetails.Enqueue((s_mhltData)lvi.Tag);
				list.AddList(copyList);
			}
			else if (_searchBar.Visible)
			{
				string tmpPlaylistName;
				if (optForm.SaveSearchResultsAsPlaylist)
				{
					// The search text becomes the playlist name with its first letter upper-cased,
					// so "rock" becomes "Rock".
					tmpPlaylistName = _searchBar.Criteria.Substring(0,1).ToUpper();
					tmpPlaylistName += _searchBar.Criteria.Substring(1,_searchBar.Criteria.Length-1);
				}
				else
					tmpPlaylistName = "Library";

				sCopyLists copyList = new sCopyLists(tmpPlaylistName);
				foreach ( ListViewItem lvi in listViewSongs.Items)
					copyList.memberTrackDetails.Enqueue((s_mhltData)lvi.Tag);
				list.AddList(copyList);
			}
			else if ( listViewPlaylists.SelectedItems.Count == 0 || listViewPlaylists.SelectedItems.Contains(listViewPlaylists.Items[0]))
			{
                string strSelectedPlaylistName;
                if (listViewPlaylists.SelectedItems.Count == 0)
                    strSelectedPlaylistName = "Library";
                else
                    strSelectedPlaylistName = listViewPlaylists.SelectedItems[0].Text;

                // copy visible song
                sCopyLists copyList = new sCopyLists(strSelectedPlaylistName);

                foreach (ListViewItem lvi in listViewSongs.Items)
                    copyList.memberTrackDetails.Enqueue((s_mhltData)lvi.Tag);
                list.AddList(copyList);
            }
            else if (listViewSongs.SelectedItems.Count == 0)  //nothing selected in songs list view
            {
                foreach (ListViewItem selectedItem in listViewPlaylists.SelectedItems)
				{
                    // copy selected playlist only
                    if (selectedItem.Text == "Library")
                        continue ;

                    string tmpPlaylistName;

					// With SavePlaylistsAsArtistAlbum on, playlist tracks are packed under the
					// name "Library", the same name used for library copies.
					if (optForm.SavePlaylistsAsArtistAlbum)
						tmpPlaylistName = "Library";
					else
						tmpPlaylistName = selectedItem.Text;


					sCopyLists copyList = new sCopyLists(tmpPlaylistName);
					foreach (s_mhltData track in iTunesDB.ListTracksWithDetail(selectedItem.Text))
						copyList.memberTrackDetails.Enqueue(track);
					list.AddList(copyList);

				}
			}

			if (_isDemo)
			{
				// Example: with the limit 50, 45 tracks already copied and a 10-track job, 55 is
				// over the limit and the job is refused.
				if (_tracksCopied > COPY_LIMIT || list.TrackCount > COPY_LIMIT || list.TrackCount + _tracksCopied > COPY_LIMIT)
				{
					DemoMessage demo = new DemoMessage();
					demo.CopyLimit = COPY_LIMIT;
					demo.StartPosition = FormStartPosition.CenterScreen;
                    demo.ShowDialog();

					return false;
				}
				// The count is charged when the job is accepted, before any track is copied.
				_tracksCopied += list.TrackCount;
				Protect.SetCountValue(_tracksCopied);

			}

			return true;
		}
		
		/// <summary>
		/// Starts a copy job or, while one runs, cancels it. Cancelling aborts the worker thread if
		/// it is running or waiting. Starting checks, in order, for listed songs, disk space, a
		/// connected iPod and an unchanged database. An updated database triggers a rescan instead
		/// of a copy.
		/// </summary>
		private void pictureBoxCopy_Click(object sender, System.EventArgs e)
		{
			if (_isCopying)
			{
				if (_copyThread != null && (_copyThread.ThreadState==ThreadState.Running || _copyThread.ThreadState==ThreadState.WaitSleepJoin))
					_copyThread.Abort();

				_isCopying = false;
				if (!_isTransfering)
					panelCopyProgress.Visible = false;
				labelStatus.Text = "Copy Cancelled";
				pictureBoxCopy.Image = copy;
				timerNextCopyListCheck.Enabled = false;
				return;
			}


			if (listViewSongs.Items.Count == 0)
				return;

			// _selectedTotalSize holds whichever total was computed last, either all listed songs
			// or the current selection.
			if (!Utilities.checkDiskSpace(_selectedTotalSize,m_destPath))
			{
				labelStatus.Text = "Insufficient Disk Space To Copy Selection.";
				return;
			}
			if (!iTunesDB.iPodStillConnected())
			{
				MessageBox.Show("dalroTix cannot copy songs because your iPod is no longer connected","iPod Not Found",
					MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			if (iTunesDB.iPodUpdated)
			{
				MessageBox.Show("dalroTix cannot copy songs because iTunes has updated your iPod\r\ndalroTix will now read your iPod again to see what has changed.\r\nPlease try copying your selection again.",
					"iPod Has Been Updated",MessageBoxButtons.OK,MessageBoxIcon.Error);
				InitiateRescan();
				return;
			}

			copy_copylist.Clear();
			_copyErrorLog = "";

			bool cont  = SelectedLists( ref copy_copylist);
			if (!cont)
				return;

			labelCurrentCopy.Text = "";
			panelCopyProgress.Visible = true;
			panelCopyProgress.BringToFront();

			// The ready flag lets the first timer tick start the first list.
			_readyForCopyList = true;
			pictureBoxCopy.Image = copy_cancel;
			_isCopying = true;
			timerNextCopyListCheck.Enabled = true;
		}

        /// <summary>
        /// Starts the next list once the previous thread has reported completion. The flag is
        /// cleared before starting, so only one copy thread runs at a time. When every list is
        /// done, the copy button and progress panel are reset.
        /// </summary>
        private void timerNextCopyListCheck_Tick(object sender, EventArgs e)
        {
            if (_readyForCopyList)
            {
                _readyForCopyList = false;
                if (!copy_copylist.AllListsCopied())
                {
                    CopyNextCopyList();
                }
                else
                {
                    timerNextCopyListCheck.Enabled = false;
                    _isCopying = false;
                    labelStatus.Text = "Copy Complete";
                    labelStatus.Refresh();
                    if (!_isTransfering)
                    {
                        progressBarCopy.Value = 0;
                        panelCopyProgress.Visible = false;
                    }
                    pictureBoxCopy.Image = copy;
                    _isCopying = false;
                }
            }
        }

		/// <summary>
		/// Runs one CopyList entry on a new background thread. The events are attached before Start
		/// so that no report is missed. BelowNormal priority favours the window thread.
		/// </summary>
		private void CopyNextCopyList()
		{
			sCopyLists copyList = copy_copylist.GetNextList();
            CopyThread ct1 = new CopyThread(copyList.memberTrackDetails, m_destPath, copyList.PlayListName);
			ct1.OnAllCopyingComplete += new AllCopyCompleteEventHandler(ct_OnAllCopyingComplete);
			ct1.OnCopyTrackComplete += new CopyTrackCompleteEventHandler(ct_OnCopyTrackComplete);
			ct1.OnCopyTrackStart += new CopyTrackStartedEventHandler(ct_OnCopyTrackStart);
			ct1.OnCopyTrackError += new CopyTrackErrorEventHandler(ct_OnCopyTrackError);
			ct1.CopyWithTrackNumberPrefix = optForm.PrefixTrackNamesWithTrackNumber;
            _copyThread = new Thread(new ThreadStart(ct1.CopyTracks));
			_copyThread.Priority = ThreadPriority.BelowNormal;
            _copyThread.Name = "dalroTix_copyThread";
            _copyThread.Start();
		}

		private void ct_OnCopyTrackStart(object sender, CopyEventArgs cea)
		{
			// Raised on the copy thread; the controls are set on the window's own thread.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new CopyTrackStartedEventHandler(ct_OnCopyTrackStart), new object[] { sender, cea });
				return;
			}
            // Progress counts across all lists in the job, so the label can read "Copying Song 3
            // of 40" even when those 40 tracks span several playlists.
            progressBarCopy.Maximum = copy_copylist.TrackCount;
			progressBarCopy.Minimum = 0;
            progressBarCopy.Value = copy_copylist.CurrentTrack;
            labelCurrentCopy.Text = "Copying Song " + copy_copylist.CurrentTrack.ToString() + " of " + copy_copylist.TrackCount.ToString();
			labelStatus.Text = cea.Artist + " - " + cea.Song;
		}
		
		/// <summary>
		/// Advances the job's CurrentTrack counter, which the next start event shows.
		/// </summary>
		private void ct_OnCopyTrackComplete(object sender, CopyEventArgs cea)
		{
            copy_copylist.InformTrackCopied();
		}

		/// <summary>
		/// Sets the ready flag for the next list, then writes any gathered errors to
		/// iPodCopylog.txt on the Desktop. The explanatory header is written only when the file is
		/// new. A failure while writing goes only to the console, and no message box is shown.
		/// </summary>
		private void ct_OnAllCopyingComplete(object sender, CopyEventArgs cea)
		{
            _readyForCopyList = true;

			if (_copyErrorLog != "")
			{
				string filename = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\iPodCopylog.txt";
				bool fileExisted = File.Exists(filename);

				try
				{
					StreamWriter sw = File.AppendText(filename);
					if (!fileExisted)
					{
						sw.WriteLine("Please email this file to:-");
						sw.WriteLine("\tfeedback@vendor.example\r\n");
						sw.WriteLine("This file contains information about music dalroTix could not");
						sw.WriteLine("copy to your computer. It also contains engineering information");
						sw.WriteLine("as to why these copy operations failed.");
						sw.WriteLine("This will help us improve dalroTix.");
						sw.WriteLine("Thank you\r\n\r\n");
					}

					string drives = null;
					string drive;
					// Lists all drives with the iPod's drive marked: "C:\\" and iPod "E:\\" end up
					// as "C ->E<- " after ":\\" is removed below.
					foreach ( string d in Environment.GetLogicalDrives())
					{
						drive = d.Replace("@","").Replace(@"/","");
						if (drive.Equals(iTunesDB.GetiPodDrive()))
							drives += "->"+drive+"<- ";
						else
							drives += (drive+" ");
					}

					sw.Write(drives.Replace(":\\","")+"\r\n");
					sw.Write("dbfilever: "+iTunesDB.GetiTunesDBVersion+"\r\n");
					sw.Write(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()+"\r\n");
					sw.Write(DateTime.Now.ToString()+"\r\n");
					sw.Write("Copying to : "+m_destPath+"\r\n");
					if (_isPlaylist || (_searchBar.Visible && optForm.SaveSearchResultsAsPlaylist))
						sw.Write("Saving as playlist. \r\n");
					sw.Write(_copyErrorLog);
					sw.Close();
					// Written once; the next list of the job logs only its own errors.
					_copyErrorLog = "";
					System.Windows.Forms.MessageBox.Show("There were errors copying some of your songs.\r\n Please see the file named iPodCopylog.txt which has been written to your Desktop for further information.","Error Copying Some Songs",MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
				catch (Exception e)
				{
					Console.WriteLine("Error trying to write error log:\r\n"+e.ToString());
				}
			}
		}

		/// <summary>
		/// Adds the failure details to the log, then counts the track as done so the progress
		/// counter still reaches the job total.
		/// </summary>
		private void ct_OnCopyTrackError(object sender, CopyEventArgs cea, Exception e, string additional)
		{
			_copyErrorLog += additional+"\r\n";

			_copyErrorLog +=  "TN:"+cea.TrackNumber.ToString()+" of "+cea.TotalTracks.ToString()+"\r\n";
			_copyErrorLog +=  "AR:"+cea.Artist+" AL:"+cea.Album+" SO:"+cea.Song+" \r\n>>"+ e.ToString() +"\r\n\r\n";
			ct_OnCopyTrackComplete(this, new CopyEventArgs());
		}

		/// <summary>
		/// While the search bar is open the button keeps its hover image, so the hover handlers
		/// leave it alone.
		/// </summary>
		private void pictureBoxSearch_MouseEnter(object sender, System.EventArgs e)
		{
			if (!_searchBar.Visible)
				pictureBoxSearch.Image = search_hover;
		}

		private void pictureBoxSearch_MouseLeave(object sender, System.EventArgs e)
		{
			if (!_searchBar.Visible)
				pictureBoxSearch.Image = search;
		}

		private void pictureBoxNext_MouseEnter(object sender, System.EventArgs e)
		{
			pictureBoxNext.Image = next_hover;
		}

		private void pictureBoxNext_MouseLeave(object sender, System.EventArgs e)
		{
			pictureBoxNext.Image = next;
		}

		private void pictureBoxOptions_MouseEnter(object sender, System.EventArgs e)
		{
			pictureBoxOptions.Image = options_hover;
		}

		/// <summary>
		/// The hover image stays while the options form is showing.
		/// </summary>
		private void pictureBoxOptions_MouseLeave(object sender, System.EventArgs e)
		{
			if (!optForm.Visible)
				pictureBoxOptions.Image = options;		
		}

		/// <summary>
		/// Shows the options dialog modally. The volume handler is removed before it is added, so
		/// repeated opens do not subscribe it twice. The save path is taken only when the dialog
		/// returns OK.
		/// </summary>
		private void pictureBoxOptions_Click(object sender, System.EventArgs e)
		{
			pictureBoxOptions.Image = options_hover;
			optForm.StartPosition = FormStartPosition.CenterScreen;
			optForm.OnVolumeChanged -= new VolumeSettingChangedEvent(optForm_OnVolumeChanged);
			optForm.OnVolumeChanged += new VolumeSettingChangedEvent(optForm_OnVolumeChanged);
            if (optForm.ShowDialog() == DialogResult.OK)
            {
                m_destPath = optForm.SavePath;
            }

			pictureBoxOptions.Image = options;		
		}

		/// <summary>
		/// Reloads everything for a newly chosen drive. It clears the lists, stops playback, saves
		/// and closes any open note, and disposes the notes and contacts views, which were built
		/// for the old drive. It then reads the new drive, and on success it rebuilds the lists and
		/// views and enables the buttons.
		/// </summary>
		private void optForm_OnDriveChanged(object sender, DriveEventArgs dea)
		{
			ClearAllLists();
			if (qtplayer.QTInstalled)
			{
				qtplayer.Stop();
				qtplayer.ClearPlayList();
				clearSpeaker();
				pictureBoxPlayPause.Image = play;
				m_playing = false;
			}
			if (_noteEditorControl != null)
			{
				if (_noteEditorControl.Visible)
				{
					this.Cursor = Cursors.WaitCursor;
					_noteEditorControl.SaveNote();
					_noteEditorControl.Visible = false;
					TransferControlVisible(true);
					CopyControlVisible(true);
					SearchControlVisible(!_isPlaylist);
					pictureBoxNotes.Image = note;
					this.Cursor = Cursors.Default;
				}
				// Made again below on the new drive.
				this.Controls.Remove(_noteEditorControl);
				_noteEditorControl.Dispose();
				_noteEditorControl = null;
			}
			if (_contactsControl!=null)
			{
				if (_contactsControl.Visible)
				{
					this.Cursor = Cursors.WaitCursor;
					_contactsControl.Visible = false;
					TransferControlVisible(true);
					CopyControlVisible(true);
					SearchControlVisible(!_isPlaylist);
					pictureBoxContacts.Image = contacts;
					this.Cursor = Cursors.Default;
				}
				this.Controls.Remove(_contactsControl);
				_contactsControl.Dispose();
				_contactsControl = null;
			}
            labelBackToMusic.Visible = false;
            pictureBoxBackToMusic.Visible = false;

			iTunesDB.iPodDrive = dea.Drive;
			iTunesDB.InitialiseClass();
		
			if (iTunesDB.iPodDatabaseReadOK)
			{
                if (noipod != null)
                        noipod.Hide();
                
				InitialListDisplay();
				InitialiseNotes();
				InitialiseContacts();
				ControlPanelButtonsiPodPresent();
			}
			else
			{
				ControlPanelButtonsNoiPod();
			}
		}

		/// <summary>
		/// Shows or hides the notes editor, creating it on first use. It stays null when no drive
		/// is found, and then the click does nothing. An open contacts view is closed first by
		/// calling its click handler with this as sender. That sender keeps the Back button
		/// visible, since the notes view shows it again.
		/// </summary>
		private void pictureBoxNotes_Click(object sender, System.EventArgs e)
		{
			if (!iTunesDB.iPodStillConnected())
				return;

			if (_noteEditorControl==null)
				InitialiseNotes();

			if (_noteEditorControl==null)
				return;

			if (_contactsControl!=null)
				if (_contactsControl.Visible)
					pictureBoxContacts_Click(this, new EventArgs());

			if (_noteEditorControl.Visible)
			{
				this.Cursor = Cursors.WaitCursor;
				_noteEditorControl.SaveNote();
				_noteEditorControl.Visible = false;

				// Only a real button click hides Back. Internal calls pass this, because the back
				// click has already hidden it or another view needs it.
				if (sender!=this)
					BackControlVisible(false);

				TransferControlVisible(true);
				CopyControlVisible(true);
				SearchControlVisible(!_isPlaylist);
				pictureBoxNotes.Image = note;
				this.Cursor = Cursors.Default;
			}
			else
			{
				if (iTunesDB.iPodStillConnected())
				{
					_noteEditorControl.BringToFront();
					_noteEditorControl.Visible = true;
					TransferControlVisible(false);
					CopyControlVisible(false);
					BackControlVisible(true);
					SearchControlVisible(false);
					pictureBoxNotes.Image = note_hover;
				}
			}
		}

		/// <summary>
		/// The hover image stays while the editor is open.
		/// </summary>
		private void pictureBoxNotes_MouseEnter(object sender, System.EventArgs e)
		{
			if (_noteEditorControl==null)
			{
				pictureBoxNotes.Image = note_hover;
				return;
			}
			if (!_noteEditorControl.Visible)
				pictureBoxNotes.Image = note_hover;
		}

		private void pictureBoxNotes_MouseLeave(object sender, System.EventArgs e)
		{
			if (_noteEditorControl==null)
			{
				pictureBoxNotes.Image = note;
				return;
			}
			if (!_noteEditorControl.Visible)
				pictureBoxNotes.Image = note;
		}

		/// <summary>
		/// Applies the volume from the options form to the player straight away.
		/// </summary>
		private void optForm_OnVolumeChanged(object sender, VolumeEventArgs vea)
		{
			qtplayer.Volume = vea.Volume;
		}

		/// <summary>
		/// While copying, the button shows the cancel images, because clicking it then cancels.
		/// </summary>
		private void pictureBoxCopy_MouseEnter(object sender, System.EventArgs e)
		{
			if (_isCopying)
				pictureBoxCopy.Image = copy_cancel_hover;
			else
				pictureBoxCopy.Image = copy_hover;
		}

		private void pictureBoxCopy_MouseLeave(object sender, System.EventArgs e)
		{
			if (_isCopying)
				pictureBoxCopy.Image = copy_cancel;
			else
				pictureBoxCopy.Image = copy;
		}

		/// <summary>
		/// The button shows pause while playing and play otherwise.
		/// </summary>
		private void pictureBoxPlayPause_MouseEnter(object sender, System.EventArgs e)
		{
			if (m_playing)
				pictureBoxPlayPause.Image = pause_hover;
			else
				pictureBoxPlayPause.Image = play_hover;
		}

		private void pictureBoxPlayPause_MouseLeave(object sender, System.EventArgs e)
		{
			if (m_playing)
				pictureBoxPlayPause.Image = pause;
			else
				pictureBoxPlayPause.Image = play;
		}

		private void pictureBoxHelp_MouseEnter(object sender, System.EventArgs e)
		{
			pictureBoxHelp.Image = help_hover;

		}

		private void pictureBoxHelp_MouseLeave(object sender, System.EventArgs e)
		{
			pictureBoxHelp.Image = help;

		}

		/// <summary>
		/// Opens the help page for the view on screen: notes, contacts, or the index. Paths are
		/// relative to the current directory, and Process.Start opens them with the shell.
		/// </summary>
		private void pictureBoxHelp_Click(object sender, System.EventArgs e)
		{
			string startPath;
			if (_noteEditorControl!=null)
				if (_noteEditorControl.Visible)
					startPath = System.Environment.CurrentDirectory + "\\help\\help\\notes.html";
				else if (_contactsControl!=null)
					if (_contactsControl.Visible)
						startPath = System.Environment.CurrentDirectory + "\\help\\help\\contacts.html";
					else 
						startPath = System.Environment.CurrentDirectory + "\\help\\help\\index.html";
				else 
					startPath = System.Environment.CurrentDirectory + "\\help\\help\\index.html";
			else if (_contactsControl!=null)
				if (_contactsControl.Visible)
					startPath = System.Environment.CurrentDirectory + "\\help\\help\\contacts.html";
				else 
					startPath = System.Environment.CurrentDirectory + "\\help\\help\\index.html";

			else 
				startPath = System.Environment.CurrentDirectory + "\\help\\help\\index.html";

			System.Diagnostics.Process.Start(startPath);

		}

		private void pictureBoxITunes_MouseEnter(object sender, System.EventArgs e)
		{
			if (_isTransfering)
				pictureBoxITunes.Image = itunes_cancel_hover;
			else
				pictureBoxITunes.Image = itunes_hover;
		}

		private void pictureBoxITunes_MouseLeave(object sender, System.EventArgs e)
		{
			if (_isTransfering)
				pictureBoxITunes.Image = itunes_cancel;
			else
				pictureBoxITunes.Image = itunes;
		}

		/// <summary>
		/// Dragging the control panel, the now-playing labels, the status label or the demo label
		/// moves the window. The handlers are shared.
		/// </summary>
		private void panelControls_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			_metalMoveMode = true;
			_initialMousePosition.X = e.X;
			_initialMousePosition.Y = e.Y;		
		}

		private void panelControls_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			_metalMoveMode = false;		
		}

		/// <summary>
		/// The form moves by the mouse's offset from the press point. Pressing at (10,10) and
		/// moving to (15,12) shifts the window 5 right and 2 down.
		/// </summary>
		private void panelControls_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (_metalMoveMode)
			{
				Left += (e.X - _initialMousePosition.X);
				Top += (e.Y - _initialMousePosition.Y);
			}
		}

		/// <summary>
		/// Space and F1 are handled for all three lists. KeyDown only shows the hover image, and
		/// KeyUp performs the click.
		/// </summary>
		private void listBoxArtists_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Space )
			{
				pictureBoxPlayPause_MouseEnter(this, new EventArgs());
			}
			else if (e.KeyCode == Keys.F1)
			{
				pictureBoxHelp_MouseEnter(this, new EventArgs());
			}
		}

		private void listBoxArtists_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Space )
			{
				pictureBoxPlayPause_Click(this, new EventArgs());
				pictureBoxPlayPause_MouseLeave(this, new EventArgs());
			}
			else if (e.KeyCode == Keys.F1)
			{
				pictureBoxHelp_MouseLeave(this, new EventArgs());
				pictureBoxHelp_Click(this, new EventArgs());
			}
		}

		/// <summary>
		/// The iTunes button is never shown once iTunes is known to be missing, whatever vis asks.
		/// </summary>
		private void TransferControlVisible(bool vis)
		{
			if (_isItunesInstalled)
			{
				pictureBoxITunes.Visible = vis;
				labelTransferButton.Visible = vis;
			}
			else
			{
				pictureBoxITunes.Visible = false;
				labelTransferButton.Visible = false;
			}
		}

		private void CopyControlVisible(bool vis)
		{
			pictureBoxCopy.Visible = vis;
			labelCopyButton.Visible = vis;
		}
		private void SearchControlVisible(bool vis)
		{
			pictureBoxSearch.Visible = vis;
			labelSearchButton.Visible = vis;
		}
		private void BackControlVisible(bool vis)
		{
            pictureBoxBackToMusic.Visible = vis;
            labelBackToMusic.Visible = vis;
		}

		/// <summary>
		/// Copies the player's track length and position into the slider once per tick while
		/// playing. The timer is paused during the update.
		/// </summary>
		private void timerSlideProgress_Tick(object sender, System.EventArgs e)
		{
			timerSlideProgress.Enabled = false;
			if (m_playing)
			{
				timeSlider.MaximumPosition = qtplayer.TotalTrackTime;
				timeSlider.CurrentPosition = qtplayer.TrackTime;
			}

			timerSlideProgress.Enabled = true;

		}

		/// <summary>
		/// Only a move made by the user seeks the player. Focus returns to the song list
		/// afterwards, so Space and F1 keep working.
		/// </summary>
		private void timeSlider_OnSliderPositionMovedEvent(object sender, SliderPositionMovedEventArgs spmea)
		{
			timerSlideProgress.Enabled = false;

			if (spmea.manualMoved)
			{
				qtplayer.TrackTime = spmea.Position;
				listViewSongs.Focus();
			}

			timerSlideProgress.Enabled = true;
		}

		/// <summary>
		/// With no iPod, the iPod-dependent buttons are blanked and disabled. Options and Help are
		/// left usable so the drive can be changed.
		/// </summary>
		private void ControlPanelButtonsNoiPod()
		{
            pictureBoxNext.Image = button_blanker_small;
			pictureBoxITunes.Image = button_blanker;
			pictureBoxCopy.Image = button_blanker;
			pictureBoxNotes.Image = button_blanker;
			pictureBoxPlayPause.Image = button_blanker;
			pictureBoxSearch.Image = button_blanker;
			pictureBoxContacts.Image = button_blanker;

            pictureBoxNext.Enabled = false;
			pictureBoxITunes.Enabled = false;
			pictureBoxCopy.Enabled = false;
			pictureBoxNotes.Enabled = false;
			pictureBoxPlayPause.Enabled = false;
			pictureBoxSearch.Enabled = false;
			pictureBoxContacts.Enabled = false;
	
		}

		/// <summary>
		/// Restores the normal images and enables the buttons blanked by ControlPanelButtonsNoiPod.
		/// </summary>
		private void ControlPanelButtonsiPodPresent()
		{
            pictureBoxNext.Image = next;
			pictureBoxITunes.Image = itunes;
			pictureBoxCopy.Image = copy;
			pictureBoxNotes.Image = note;
			pictureBoxPlayPause.Image = play;
			pictureBoxSearch.Image = search;
			pictureBoxContacts.Image = contacts;

            pictureBoxNext.Enabled = true;
			pictureBoxITunes.Enabled = true;
			pictureBoxCopy.Enabled = true;
			pictureBoxNotes.Enabled = true;
			pictureBoxPlayPause.Enabled = true;
			pictureBoxSearch.Enabled = true;
			pictureBoxContacts.Enabled = true;

		}

		private void pictureBoxContacts_MouseEnter(object sender, System.EventArgs e)
		{
			if (_contactsControl==null)
			{
				pictureBoxContacts.Image = contacts_hover;
				return;
			}
			if (!_contactsControl.Visible)
				pictureBoxContacts.Image = contacts_hover;
		}

		private void pictureBoxContacts_MouseLeave(object sender, System.EventArgs e)
		{
			if (_contactsControl==null)
			{
				pictureBoxContacts.Image = contacts;
				return;
			}
			if (!_contactsControl.Visible)
				pictureBoxContacts.Image = contacts;
		}

		/// <summary>
		/// Shows or hides the contacts view; the same pattern as pictureBoxNotes_Click, with the
		/// roles swapped.
		/// </summary>
		private void pictureBoxContacts_Click(object sender, System.EventArgs e)
		{
			if (!iTunesDB.iPodStillConnected())
				return;

			if (_contactsControl==null)
				InitialiseContacts();

			if (_contactsControl==null)
				return;

			if (_noteEditorControl!=null)
				if (_noteEditorControl.Visible)
					pictureBoxNotes_Click(this, new EventArgs());

			if (_contactsControl.Visible)
			{
				this.Cursor = Cursors.WaitCursor;
				_contactsControl.Visible = false;
				TransferControlVisible(true);
				CopyControlVisible(true);
				if (sender!=this)
					BackControlVisible(false);
				SearchControlVisible(!_isPlaylist);
				pictureBoxContacts.Image = contacts;
				this.Cursor = Cursors.Default;
			}
			else
			{
				if (iTunesDB.iPodStillConnected())
				{
					_contactsControl.BringToFront();
					_contactsControl.Visible = true;
					TransferControlVisible(false);
					CopyControlVisible(false);
					BackControlVisible(true);
					SearchControlVisible(false);
					pictureBoxContacts.Image = contacts_hover;
				}
			}

		}

		private void pictureBoxBackToMusic_MouseEnter(object sender, System.EventArgs e)
		{
			pictureBoxBackToMusic.Image = back_hover;
		}

		private void pictureBoxBackToMusic_MouseLeave(object sender, System.EventArgs e)
		{
			pictureBoxBackToMusic.Image = back;		
		}

		/// <summary>
		/// Hides Back, then lets timerControlDisabled close the open view 700 ms later under a wait
		/// cursor.
		/// </summary>
		private void pictureBoxBackToMusic_Click(object sender, System.EventArgs e)
		{
			labelBackToMusic.Visible = false;
			pictureBoxBackToMusic.Visible = false;
			this.Cursor = Cursors.WaitCursor;
			timerControlDisabled.Enabled = true;
		}

		/// <summary>
		/// Starts a new playlist from the double-clicked row and drops any queued tracks.
		/// </summary>
		private void listViewSongs_DoubleClick(object sender, System.EventArgs e)
		{
			if (!qtplayer.QTInstalled)
				return;
			clearSpeaker();
			qtplayer.ClearPlayList();
			m_selectedSongs.Clear();
			ActionPlay();

			pictureBoxPlayPause.Image = pause;
		}

		/// <summary>
		/// Pauses or plays. After a pause, if the current song is no longer listed, the playlist is
		/// dropped, so the next play starts from the visible list. Play resumes the current track
		/// when it is listed and builds a new playlist when it is not.
		/// </summary>
		private void pictureBoxPlayPause_Click(object sender, System.EventArgs e)
		{
			if (m_playing)
			{
				pictureBoxPlayPause.Image = play_hover;
				if (qtplayer.Pause())
				{
					m_playing = false;
					setSpeakerMute();
					if (IsCurrentVisible()==false)
					{
						qtplayer.ClearPlayList();
						m_selectedSongs.Clear();
						labelArtist.Text = "";
						labelTrack.Text = "";
						clearSpeaker();
					}
				}
			}
			else
			{
				if (listViewSongs.Items.Count == 0)
					return;

				if (IsCurrentVisible()==false)
				{
					qtplayer.ClearPlayList();
					m_selectedSongs.Clear();
					ActionPlay();
				}
				else
				{
					qtplayer.Play();
					m_playing = true;
					setSpeaker();
				}

				pictureBoxPlayPause.Image = pause_hover;
			}
		}

		/// <summary>
		/// Skips to the next queued track. If nothing is queued, or the current song is not listed,
		/// playback stops and the playlist is cleared. The queue is dequeued before SkipNext, so it
		/// stays aligned with the player.
		/// </summary>
		private void pictureBoxNext_Click(object sender, System.EventArgs e)
		{
			if (m_playing)
			{
				if ((IsCurrentVisible() == false) || (m_selectedSongs.Count == 0) ) 
				{
					qtplayer.Stop();
					qtplayer.ClearPlayList();
					m_selectedSongs.Clear();
					clearSpeaker();
					pictureBoxPlayPause.Image = play;
				}
				else
				{
					clearSpeaker();
					m_currentPlaying = (SelectedSongItem)m_selectedSongs.Dequeue();
					setSpeaker();
					qtplayer.SkipNext();
				}
			}

		}

		/// <summary>
		/// Builds the player's playlist from the first selected row, or row 0, to the end of the
		/// list. For example, row 3 of 10 queues rows 3 to 9. When the starting row is a podcast,
		/// only that one track is queued. Tracks whose path comes back as "NOTFOUND" are skipped.
		/// </summary>
		private void ActionPlay()
		{
			pictureBoxPlayPause.Image = pause;
			string artist;
			string album;
			int songlength;
			uint songIndex;

			int current;
			if (listViewSongs.SelectedIndices.Count != 0)
				current = listViewSongs.SelectedIndices[0];
			else
				current = 0;

			// The volume saved in the options is applied each time a playlist starts.
			qtplayer.Volume = optForm.Volume;

			bool podcast = ((s_mhltData)listViewSongs.Items[current].Tag).IsPodcast;
			for (int i = current; i <= listViewSongs.Items.Count - 1; i++)
			{
				artist = ((s_mhltData)listViewSongs.Items[i].Tag).artist;
				album = ((s_mhltData)listViewSongs.Items[i].Tag).album;
				songlength = (int)((s_mhltData)listViewSongs.Items[i].Tag).duration;
				songIndex = ((s_mhltData)listViewSongs.Items[i].Tag).songIndex;

				string path = iTunesDB.GetTrackPath(artist, album, listViewSongs.Items[i].Text);
				
				if (path != "NOTFOUND")
				{
					bool isPodcast = ((s_mhltData)listViewSongs.Items[i].Tag).IsPodcast;
					SelectedSongItem ssi = new SelectedSongItem(artist, album, listViewSongs.Items[i].Text, songlength, listViewSongs.Items[i].ImageIndex, songIndex, isPodcast);
					m_selectedSongs.Enqueue(ssi);
					qtplayer.AddTrackToPlayList(path);
				}
				
				if (podcast)
					break;
			}

			// Dequeue on an empty Queue throws InvalidOperationException. It is caught here, and
			// nothing is played.
			try
			{
				m_currentPlaying = (SelectedSongItem)m_selectedSongs.Dequeue();
			}
			catch (Exception e)
			{
				Console.Write("*** EXCEPTION ***\r\n"+e.ToString()+"\r\n");
				pictureBoxPlayPause.Image = play;
				return;
			}
							
			m_playing = true;

			setSpeaker();
		}
	
		/// <summary>
		/// When a track ends, its play count goes up in PlayCounts and in iTunesDB, and its row's
		/// Play Count cell changes. A finished podcast's icon changes to 3, the played-song icon.
		/// The next queued track then becomes current. clearSpeaker runs first, while
		/// m_currentPlaying still names the finished track.
		/// </summary>
		private void qtplayer_OnTrackCompleteEvent(object sender, System.EventArgs ea)
		{
			clearSpeaker();
			
			int songIndex = (int)m_currentPlaying.songIndex;
			PlayCounts.IncrementPlayCount(songIndex);
			iTunesDB.UpdateTemporaryPlayCount(songIndex);
			int pcc;
			foreach (ListViewItem lvi in listViewSongs.Items)
			{
				if (((s_mhltData)lvi.Tag).songIndex == m_currentPlaying.songIndex )
				{
					if (m_currentPlaying.IsPodcast)
						lvi.ImageIndex = 3;
						
					pcc = GetColumnIndex("Play Count");
					if (pcc!=-1)
						lvi.SubItems[pcc].Text = (iTunesDB.GetPlayCountTotal(songIndex)).ToString();
				}
			}
            PlayCounts.WritePlayCountFile();

			if (m_selectedSongs.Count !=0)
			{
				m_currentPlaying = (SelectedSongItem)m_selectedSongs.Dequeue(); 
				setSpeaker();
			}
			// If iTunes changed the iPod, the lists are reread. The play/pause handler then
			// pauses, since m_playing is still set.
			if (iTunesDB.iPodUpdated)
			{
				InitiateRescan();
				pictureBoxPlayPause_Click(this, new EventArgs());
			}		
		}

		/// <summary>
		/// The whole playlist has played, so the button and now-playing display go back to stopped.
		/// </summary>
		private void qtplayer_OnPlayListCompleteEvent(object sender, System.EventArgs ea)
		{	
			pictureBoxPlayPause.Image = play;
			m_playing = false;
			clearSpeaker();
		}
		
		
		/// <summary>
		/// Creates the iTunes wrapper and attaches its events. If iTunes is not installed, the
		/// iTunes button is hidden and the buttons after it close the gap. Search moves left by the
		/// button's width (41), and the centre panels by half of that (20).
		/// </summary>
		private void startiTunes()
		{
			this.Cursor = Cursors.WaitCursor;
			itapp = new iTunesWrapper();
			itapp.OnAllTracksAdded+=new EventHandler(itapp_OnAllTracksAdded);
			itapp.OnTrackAdded+=new EventHandler(itapp_OnTrackAdded);
            itapp.OnTrackAddStart += new TransferTrackCompleteEventHandler(itapp_OnTrackAddStart);

			if (!itapp.IsiTunesInstalled)
			{
				TransferControlVisible(false);

				int shift = pictureBoxITunes.Width;
				pictureBoxSearch.Left -= shift;
				labelSearchButton.Left -= shift;
				panelCopyProgress.Left -= shift/2;
				panelCurrentlyPlaying.Left -= shift/2;

			}
			this.Cursor = Cursors.Default;
			_isItunesInstalled  = itapp.IsiTunesInstalled;
		}

		/// <summary>
		/// The first click creates the iTunes wrapper, after an optional warning whose default
		/// answer is No. Later clicks cancel a running transfer or start one. Cancelling only sets
		/// CancelTransfer, and the transfer thread has to notice the flag itself.
		/// </summary>
		private void pictureBoxITunes_Click(object sender, System.EventArgs e)
		{
			if (!iTunesDB.iPodStillConnected())
				return;

			if (itapp==null)
			{
				if (optForm.AskBeforeiTunes)
				{
					if (MessageBox.Show("dalroTix is about to launch iTunes. This may cause iTunes to synchronise with your iPod. \r\n\r\nThis may cause songs to be deleted from your iPod if they are not in your iTunes Library. \r\n\r\nDo you wish to launch iTunes?",
						"dalroTix may launch iTunes",MessageBoxButtons.YesNo,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes) 
						startiTunes();
					else
						return;
				}
				else
				{
					startiTunes();
				}
			}
			

			if (_isTransfering)
			{

				if (_transferThread != null && (_transferThread.ThreadState == ThreadState.Running || _transferThread.ThreadState == ThreadState.WaitSleepJoin))
					itapp.CancelTransfer = true;
				
				_isTransfering = false;
				labelStatus.Text = "itunes transfer Cancelled";
				if (!_isCopying)
				{
					labelCurrentCopy.Text = "";
					panelCopyProgress.Visible = false;
					progressBarCopy.Value = 0;
				}
				pictureBoxITunes.Image = itunes;
				_allPlaylists.Clear();
				return;
			}


			if (!itapp.IsiTunesInstalled)
				return;


			if (listViewSongs.Items.Count == 0)
				return;




			if (!iTunesDB.iPodStillConnected())
			{
				MessageBox.Show("dalroTix cannot transfer songs because your iPod is no longer connected","iPod Not Found",
					MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			if (iTunesDB.iPodUpdated)
			{
				MessageBox.Show("dalroTix cannot transfer songs because iTunes has updated your iPod\r\ndalroTix will now read your iPod again to see what has changed.\r\nPlease try transfering your selection again.",
					"iPod Has Been Updated",MessageBoxButtons.OK,MessageBoxIcon.Error);
				InitiateRescan();
				return;
			}

			transfer_copylist.Clear();
			if (!SelectedLists(ref transfer_copylist)) 
				return;

			labelCurrentCopy.Text = "";
			panelCopyProgress.Visible = true;
			panelCopyProgress.BringToFront();

			_isTransfering = true;
			pictureBoxITunes.Image = itunes_cancel;
			_readyForNextPlaylist = true;
			timerNextPlaylistTransfer.Enabled = true;
		}

		/// <summary>
		/// Turns one CopyList entry into iTunes track data: path, rating and total play count. A
		/// named playlist is created in iTunes before its files are added. Each list gets its own
		/// thread.
		/// </summary>
		private void TransferNextCopyList()
		{
            sCopyLists copyList = transfer_copylist.GetNextList();
			ArrayList allTracks = new ArrayList();


            foreach (s_mhltData msd in copyList.memberTrackDetails)
			{
				iTunesWrapper.s_TrackData td = new iTunesWrapper.s_TrackData();
				td.FilePath = msd.path;
				td.Rating = (int)iTunesDB.GetTrackRating(msd.artist, msd.album, msd.track_name);
                td.PlayedCount = iTunesDB.GetPlayCountTotal((int)msd.songIndex);
				allTracks.Add(td);
			}
			if (copyList.PlayListName != "Library")
				itapp.CreatePlaylist(copyList.PlayListName,false);

			itapp.FilesToTransfer = allTracks;
            _transferThread = new Thread(new ThreadStart(itapp.iTunesAddFiles));
            _transferThread.Name = "txITunesThread:"+copyList.PlayListName;
            _transferThread.Start();
		}

		private void itapp_OnTrackAddStart(object sender, CopyEventArgs e)
		{
			// Raised on the transfer thread; the controls are set on the window's own thread.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new TransferTrackCompleteEventHandler(itapp_OnTrackAddStart), new object[] { sender, e });
				return;
			}
            progressBarCopy.Maximum = transfer_copylist.TrackCount;
			progressBarCopy.Minimum = 0;
            progressBarCopy.Value = transfer_copylist.CurrentTrack;
            labelCurrentCopy.Text = "Copying Song " + transfer_copylist.CurrentTrack.ToString() + " of " + transfer_copylist.TrackCount.ToString() + " to iTunes";
		}

		/// <summary>
		/// Advances the transfer job's counter shown by itapp_OnTrackAddStart.
		/// </summary>
		private void itapp_OnTrackAdded(object sender, System.EventArgs e)
		{
            transfer_copylist.InformTrackCopied();
		}

		/// <summary>
		/// Lets the polling timer start the next list.
		/// </summary>
		private void itapp_OnAllTracksAdded(object sender, System.EventArgs ea)
		{
			_readyForNextPlaylist = true;
		}

		/// <summary>
		/// The same one-list-at-a-time polling as timerNextCopyListCheck_Tick, driven by
		/// _readyForNextPlaylist.
		/// </summary>
		private void timerNextPlaylistTransfer_Tick(object sender, System.EventArgs e)
		{
			if (_readyForNextPlaylist)
			{
				_readyForNextPlaylist = false;
                if (!transfer_copylist.AllListsCopied())
				{
					TransferNextCopyList();
				}
				else
				{
					timerNextPlaylistTransfer.Enabled  = false;
					_isTransfering = false;
					labelStatus.Text = "iTunes Copy Complete";
					labelStatus.Refresh();
					if (!_isCopying)
					{
						progressBarCopy.Value = 0;
						panelCopyProgress.Visible = false;
					}
					pictureBoxITunes.Image = itunes;
					_isTransfering = false;
				}
			}
		}

		/// <summary>
		/// Library (index 0) restores the artist and album lists and allows search again. Any other
		/// selection hides the top panel and lists the tracks of every selected playlist, one
		/// playlist after another and unsorted. The chosen row is highlighted in light grey, and
		/// Podcasts also opens the notes box.
		/// </summary>
		private void listViewPlaylists_Click(object sender, System.EventArgs e)
		{
			if (this.listViewPlaylists.SelectedItems.Count == 0)
				return;

			_isAllArtists = false;
			_searchBar.Visible = false;
			pictureBoxSearch.Image = search;
			_selectedPlaylistText = listViewPlaylists.SelectedItems[0].Text;

			foreach (ListViewItem lvi in listViewPlaylists.Items)
				lvi.BackColor = Color.White;

			if (listViewPlaylists.SelectedIndices.Contains(0))
			{
				_isPlaylist = false;
				SearchControlVisible(true);
				labelStatus.Text = "";

				if (!_searchBar.Visible)
				{
					DisplayArtistAlbumLists();
					listBoxAlbums_SelectedIndexChanged(this, new EventArgs());
				}
				else
				{
					DisplaySearchBar();
					_searchBar_OnSearchCriteriaChanged(this, _searchBar.Criteria,  _searchBar.SearchSongNameOnly);
				}
			}
			else
			{
				SearchControlVisible(false);

				DisplayPlayListContents();
				_songsToList.Clear();
				foreach (ListViewItem lvi in listViewPlaylists.SelectedItems)
				{	
					_songsToList.AddRange(iTunesDB.ListTracksWithDetail(lvi.Text));
				}
				_isPlaylist = true;
				UpdateSongList();
			}

			if (listViewPlaylists.SelectedItems[0].Text == "Podcasts")
				ShowPodcastShowNotes();
			else
				HidePodcastShowNotes();


			listViewPlaylists.SelectedItems[0].BackColor = Color.LightGray;
			setSpeaker();
		}

		/// <summary>
		/// Opens the notes box 100 pixels high with placeholder text until a podcast row is
		/// selected.
		/// </summary>
		private void ShowPodcastShowNotes()
		{
			splitterPodcastNotes.Visible = true;
			richTextBoxPodcastNotes.Visible = true;
			richTextBoxPodcastNotes.Height = 100;
			richTextBoxPodcastNotes.Text = "Podcast Show Notes";
		}
		private void HidePodcastShowNotes()
		{
			splitterPodcastNotes.Visible = false;
			richTextBoxPodcastNotes.Visible = false;
		}

		private void splitterPlaylist_Move(object sender, System.EventArgs e)
		{
			listViewPlaylists.Columns[0].Width = listViewPlaylists.Width-10;
		}

		/// <summary>
		/// A zero height lets the song list fill the space under the controls.
		/// </summary>
		private void DisplayPlayListContents()
		{
			panelArtistAndAlbum.Height = 0;
		}
		
		/// <summary>
		/// Empty criteria clear the list and run no search. trackOnly is passed on to
		/// iTunesDB.Search.
		/// </summary>
		private void _searchBar_OnSearchCriteriaChanged(object sender, string criteria, bool trackOnly)
		{
			_songsToList.Clear();

			if (criteria!="")
			{
				_songsToList.AddRange(iTunesDB.Search(criteria, trackOnly));
			}

			UpdateSongList();
			setSpeaker();
		}

		/// <summary>
		/// Opens or closes the search bar. Opening clears the song list and the search box, and
		/// does nothing beyond the hover image while a playlist is shown. Closing returns to the
		/// artist and album lists and reruns the album selection.
		/// </summary>
		private void pictureBoxSearch_Click(object sender, System.EventArgs e)
		{
			if (!iTunesDB.iPodStillConnected())
				return;

			if (m_playing)
				setSpeaker();
			else
				clearSpeaker();


			if (richTextBoxPodcastNotes.Visible)
				HidePodcastShowNotes();

			if (!_searchBar.Visible)
			{
				pictureBoxSearch.Image = search_hover;

				if (_isPlaylist)
					return;
			
				_songsToList.Clear();
				UpdateSongList();
				_searchBar.Clear();
                
				DisplaySearchBar();
			}
			else
			{
				pictureBoxSearch.Image = search;
				DisplayArtistAlbumLists();
				listBoxAlbums_SelectedIndexChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// A fixed 72-pixel strip holds the search bar. The artist and album panels and their
		/// splitter are hidden, so the strip cannot be resized.
		/// </summary>
		private void DisplaySearchBar()
		{
            panelArtistAndAlbum.Height = 72;

			_searchBar.Visible = true;
			_searchBar.BringToFront();
			panelArtist.Visible = false;
			panelAlbums.Visible = false;

			splitterHorizontal.Enabled = false;
			splitterHorizontal.Visible = false;

		}

		/// <summary>
		/// Hides the now-playing panel when it is under 190 pixels wide, and otherwise shows it
		/// only when a song is current. The notes box is capped so the song list keeps the
		/// splitter's MinExtra: height 430, list top 234 and MinExtra 150 allow 46. In playlist
		/// mode the song list is sized to the client area below the controls, less 20.
		/// </summary>
		private void listings_Resize(object sender, System.EventArgs e)
		{
			if (panelCurrentlyPlaying.Width<190)
				panelCurrentlyPlaying.Visible = false;
			else
				panelCurrentlyPlaying.Visible = !(m_currentPlaying.song==null || m_currentPlaying.song=="");

			if (richTextBoxPodcastNotes.Visible)
			{
				if (ClientRectangle.Height > 60)
				{
					if (richTextBoxPodcastNotes.Height > ClientRectangle.Height - listViewSongs.Top - splitterPodcastNotes.MinExtra)
						richTextBoxPodcastNotes.Height = ClientRectangle.Height-listViewSongs.Top - splitterPodcastNotes.MinExtra;
				}
			}

			if (_isPlaylist)
			{
				listViewSongs.Height = ClientRectangle.Height-panelControls.Bottom - 20;
			}
		}

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new listings());
		}

		/// <summary>
		/// The components container owns the timers, image lists and tooltip made in
		/// InitializeComponent, and disposing it releases them.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Runs every 15 s and turns itself off while working, so its rescans and message boxes
		/// cannot overlap another tick. A database change during a copy or transfer cancels that
		/// job through its button handler, tells the user, and rescans. A lost iPod, a failed read,
		/// or an iTunes lock that has since cleared also triggers a rescan.
		/// </summary>
		private void timerDBChangedCheck_Tick(object sender, System.EventArgs e)
		{
			timerDBChangedCheck.Enabled = false;

			if (_isCopying || _isTransfering)
			{
				// if we are copying we must halt the copy

				if (iTunesDB.iPodUpdated)
				{
					if (_isCopying)
					{
						pictureBoxCopy_Click(this, new EventArgs());
						MessageBox.Show("dalroTix cannot copy songs because iTunes has updated your iPod\r\nor your iPod has been disconnected.\r\ndalroTix will now read your iPod again to see what has changed.\r\nPlease try copying your selection again.",
							"iPod Has Been Updated",MessageBoxButtons.OK,MessageBoxIcon.Error);
					}
					else if (_isTransfering)
					{
						pictureBoxITunes_Click(this, new EventArgs());
						MessageBox.Show("dalroTix cannot transfer songs because iTunes has updated your iPod\r\nor your iPod has been disconnected.\r\ndalroTix will now read your iPod again to see what has changed.\r\nPlease try transfering your selection again.",
							"iPod Has Been Updated",MessageBoxButtons.OK,MessageBoxIcon.Error);
					}
					InitiateRescan();
					timerDBChangedCheck.Enabled = true;
					return;
				}
			}

			if (!iTunesDB.iPodStillConnected() || 
				!iTunesDB.iPodDatabaseReadOK || 
				(iTunesDB.WaitingForLockClear && !iTunesDB.iTunesLockPresent))
			{
				InitiateRescan();
			}
			timerDBChangedCheck.Enabled = true;
		}

		/// <summary>
		/// Rereads the iPod database. On success it rebuilds the lists after a 500 ms pause,
		/// selects all artists and hides the no-iPod window. On failure it shows the reason,
		/// disables the buttons, restores the artist and album layout and resets the no-iPod
		/// window.
		/// </summary>
		private void InitiateRescan()
		{
			labelStatus.Text = "iPod Rescan Initiated...";
			labelStatus.Refresh();
			ClearAllLists();
			if (iTunesDB.ReScan())
			{
				Thread.Sleep(500);
				this.Cursor = Cursors.WaitCursor;
				InitialListDisplay();
				this.Cursor = Cursors.Default;
				
                ControlPanelButtonsiPodPresent();
				// select all
				if (iTunesDB.iPodStillConnected())
					listBoxArtists.SelectedIndex= 0;
				labelStatus.Text = "iPod Information Updated.";
				labelStatus.Refresh();
                if (noipod != null)
                    noipod.Hide();
			}
			else
			{
				CheckAndDisplayiPodStatus();
				ControlPanelButtonsNoiPod();
				DisplayArtistAlbumLists();
				labelStatus.Refresh();
                if (noipod != null)
                    noipod.Reset();
			}
		}

		/// <summary>
		/// Returns false and writes the reason to the status bar when the iPod is gone or its
		/// database failed to read. A fixed drive is named, as in "iPod Not Found on drive E".
		/// </summary>
		private bool CheckAndDisplayiPodStatus()
		{
			if (!iTunesDB.iPodStillConnected())
			{
				labelStatus.Text = "iPod Not Found";
				if (optForm.iPodDrive != "Auto Detect")
					labelStatus.Text += " on drive "+optForm.iPodDrive.Replace(":\\","");

				return false;
			}
			else if (!iTunesDB.iPodDatabaseReadOK)
			{
				labelStatus.Text = "iPod Database Read Error. Wait for retry...";
				return false;
			}
			

			return true;
		}

		/// <summary>
		/// Creates the hidden notes editor once, sized to the area under the controls and anchored
		/// on all sides so it follows resizes. With no drive found the field stays null, and
		/// callers check for that.
		/// </summary>
		private void InitialiseNotes()
		{
			if (_noteEditorControl!=null)
				return;
			this.Cursor = Cursors.WaitCursor;
		
			string iPodDrive;
			if (optForm.iPodDrive=="Auto Detect")
				iPodDrive = iTunesDB.GetiPodDrive();
			else
				iPodDrive = optForm.iPodDrive;

			if (iPodDrive != "NOTFOUND")
			{
				_noteEditorControl = new noteeditorcontrol1(iPodDrive);
				_noteEditorControl.Location = new Point(0,panelControls.Bottom);
				_noteEditorControl.Size = new Size(ClientRectangle.Width, ClientSize.Height - panelControls.Height);
				_noteEditorControl.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
				this.Controls.Add(_noteEditorControl);
				_noteEditorControl.Visible = false;
			}
			this.Cursor = Cursors.Default;
		}
		/// <summary>
		/// Creates the hidden contacts view. Unlike InitialiseNotes it has no guard, so callers
		/// call it only while _contactsControl is null. The Contacts folder is appended to the
		/// drive, so "E:\\" gives "E:\\Contacts".
		/// </summary>
		private void InitialiseContacts()
		{
			this.Cursor = Cursors.WaitCursor;

			string iPodDrive;
			if (optForm.iPodDrive=="Auto Detect")
				iPodDrive = iTunesDB.GetiPodDrive();
			else
				iPodDrive = optForm.iPodDrive;

			if (iPodDrive != "NOTFOUND")
			{
				_contactsControl = new AddbkControl(_isDemo);
				_contactsControl.Populate(iPodDrive + "Contacts");
				_contactsControl.Location = new Point(0,panelControls.Bottom);
				_contactsControl.Size = new Size(ClientRectangle.Width, ClientSize.Height - panelControls.Height);
				_contactsControl.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
				this.Controls.Add(_contactsControl);
				_contactsControl.Visible = false;
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Opens the purchase page through the shell.
		/// </summary>
		private void labelDemo_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start("http://order.kagi.com/?YOUR_PRODUCT_ID&lang=en");
		}

		/// <summary>
		/// Closes whichever of the contacts and notes views is open. The call passes this as
		/// sender, so the Back button, already hidden by the back click, is not touched again.
		/// </summary>
		private void timerControlDisabled_Tick(object sender, System.EventArgs e)
		{
			timerControlDisabled.Enabled = false;
			
			if (_contactsControl!=null)
				if (_contactsControl.Visible)
					pictureBoxContacts_Click(this, new EventArgs());

			if (_noteEditorControl!=null)
				if (_noteEditorControl.Visible)
					pictureBoxNotes_Click(this, new EventArgs());

			this.Cursor = Cursors.Default;
		}


		private void richTextBoxPodcastNotes_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e)
		{
			Uri uri;
			if (!Uri.TryCreate(e.LinkText, UriKind.Absolute, out uri))
			{
				if (!Uri.TryCreate("http://" + e.LinkText, UriKind.Absolute, out uri))
					return;
			}

			if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto)
				System.Diagnostics.Process.Start(uri.AbsoluteUri);
		}
		

		/// <summary>
		/// Orders library songs by track number alone. Tracks with equal numbers from different
		/// albums have no defined order among themselves, since ArrayList.Sort is not a stable
		/// sort.
		/// </summary>
		public class CSongListComparer : IComparer 
		{
			int IComparer.Compare(Object x, Object y)
			{
				uint int1 = ((s_mhltData)x).track_number,
					int2 = ((s_mhltData)y).track_number;

				return new CaseInsensitiveComparer().Compare(int1, int2);

			}
		}


	}
}
