// Stand-in for the QuickTime ActiveX player control (AxQTActiveXPlugin). It makes no sound: it
// keeps the clock of a track as the player would, in QuickTime's units of 600 a second. A track
// lasts as long as its file's size takes at 128 kbit/s; a missing file gives an error status.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace AxQTActiveXPlugin
{
	public class AxQTActiveXPlugin : Control, ISupportInitialize
	{
		private const int UnitsPerSecond = 600;
		private const int BytesPerSecond = 16000;
		private string _status = "";
		private int _duration;
		private int _volume = 255;
		private int _startTime;
		private DateTime _startedAt;
		private bool _running;

		public AxHost.State OcxState
		{
			get { return null; }
			set { }
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		public string GetPluginStatus()
		{
			return _status;
		}

		/// <summary>
		/// Loads the file and starts it at once; an empty URL unloads the player.
		/// </summary>
		public void SetURL(string url)
		{
			_running = false;
			_startTime = 0;
			_duration = 0;
			if (url == "")
			{
				_status = "";
			}
			else if (!File.Exists(url))
			{
				_status = "Error: -43 file not found";
			}
			else
			{
				_status = "Playable";
				_duration = (int)(new FileInfo(url).Length * UnitsPerSecond / BytesPerSecond);
				Play();
			}
		}

		public void Play()
		{
			_startedAt = DateTime.Now;
			_running = _duration > 0;
		}

		public void Stop()
		{
			_startTime = GetTime();
			_running = false;
		}

		public void Clear()
		{
			SetURL("");
		}

		public int GetTime()
		{
			if (!_running)
				return _startTime;
			int time = _startTime + (int)((DateTime.Now - _startedAt).TotalSeconds * UnitsPerSecond);
			return Math.Min(time, _duration);
		}

		public void SetTime(int time)
		{
			_startTime = Math.Max(0, Math.Min(time, _duration));
			_startedAt = DateTime.Now;
		}

		public int GetDuration()
		{
			return _duration;
		}

		public int GetEndTime()
		{
			return _duration;
		}

		public int GetVolume()
		{
			return _volume;
		}

		public void SetVolume(int volume)
		{
			_volume = volume;
		}
	}
}
