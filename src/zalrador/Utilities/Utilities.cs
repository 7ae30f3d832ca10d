using System;
using System.IO;

namespace zalrador.Utilities
{
	/// <summary>
	/// Formatting of times, sizes and ratings for display, file name cleaning and the free space
	/// check used by the copy.
	/// </summary>
	public class Utilities
	{
		/// <summary>
		/// Replaces each character that a folder or file name may not hold with '_'.
		/// </summary>
		public static void RemoveIllegalChars(ref string name)
		{
			if (name == null)
				return;

			foreach (char c in @"\/:*?""<>|")
				name = name.Replace(c, '_');
		}

		/// <summary>
		/// Milliseconds as "m:ss", e.g. 125000 gives "2:05". Zero or less gives "".
		/// </summary>
		public static string ConvertToTime(int ms)
		{
			if (ms <= 0)
				return "";

			int seconds = ms / 1000;
			return (seconds / 60).ToString() + ":" + (seconds % 60).ToString("00");
		}

		/// <summary>
		/// Milliseconds as "h:mm:ss", or "m:ss" under an hour.
		/// </summary>
		public static string formatTime(ulong ms)
		{
			ulong seconds = ms / 1000;
			if (seconds < 3600)
				return (seconds / 60).ToString() + ":" + (seconds % 60).ToString("00");

			return (seconds / 3600).ToString() + ":" + (seconds / 60 % 60).ToString("00") + ":" + (seconds % 60).ToString("00");
		}

		/// <summary>
		/// Bytes in the largest unit that keeps a whole part, e.g. 4404019 gives "4.2 MB".
		/// </summary>
		public static string formatFileSize(ulong bytes)
		{
			if (bytes < 1024)
				return bytes.ToString() + " bytes";
			if (bytes < 1024 * 1024)
				return (bytes / 1024.0).ToString("0.0") + " KB";
			if (bytes < 1024 * 1024 * 1024)
				return (bytes / (1024.0 * 1024)).ToString("0.0") + " MB";

			return (bytes / (1024.0 * 1024 * 1024)).ToString("0.0") + " GB";
		}

		/// <summary>
		/// Ratings run from 0 to 100, 20 a star, e.g. 60 gives "***".
		/// </summary>
		public static string formatRating(uint rating)
		{
			return new string('*', (int)(rating / 20));
		}

		/// <summary>
		/// True when the volume that holds path has at least bytes free. The folder need not
		/// exist yet: the volume is the one whose root is the longest start of the full path.
		/// </summary>
		public static bool checkDiskSpace(ulong bytes, string path)
		{
			string fullPath = Path.GetFullPath(path);
			DriveInfo volume = null;

			foreach (DriveInfo drive in DriveInfo.GetDrives())
			{
				if (!drive.IsReady)
					continue;
				string root = drive.RootDirectory.FullName;
				if (fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) && (volume == null || root.Length > volume.RootDirectory.FullName.Length))
					volume = drive;
			}

			return volume != null && (ulong)volume.AvailableFreeSpace >= bytes;
		}
	}
}
