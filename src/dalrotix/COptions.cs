using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace dalrotix
{
	/// <summary>
	/// Options dialog whose controls hold the live settings. The constructor loads them from
	/// HKCU\Software\taltanix\podcopy, and OK writes them back. The getters read the controls
	/// directly, so they reflect the current state whether or not OK was pressed.
	/// </summary>
	public class COptions : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBoxSavePath;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonOptionsOk;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		private string _savePath;
		private bool _scanningDrives;
		private System.Windows.Forms.TrackBar trackBarVolume;
		private System.Windows.Forms.GroupBox groupBoxVolume;
		private System.Windows.Forms.CheckBox checkBoxAskITunes;
		private System.Windows.Forms.CheckBox checkBoxPlaylists;
		private System.Windows.Forms.CheckBox checkBoxSaveSearch;
		private System.Windows.Forms.Label labelRegisteredUser;
		private System.Windows.Forms.CheckBox checkBoxPrefixTrackNames;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBoxDriveSelect;

		// The container.
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Constructor for the class.
		/// </summary>
		public COptions()
		{
			// Magic code to initialize all the goodies.
			InitializeComponent();

			// Cause us not to appear in the taskbar.
			this.ShowInTaskbar = false;

			// This must be cleared before the drive list is first filled. When set, selection
			// changes during a rebuild do not raise OnDriveChanged.
			_scanningDrives = false;

			// Populate the drive options.
			this.populateDriveOptions();

			// Load the options.
			loadOptions();

		} // End constructor

		/// <summary>
		/// Releases the resources used by the form.
		/// </summary>
		/// <param flag="disposing">True if should be disposed.</param>
		protected override void Dispose( bool disposing ) 
		{
			// Check first.
			if( disposing )
			{
				// Check that it's not empty.
				if ( components != null )
					components.Dispose();

			} // End if

			// Call base destructor.
			base.Dispose(disposing);

		} // End method

		//
		// This method is called from the constructor to initialize all the goodies.
		//
		private void InitializeComponent()
		{
			this.textBoxSavePath = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.buttonOptionsOk = new System.Windows.Forms.Button();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.trackBarVolume = new System.Windows.Forms.TrackBar();
			this.groupBoxVolume = new System.Windows.Forms.GroupBox();
			this.checkBoxAskITunes = new System.Windows.Forms.CheckBox();
			this.checkBoxPlaylists = new System.Windows.Forms.CheckBox();
			this.checkBoxSaveSearch = new System.Windows.Forms.CheckBox();
			this.labelRegisteredUser = new System.Windows.Forms.Label();
			this.checkBoxPrefixTrackNames = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBoxDriveSelect = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.trackBarVolume)).BeginInit();
			this.groupBoxVolume.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxSavePath
			// 
			this.textBoxSavePath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textBoxSavePath.Location = new System.Drawing.Point(8, 32);
			this.textBoxSavePath.Name = "textBoxSavePath";
			this.textBoxSavePath.Size = new System.Drawing.Size(224, 20);
			this.textBoxSavePath.TabIndex = 2;
			this.textBoxSavePath.Text = "";
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Location = new System.Drawing.Point(8, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "Music save folder";
			// 
			// buttonOptionsOk
			// 
			this.buttonOptionsOk.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
			this.buttonOptionsOk.BackColor = System.Drawing.Color.Lime;
			this.buttonOptionsOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOptionsOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonOptionsOk.Location = new System.Drawing.Point(197, 272);
			this.buttonOptionsOk.Name = "buttonOptionsOk";
			this.buttonOptionsOk.TabIndex = 4;
			this.buttonOptionsOk.Text = "OK";
			this.buttonOptionsOk.Click += new System.EventHandler(this.buttonOptionsOk_Click);
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonBrowse.Location = new System.Drawing.Point(240, 32);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(32, 20);
			this.buttonBrowse.TabIndex = 5;
			this.buttonBrowse.Text = "...";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// trackBarVolume
			// 
			this.trackBarVolume.BackColor = System.Drawing.SystemColors.Control;
			this.trackBarVolume.LargeChange = 10;
			this.trackBarVolume.Location = new System.Drawing.Point(20, 18);
			this.trackBarVolume.Maximum = 255;
			this.trackBarVolume.Name = "trackBarVolume";
			this.trackBarVolume.Size = new System.Drawing.Size(224, 45);
			this.trackBarVolume.SmallChange = 10;
			this.trackBarVolume.TabIndex = 6;
			this.trackBarVolume.TickFrequency = 26;
			this.trackBarVolume.Value = 255;
			this.trackBarVolume.ValueChanged += new System.EventHandler(this.trackBarVolume_ValueChanged);
			// 
			// groupBoxVolume
			// 
			this.groupBoxVolume.BackColor = System.Drawing.Color.Transparent;
			this.groupBoxVolume.Controls.Add(this.trackBarVolume);
			this.groupBoxVolume.Location = new System.Drawing.Point(8, 184);
			this.groupBoxVolume.Name = "groupBoxVolume";
			this.groupBoxVolume.Size = new System.Drawing.Size(264, 72);
			this.groupBoxVolume.TabIndex = 8;
			this.groupBoxVolume.TabStop = false;
			this.groupBoxVolume.Text = "Playback Volume";
			// 
			// checkBoxAskITunes
			// 
			this.checkBoxAskITunes.BackColor = System.Drawing.Color.Transparent;
			this.checkBoxAskITunes.Checked = true;
			this.checkBoxAskITunes.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxAskITunes.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.checkBoxAskITunes.Location = new System.Drawing.Point(8, 64);
			this.checkBoxAskITunes.Name = "checkBoxAskITunes";
			this.checkBoxAskITunes.Size = new System.Drawing.Size(160, 16);
			this.checkBoxAskITunes.TabIndex = 10;
			this.checkBoxAskITunes.Text = "Ask before starting iTunes.";
			// 
			// checkBoxPlaylists
			// 
			this.checkBoxPlaylists.BackColor = System.Drawing.Color.Transparent;
			this.checkBoxPlaylists.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.checkBoxPlaylists.Location = new System.Drawing.Point(8, 80);
			this.checkBoxPlaylists.Name = "checkBoxPlaylists";
			this.checkBoxPlaylists.Size = new System.Drawing.Size(240, 16);
			this.checkBoxPlaylists.TabIndex = 11;
			this.checkBoxPlaylists.Text = "Save playlists under Artist/Album folders.";
			// 
			// checkBoxSaveSearch
			// 
			this.checkBoxSaveSearch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.checkBoxSaveSearch.Location = new System.Drawing.Point(8, 96);
			this.checkBoxSaveSearch.Name = "checkBoxSaveSearch";
			this.checkBoxSaveSearch.Size = new System.Drawing.Size(240, 16);
			this.checkBoxSaveSearch.TabIndex = 12;
			this.checkBoxSaveSearch.Text = "Save search results as Playlists.";
			// 
			// labelRegisteredUser
			// 
			this.labelRegisteredUser.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.labelRegisteredUser.BackColor = System.Drawing.Color.Transparent;
			this.labelRegisteredUser.Location = new System.Drawing.Point(8, 272);
			this.labelRegisteredUser.Name = "labelRegisteredUser";
			this.labelRegisteredUser.Size = new System.Drawing.Size(176, 24);
			this.labelRegisteredUser.TabIndex = 13;
			this.labelRegisteredUser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// checkBoxPrefixTrackNames
			// 
			this.checkBoxPrefixTrackNames.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.checkBoxPrefixTrackNames.Location = new System.Drawing.Point(8, 112);
			this.checkBoxPrefixTrackNames.Name = "checkBoxPrefixTrackNames";
			this.checkBoxPrefixTrackNames.Size = new System.Drawing.Size(240, 16);
			this.checkBoxPrefixTrackNames.TabIndex = 14;
			this.checkBoxPrefixTrackNames.Text = "Prefix saved track names with track number.";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 144);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 15;
			this.label1.Text = "iPod Drive : ";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboBoxDriveSelect
			// 
			this.comboBoxDriveSelect.Location = new System.Drawing.Point(72, 142);
			this.comboBoxDriveSelect.Name = "comboBoxDriveSelect";
			this.comboBoxDriveSelect.Size = new System.Drawing.Size(96, 21);
			this.comboBoxDriveSelect.TabIndex = 16;
			this.comboBoxDriveSelect.DropDown += new System.EventHandler(this.comboBoxDriveSelect_DropDown);
			this.comboBoxDriveSelect.SelectedIndexChanged += new System.EventHandler(this.comboBoxDriveSelect_SelectedIndexChanged);
			// 
			// COptions
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(282, 304);
			this.Controls.Add(this.comboBoxDriveSelect);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.checkBoxPrefixTrackNames);
			this.Controls.Add(this.labelRegisteredUser);
			this.Controls.Add(this.checkBoxSaveSearch);
			this.Controls.Add(this.checkBoxPlaylists);
			this.Controls.Add(this.checkBoxAskITunes);
			this.Controls.Add(this.textBoxSavePath);
			this.Controls.Add(this.groupBoxVolume);
			this.Controls.Add(this.buttonBrowse);
			this.Controls.Add(this.buttonOptionsOk);
			this.Controls.Add(this.label2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.Name = "COptions";
			this.Text = "Options";
			this.VisibleChanged += new System.EventHandler(this.COptions_VisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.trackBarVolume)).EndInit();
			this.groupBoxVolume.ResumeLayout(false);
			this.ResumeLayout(false);

		} // End method

		//
		// Initializes the drive populator.
		//
		private void populateDriveOptions()
		{
			// Clear the combobox.
			this.comboBoxDriveSelect.Items.Clear();

			// Add the first item.
			this.comboBoxDriveSelect.Items.Add( "Auto Detect" );

			// Declare a string array.
			string[] inStrings;

			// Retreive a list of drives.
			inStrings = Environment.GetLogicalDrives();

			// Add them.
			this.comboBoxDriveSelect.Items.AddRange( inStrings );

			// Refresh.
			this.comboBoxDriveSelect.Refresh();

		} // End method
 
		//
		// Called to save and exit dialog.
		//
		/// <summary>
		/// Universal Event Handler.
		/// </summary>
		/// <param flag="sender">The sender object.</param>
		/// <param flag="e">The arguements.</param>
		private void buttonOptionsOk_Click(object sender, System.EventArgs e)
		{
			// Save the music path.
			_savePath = textBoxSavePath.Text;

			// Save the options to the registry.
			saveOptions();

			// Cause us to close.  This will take care of things.
			Close();

		}//End method

		/// <summary>
		/// Launch the folder browser.
		/// </summary>
		/// <param flag="sender">The sender object.</param>
		/// <param flag="e">The arguements.</param>
		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			// Check the return type.
			if( folderBrowserDialog.ShowDialog( this ) == DialogResult.OK )

				// Assign text.
				this.textBoxSavePath.Text = folderBrowserDialog.SelectedPath;

		} // End method

		//
		// Called to save the options in the registry.
		//
		private void saveOptions()
		{
			// Any failure is only written to the console. The OK handler still closes the dialog,
			// so a failed save goes unnoticed by the user.
			try
			{
				// Make sure that we are allowed to do this.
				System.Security.Permissions.RegistryPermission regPerm = 
					new System.Security.Permissions.RegistryPermission ( 
					System.Security.Permissions.RegistryPermissionAccess.Create,
					@"HKEY_CURRENT_USER\Software" ) ;

				// Pointer to the startup key.
				Microsoft.Win32.RegistryKey topLevelKey;
			
				// Open the key.
				topLevelKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey( "Software", true );

				// CreateSubKey opens the key if it already exists, so repeated saves reuse the
				// same key.
				Microsoft.Win32.RegistryKey inKey;

				// Create the key.
				inKey = topLevelKey.CreateSubKey( "taltanix" ).CreateSubKey( "podcopy" ) ;

				// Record the static info.
				inKey.SetValue( "SavePath", _savePath );
				// Stored as an int (DWORD), because loadOptions casts it back with (int). A value
				// of another type would throw there.
				inKey.SetValue( "Volume", trackBarVolume.Value );
				// Flags are stored as 1 or 0. On load only 1 counts as checked, so any other
				// stored number reads as unchecked.
				inKey.SetValue( "AskiTunes", (checkBoxAskITunes.Checked ? 1 : 0) );
				inKey.SetValue( "SavePlaylistAA", (checkBoxPlaylists.Checked ? 1 : 0) );
				inKey.SetValue( "SaveSearchAsPl", (checkBoxSaveSearch.Checked ? 1 : 0) );
				inKey.SetValue( "PrefixTrackNames", (checkBoxPrefixTrackNames.Checked ? 1 : 0) );
				// The combo text is saved as is, so the literal "Auto Detect" is stored when no
				// drive is chosen.
				inKey.SetValue( "iPodDrive", comboBoxDriveSelect.Text );

				// Close.
				inKey.Close();

			} // End try
			catch ( Exception inException )
			{
				// Log it.
				Console.WriteLine( inException.ToString() + "\r\n" );

			}

		}

		//
		// Called to load the options from the user registry.
		//
		private void loadOptions()
		{
			// An exception at any step abandons the rest of the load. Settings already applied
			// stay, and the others keep their designer values. For example, a Volume outside
			// 0..255 makes the TrackBar setter throw, so every later setting keeps its designer
			// value.
			try
			{
				// Default values.
				bool savePath = false;
				bool volume = false;
				bool askITunes = false;
				bool playlistsAA = false;
				bool saveSearchAsPl = false;
				bool prefixTrackNames = false;
				bool drive = false;

				// Open the registry.
				Microsoft.Win32.RegistryKey softWare = Microsoft.Win32.Registry.CurrentUser.OpenSubKey( "Software", true );

				// Get the software keys.
				ArrayList softWareKeys = new ArrayList( softWare.GetSubKeyNames() );

				// Check if the key is there.
				if ( !softWareKeys.Contains( "taltanix" ) )

					// Create the key.
					softWare = softWare.CreateSubKey( "taltanix" );

				// Exists.
				else
					// Open it.
					softWare = softWare.OpenSubKey( "taltanix", true );

				// Clear.
				softWareKeys.Clear();

				// Add new keys.
				softWareKeys.AddRange( softWare.GetSubKeyNames()  );

				// Check if the key is there.
				if ( !softWareKeys.Contains( "podcopy" ) )

					// Create the key.
					softWare = softWare.CreateSubKey( "podcopy" );

				// Exists.
				else
					// Open it.
					softWare = softWare.OpenSubKey( "podcopy" );

				// Retrieve the value names.
				String[] valueNames = softWare.GetValueNames();
 
				// ENUMERATE.
				foreach( String s in valueNames )
				{
					// Differentiate.
					switch( s )
					{
						// Only value names that are present are flagged. Missing names fall back
						// to defaults below, and unknown names are ignored. "UserId" is read
						// separately.
						case "SavePath":
							
							// Got it.
							savePath = true;

							break;

						case "Volume":
							
							// Got it.
							volume = true;

							break;

						case "AskiTunes":
							
							// Got it.
							askITunes = true;

							break;

						case "SavePlaylistAA":

							playlistsAA = true;

							break;

						case "SaveSearchAsPl":
							
							saveSearchAsPl = true;

							break;

						case "PrefixTrackNames":
							
							prefixTrackNames = true;

							break;

						case "iPodDrive":
							
							// Got it.
							drive = true;

							break;
					}

				} // End ENUMERATE.

				// Initialize a local string.
				string userID = (string)softWare.GetValue("UserId");

				// Set.
				if( userID != null )
					this.labelRegisteredUser.Text = userID;

				// Default if not specified.
				if ( !savePath )
					_savePath = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + @"\Music";

				// Load the saved value.
				else
					_savePath = (string)softWare.GetValue("SavePath");

				// Default if not specified.
				if ( !volume )
					trackBarVolume.Value = 100;

				// Load the saved value.
				else
					trackBarVolume.Value = (int)softWare.GetValue( "Volume" );

				// Default if not specified.
				if ( !askITunes )
					this.checkBoxAskITunes.Checked = true ;

				// Load the saved value.
				else
					this.checkBoxAskITunes.Checked = ( (int)softWare.GetValue( "AskiTunes" ) == 1 );

				// Sanity check.
				if( _savePath == null || _savePath == "" )
					_savePath = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + @"\Music";
				
				// Default if not specified.
				if ( !playlistsAA )
					this.checkBoxPlaylists.Checked = false;

				// Load the saved value.
				else
					this.checkBoxPlaylists.Checked = ( (int)softWare.GetValue( "SavePlaylistAA" ) == 1 );

				// Update.
				this.textBoxSavePath.Text = _savePath;

				// Default if not specified.
				if ( !saveSearchAsPl )
					this.checkBoxSaveSearch.Checked = true;

				// Load the saved value.
				else
					this.checkBoxSaveSearch.Checked = ( (int)softWare.GetValue( "SaveSearchAsPl" ) == 1 );

				// Default if not specified.
				if ( !prefixTrackNames )
					this.checkBoxPrefixTrackNames.Checked = true;

				// Load the saved value.
				else
					this.checkBoxPrefixTrackNames.Checked = ( (int)softWare.GetValue( "PrefixTrackNames" ) == 1 );

				// Default if not specified.
				if ( !drive )
					this.comboBoxDriveSelect.Text = "Auto Detect";

				// Load the saved value.
				else
					this.comboBoxDriveSelect.Text = (string)softWare.GetValue( "iPodDrive" );

				// Close main key.
				softWare.Close();

			} // End try
			catch( Exception inException )
			{
				// Log it.
				Console.WriteLine( inException.ToString() + "\r\n" );
			}

		} // End method

		/// <summary>
		/// Update the save path display.
		/// </summary>
		/// <param flag="sender">The sender object.</param>
		/// <param flag="e">The arguements.</param>
		private void COptions_VisibleChanged(object sender, System.EventArgs e)
		{
			// Check if we are visible.
			if( this.Visible )
				
				// Reset.
				this.textBoxSavePath.Text = _savePath;

		} // End method

		/// <summary>
		/// Called by the volume changed event.
		/// </summary>
		/// <param flag="sender">The sender object.</param>
		/// <param flag="e">The arguements.</param>
		private void trackBarVolume_ValueChanged(object sender, System.EventArgs e)
		{
			// Check if anyone is attached.
			if( OnVolumeChanged != null )

				// FIRE.
				OnVolumeChanged( this, new VolumeEventArgs(trackBarVolume.Value ) );
				
		} // End method

		/// <summary>
		/// Called by the drive changed event.
		/// </summary>
		/// <param flag="sender">The sender object.</param>
		/// <param flag="e">The arguements.</param>
		private void comboBoxDriveSelect_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Check if we are scanning.
			if( OnDriveChanged != null && ! _scanningDrives )

				// FIRE.
				OnDriveChanged( this, new DriveEventArgs( this.comboBoxDriveSelect.Text ) );

		} // End method

		/// <summary>
		/// Called to scan for new drives.
		/// </summary>
		/// <param flag="sender">The sender object.</param>
		/// <param flag="e">The arguements.</param>
		private void comboBoxDriveSelect_DropDown(object sender, System.EventArgs e)
		{
			// Set flag.
			_scanningDrives = true;

			// Capture old value.
			string oldItem = this.comboBoxDriveSelect.Text;

			// Populate.
			populateDriveOptions();

			// Restore old value.
			this.comboBoxDriveSelect.Text = oldItem;

			// Release.
			_scanningDrives = false;

		} // End method

		/// <summary>
		/// Property to retreive or set the save path.
		/// </summary>
		public string SavePath
		{
			get 
			{
				// Return.
				return _savePath;
			}

			// This only updates the field and text box. The value reaches the registry only when
			// saveOptions runs.
			set
			{
				// Save.
				_savePath = value;

				// Update the display.
				this.textBoxSavePath.Text = _savePath;	
			}

		} // End property

		/// <summary>
		/// Property to set the playback volume.
		/// </summary>
		public int Volume
		{
			// Range is 0..255 as set in the designer. A missing registry value loads as 100, not
			// the designer's 255.
			get
			{
				// Return.
				return trackBarVolume.Value;
			}

			set
			{
				// Setting a value outside 0..255 throws. A changed value raises OnVolumeChanged
				// through ValueChanged. During construction no handler is attached yet, so loading
				// the volume fires nothing.
				trackBarVolume.Value = value;
			}

		} // End property

		/// <summary>
		/// Property to return the value of checkbox.
		/// </summary>
		public bool AskBeforeiTunes
		{
			get
			{
				// Return.
				return checkBoxAskITunes.Checked;
			}

		} // End property

		/// <summary>
		/// Property to return the value of checkbox.
		/// </summary>
		public bool SavePlaylistsAsArtistAlbum
		{
			get
			{
				// Return.
				return checkBoxPlaylists.Checked;
			}

		} // End property

		/// <summary>
		/// Property to return the value of checkbox.
		/// </summary>
		public bool SaveSearchResultsAsPlaylist
		{
			get
			{
				// Return.
				return checkBoxSaveSearch.Checked;
			}

		} // End property

		/// <summary>
		/// Property to return the value of checkbox.
		/// </summary>
		public bool PrefixTrackNamesWithTrackNumber
		{
			get
			{
				// Return.
				return checkBoxPrefixTrackNames.Checked;
			}

		} // End property

		/// <summary>
		/// The setter saves every option, not just the drive. It saves _savePath rather than the
		/// text box contents, so a path typed but not confirmed with OK is not written.
		/// </summary>
		public string iPodDrive
		{
			get { 	
				// Return.
				return comboBoxDriveSelect.Text;
			}
			// After saving, OnDriveChanged is raised directly, even if the combo selection did not
			// change. It is still suppressed while a drop-down rescan is running. Setting Text can
			// also trigger SelectedIndexChanged on its own, so handlers can see the event more
			// than once.
			set{ 	
				// Update.
				comboBoxDriveSelect.Text = value;

				// Save.
				saveOptions();

				// FIRE.
				comboBoxDriveSelect_SelectedIndexChanged( this, new EventArgs() );

			}

		} // End property

		/// <summary>
		/// Define a volume changed event.
		/// </summary>
		public event VolumeSettingChangedEvent OnVolumeChanged;

		/// <summary>
		/// Define a drive changed changed event.
		/// </summary>
		public event DriveSettingChangedEvent OnDriveChanged;

	}
}
