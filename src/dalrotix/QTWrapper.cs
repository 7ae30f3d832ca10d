/*
 * Plays a queue of track paths one after another through an embedded QuickTime ActiveX control on
 * a form. AddTrackToPlayList enqueues a path and starts a 250 ms timer. On each tick, which runs
 * on the form's thread, the timer loads the next path when nothing is playing. Once the player
 * time reaches the end time, it raises the track-complete event and loads the next path, or, if
 * the queue is empty, clears the player and raises the playlist-complete event. The commands and
 * the tick share _playing, _trackPlayTimeMax and _trackPauseTime.
 */
using System;
using AxQTActiveXPlugin;
using System.ComponentModel;
using System.Collections;
using System.Timers;

namespace dalrotix
{
	/// <summary>
	/// Hidden form hosting the QuickTime plugin that plays a queue of tracks.
	/// </summary>
	public class QTWrapper : System.Windows.Forms.Form
	{
		public event EventHandler OnTrackCompleteEvent;
		public event EventHandler OnPlayListCompleteEvent;

		private System.Collections.Queue _trackList;
		private System.Timers.Timer _checkinterval;
		private bool _playing; //stops checkinterval.elapse acting on empty player leading to infinite loop.
		private int _volume;
		/// <summary>
		/// End time read from the player on each tick while playing. A track counts as finished
		/// once GetTime reaches it, and TrackTime's setter rejects seeks past it. It is 0 until a
		/// tick sees a playing track.
		/// </summary>
		private int _trackPlayTimeMax;
		private AxQTActiveXPlugin.AxQTActiveXPlugin axQTActiveXPlugin1;
		/// <summary>
		/// Player time saved by Pause and restored by Play. 0 means no saved position, so a pause
		/// at time 0 resumes without seeking.
		/// </summary>
		private int _trackPauseTime;

		#region Properties
		public int Volume
		{
			get
			{
				return axQTActiveXPlugin1.GetVolume();
			}
			set
			{
				axQTActiveXPlugin1.SetVolume(value);
				// Kept so GetNextTrack can reapply this volume after each new URL.
				_volume = value;
			}
		}

		public int TrackTime
		{
			//the time always comes from the player control itself
			get
			{
				string status = axQTActiveXPlugin1.GetPluginStatus();
				// Any status containing "Error" makes the getter return 0 without asking the
				// player for its time.
				int errorAt = status.IndexOf("Error");
				if (errorAt==-1)
				{
					int time=0;
					try
					{
						time = axQTActiveXPlugin1.GetTime();
					}
					catch (Exception)
					{
						Console.WriteLine("QTWrapper: QT GetTime call failed");
					}
					return time;
				}
				else
				{
				return 0;
				}
			}
			set
			{
				// Seeks past the last known end time are ignored silently. While that value is
				// still 0, only a seek to 0 is accepted.
				if (value<=_trackPlayTimeMax)
				{
				axQTActiveXPlugin1.Stop();
				axQTActiveXPlugin1.SetTime(value);
				axQTActiveXPlugin1.Play();
				}
			}
		}

		public int TotalTrackTime
		{
			get
			{
				string status = axQTActiveXPlugin1.GetPluginStatus();
				int errorAt = status.IndexOf("Error");
				if (errorAt==-1)
				{
					return axQTActiveXPlugin1.GetDuration();
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Set to false by the constructor when building the control throws. Play, Pause, Stop and
		/// ClearPlayList then return at once.
		/// </summary>
		private bool _qtinstalled = true;
		public bool QTInstalled
		{
			get
			{
				return _qtinstalled;
			}
			set
			{
				_qtinstalled = value;
			}
		}
		#endregion

		public QTWrapper()
		{
			//QT seems to freeze during install of itunes, so this will stop exceptions on winxp
			try
			{
				InitializeComponent();
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				_qtinstalled = false;
			}

			//Instantiate
			_trackList = new System.Collections.Queue();
			_playing = false;
			_trackPlayTimeMax=0;
			_trackPauseTime=0;
			_checkinterval = new System.Timers.Timer(250);
			_checkinterval.Elapsed += new ElapsedEventHandler(checkinterval_Elapsed);
			// The ticks run on this form's thread, as the queue and the player are used there.
			this.CreateHandle();
			_checkinterval.SynchronizingObject = this;
		}

		private void InitializeComponent() 
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(QTWrapper));
			this.axQTActiveXPlugin1 = new AxQTActiveXPlugin.AxQTActiveXPlugin();
			((System.ComponentModel.ISupportInitialize)(this.axQTActiveXPlugin1)).BeginInit();
			this.SuspendLayout();
			// 
			// axQTActiveXPlugin1
			// 
			this.axQTActiveXPlugin1.Enabled = true;
			this.axQTActiveXPlugin1.Location = new System.Drawing.Point(111, 36);
			this.axQTActiveXPlugin1.Name = "axQTActiveXPlugin1";
			this.axQTActiveXPlugin1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axQTActiveXPlugin1.OcxState")));
			this.axQTActiveXPlugin1.TabIndex = 0;
			// 
			// QTWrapper
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(296, 94);
			this.Controls.Add(this.axQTActiveXPlugin1);
			this.Name = "QTWrapper";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.QTWrapper_Closing);
			((System.ComponentModel.ISupportInitialize)(this.axQTActiveXPlugin1)).EndInit();
			this.ResumeLayout(false);

		}

