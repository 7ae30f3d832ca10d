using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace dalrotix.Tests
{
	/// <summary>
	/// Drives the program's own classes as the program joins them: the sample iPod written to "/"
	/// (the only drive Mono gives), the main window made and shown as Main does, its handlers
	/// called by name. Dialogs that a handler opens are closed and their titles kept.
	/// </summary>
	public static class Harness
	{
		public const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		public static System.Collections.Generic.List<string> DialogsSeen = new System.Collections.Generic.List<string>();
		public static DialogResult DialogAnswer = DialogResult.Cancel;
		private static System.Windows.Forms.Timer _dismisser;

		public static string Temp(string name)
		{
			string folder = Path.Combine(Path.GetTempPath(), "dalrotix-tests", name);
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>
		/// A fresh sample iPod, no Play Counts, default options, no key file and no songs copied (so
		/// the window begins a new trial, as a first run does), and the stand-ins' stores in folders
		/// of their own.
		/// </summary>
		public static void FreshIPod()
		{
			stubs.iPodImage.WriteSample("/");
			File.Delete("/iPod_Control/iTunes/Play Counts");
			File.Delete("/dtxcal.dat");
			if (Directory.Exists("/Notes"))
				Directory.Delete("/Notes", true);
			if (Directory.Exists("/Contacts"))
				Directory.Delete("/Contacts", true);
			RegistryKey options = Registry.CurrentUser.CreateSubKey(@"Software\taltanix\podcopy");
			foreach (string name in options.GetValueNames())
				options.DeleteValue(name);
			options.Close();
			Environment.SetEnvironmentVariable("DALROTIX_ITUNES_DIR", Temp("itunes"));
			Environment.SetEnvironmentVariable("DALROTIX_OUTLOOK_DIR", Temp("outlook"));
			new zalrador.itunesdb.iTunesDB();
			zalrador.itunesdb.iTunesDB.iPodDrive = null;
			DialogsSeen.Clear();
			DialogAnswer = DialogResult.Cancel;
		}

		/// <summary>
		/// The main window as Main makes it, shown, after its first scan.
		/// </summary>
		public static listings Start()
		{
			FreshIPod();
			listings form = new listings();
			form.Show();
			Call(form, "timerStartUp_Tick", form, EventArgs.Empty);
			Pump();
			Set(form, "m_destPath", Temp("music"));
			return form;
		}

		public static void Stop(Form form)
		{
			form.Close();
			form.Dispose();
		}

		public static object Call(object target, string method, params object[] args)
		{
			try
			{
				return target.GetType().GetMethod(method, All).Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		public static void Click(object target, string method)
		{
			DismissDialogs();
			Call(target, method, target, EventArgs.Empty);
		}

		public static T Get<T>(object target, string field)
		{
			return (T)target.GetType().GetField(field, All).GetValue(target);
		}

		public static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, All).SetValue(target, value);
		}

		public static void Pump()
		{
			for (int i = 0; i < 5; i++)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		/// <summary>
		/// Pumps messages until the condition holds, at most the given seconds.
		/// </summary>
		public static bool WaitFor(Func<bool> condition, int seconds)
		{
			DateTime until = DateTime.Now.AddSeconds(seconds);
			while (!condition())
			{
				if (DateTime.Now > until)
					return false;
				Application.DoEvents();
				Thread.Sleep(50);
			}
			return true;
		}

		/// <summary>
		/// From now on, each modal dialog is answered with DialogAnswer and its title kept.
		/// </summary>
		public static void DismissDialogs()
		{
			if (_dismisser != null)
				return;
			_dismisser = new System.Windows.Forms.Timer();
			_dismisser.Interval = 100;
			_dismisser.Tick += delegate
			{
				foreach (Form f in new ArrayList(Application.OpenForms))
				{
					if (f.Modal)
					{
						DialogsSeen.Add(f.Text);
						f.DialogResult = DialogAnswer;
						f.Close();
					}
				}
			};
			_dismisser.Start();
		}

		public static ListViewItem Row(ListView list, string text)
		{
			foreach (ListViewItem lvi in list.Items)
				if (lvi.Text == text)
					return lvi;
			return null;
		}

		public static void SelectRows(ListView list, params string[] texts)
		{
			foreach (ListViewItem lvi in list.Items)
				lvi.Selected = Array.IndexOf(texts, lvi.Text) != -1;
			Pump();
		}
	}
}
