/*
 * The constructor fills the drive list with "Auto Detect" and the logical drives, then shows the
 * first message through Reset. "Look Again" stores the picked drive, disables itself and raises
 * OnDriveChanged. A later call to Reset restores the message for that drive and enables the button
 * again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace dalrotix
{
	/// <summary>
	/// Shown while no iPod is found. The user picks the drive to look on, "Auto Detect" or one of
	/// the computer's drives, and OnDriveChanged tells the main window.
	/// </summary>
	public class noipodfound : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.Label labelDrive;
		private System.Windows.Forms.ComboBox comboBoxDriveSelect;
		private System.Windows.Forms.Button buttonUseDrive;
		/// <summary>
		/// Holds either "Auto Detect" or a drive root from Environment.GetLogicalDrives; Reset puts
		/// it in the message and selects it again.
		/// </summary>
		private string _drive;

		public event DriveSettingChangedEvent OnDriveChanged;

		public noipodfound(string drive)
		{
			InitializeComponent();

			_drive = drive;
			comboBoxDriveSelect.Items.Add("Auto Detect");
			comboBoxDriveSelect.Items.AddRange(Environment.GetLogicalDrives());
			Reset();
		}

		#region Designer generated code
		private void InitializeComponent()
		{
			this.labelMessage = new System.Windows.Forms.Label();
			this.labelDrive = new System.Windows.Forms.Label();
			this.comboBoxDriveSelect = new System.Windows.Forms.ComboBox();
			this.buttonUseDrive = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelMessage
			// 
			this.labelMessage.Location = new System.Drawing.Point(8, 8);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(272, 48);
			this.labelMessage.TabIndex = 0;
			// 
			// labelDrive
			// 
			this.labelDrive.Location = new System.Drawing.Point(8, 67);
			this.labelDrive.Name = "labelDrive";
			this.labelDrive.Size = new System.Drawing.Size(64, 16);
			this.labelDrive.TabIndex = 1;
			this.labelDrive.Text = "iPod Drive : ";
			// 
			// comboBoxDriveSelect
			// 
			this.comboBoxDriveSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDriveSelect.Location = new System.Drawing.Point(72, 64);
			this.comboBoxDriveSelect.Name = "comboBoxDriveSelect";
			this.comboBoxDriveSelect.Size = new System.Drawing.Size(120, 21);
			this.comboBoxDriveSelect.TabIndex = 2;
			// 
			// buttonUseDrive
			// 
			this.buttonUseDrive.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonUseDrive.Location = new System.Drawing.Point(200, 63);
			this.buttonUseDrive.Name = "buttonUseDrive";
			this.buttonUseDrive.Size = new System.Drawing.Size(80, 23);
			this.buttonUseDrive.TabIndex = 3;
			this.buttonUseDrive.Text = "Look Again";
			this.buttonUseDrive.Click += new System.EventHandler(this.buttonUseDrive_Click);
			// 
			// noipodfound
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(288, 96);
			this.Controls.Add(this.buttonUseDrive);
			this.Controls.Add(this.comboBoxDriveSelect);
			this.Controls.Add(this.labelDrive);
			this.Controls.Add(this.labelMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.Name = "noipodfound";
			this.ShowInTaskbar = false;
			this.Text = "iPod Not Found";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Back to the first state, after a look on the chosen drive found nothing.
		/// </summary>
		public void Reset()
		{
			if (_drive == "Auto Detect")
				labelMessage.Text = "dalroTix could not find an iPod on any drive.\r\nConnect your iPod, or choose the drive it is on.";
			else
				labelMessage.Text = "dalroTix could not find an iPod on drive " + _drive + ".\r\nConnect your iPod, or choose the drive it is on.";

			comboBoxDriveSelect.SelectedItem = _drive;
			buttonUseDrive.Enabled = true;
		}

		private void buttonUseDrive_Click(object sender, System.EventArgs e)
		{
			if (comboBoxDriveSelect.SelectedItem == null)
				return;

			_drive = comboBoxDriveSelect.SelectedItem.ToString();
			labelMessage.Text = "Looking for an iPod on " + _drive + "...";
			// The button stays disabled until Reset is called, so one click raises at most one
			// look.
			buttonUseDrive.Enabled = false;

			if (OnDriveChanged != null)
				OnDriveChanged(this, new DriveEventArgs(_drive));
		}
	}
}