		#region Player commands
		public void AddTrackToPlayList(string trackPath)
		{
			_trackList.Enqueue(trackPath);
			// With the timer on, a queued path is picked up within about 250 ms when nothing is
			// playing.
			if (_checkinterval.Enabled == false)
			{
				_checkinterval.Enabled = true;
			}
		}
	
		public void ClearPlayList()
		{
			if (!_qtinstalled)
			{return;}
			//Clear playlist
			_playing = false;
			_trackList.Clear();
			axQTActiveXPlugin1.Clear();
			axQTActiveXPlugin1.SetURL("");
			// Stopping the timer with the queue empty keeps ticks away from the cleared player
			// until AddTrackToPlayList or SkipNext turns it back on.
			_checkinterval.Enabled = false;
			_trackPlayTimeMax=0;
		}
	
		public void Play()
		{
			if (!_qtinstalled)
			{return;}

			//If time has been paused at
			if (_trackPauseTime!=0)
			{
				axQTActiveXPlugin1.SetTime(_trackPauseTime);
				_trackPauseTime=0;
			}

			axQTActiveXPlugin1.Play();
			_playing=true;
		}
	
		public bool Pause()
		{
			if (!_qtinstalled)
			{return false;}
			//Status check
			string status = axQTActiveXPlugin1.GetPluginStatus();
			int errorAt = status.IndexOf("Error");
			if (errorAt==-1)
			{
				//Get time then stop
				_trackPauseTime = axQTActiveXPlugin1.GetTime();
				axQTActiveXPlugin1.Stop();
				return true;
			}
			// On an error status no position is kept, so the next Play does not seek.
			_trackPauseTime=0;
			return false;
		}

		
		public void Stop()
		{
			if (!_qtinstalled)
			{return;}
			if (!_playing)
			{
				return;
			}
			_trackPauseTime=0;
			axQTActiveXPlugin1.Stop();
		}
	
		public void SkipNext()
		{
			if(_trackList.Count!=0)
			{
				// The timer is off while the next path is loaded and switched on afterwards, even
				// if it was off before the call.
				_checkinterval.Enabled = false;
				GetNextTrack();
				_checkinterval.Enabled = true;
			}
		}
		#endregion


		#region Event Handling
		private void checkinterval_Elapsed(object sender, ElapsedEventArgs eea)
		{
			// The timer stays off for the whole tick so a slow plugin call or event handler cannot
			// overlap the next tick. It is switched back on at the end in every case.
			_checkinterval.Enabled=false;

			if (_playing)
			{
				_trackPlayTimeMax=axQTActiveXPlugin1.GetEndTime();
			}

			try
			{
				//If we are playing a track and the player time has reached its end
				if (_playing && axQTActiveXPlugin1.GetTime()>=_trackPlayTimeMax)
				{

					if (OnTrackCompleteEvent!=null)
					{
						OnTrackCompleteEvent(this, new EventArgs()); 
					}

					//If there are more tracks
					if (_trackList.Count!=0)
					{
						GetNextTrack();
					}
					else
					{
						//theres no more tracks, we havnt started another one.
						_playing=false;
						axQTActiveXPlugin1.Clear();
						_checkinterval.Enabled = false;

						//Raise End of Playlist Event
						if (OnPlayListCompleteEvent!=null) 
						{
							OnPlayListCompleteEvent(this, new EventArgs()); 
						}
					}
				}
				else if (!_playing &&_trackList.Count!=0)
				{
					GetNextTrack();
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString()+"\r\n");
			}

			_checkinterval.Enabled=true;
		}

		private void GetNextTrack()
		{
			if (_trackList.Count != 0)
			{
				string trackPath = (string)_trackList.Dequeue();
				// An entry equal to "NOTFOUND" is removed without loading anything and without
				// changing _playing.
				if (trackPath != "NOTFOUND")
				{
					_playing = true;
					axQTActiveXPlugin1.SetURL(trackPath);
					axQTActiveXPlugin1.SetVolume(_volume); //set previously chosen volume
					
				}
			}
		}
        #endregion

		private void QTWrapper_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The timer is stopped first, even without QuickTime, so no tick touches the control
			// while it is cleared and disposed.
			_checkinterval.Enabled=false;
			if (!_qtinstalled)
			{return;}
			axQTActiveXPlugin1.Clear();
			axQTActiveXPlugin1.Dispose();
		}
	}
}
