/*
 * A fixed dialog: the caller sets CopyLimit before showing it, which writes the limit into the
 * message, and OK or Enter closes it with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace dalrotix
{
	/// <summary>
	/// Tells the user of the demo version that a copy was refused, and how many songs it copies.
	/// </summary>
	public class DemoMessage : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.Button buttonOk;

		public DemoMessage()
		{
			InitializeComponent();
		}

		#region Designer generated code
		private void InitializeComponent()
		{
			this.labelMessage = new System.Windows.Forms.Label();
			this.buttonOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelMessage
			// 
			this.labelMessage.Location = new System.Drawing.Point(8, 8);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(272, 72);
			this.labelMessage.TabIndex = 0;
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonOk.Location = new System.Drawing.Point(205, 88);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.TabIndex = 1;
			this.buttonOk.Text = "OK";
			// 
			// DemoMessage
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(288, 120);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.labelMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DemoMessage";
			this.ShowInTaskbar = false;
			this.Text = "dalroTix Demo";
			this.ResumeLayout(false);

		}
		#endregion

		public int CopyLimit
		{
			set
			{
				// With no getter, the limit lives only in the label text, and each set replaces
				// the whole message.
				labelMessage.Text = "This demo version of dalroTix copies at most " + value.ToString() + " songs, and this copy would go past that.\r\n\r\nPurchase the full version to copy all of your songs.";
			}
		}
	}
}
