/*
 * Describes one game file by its name, local path, remote address and UTC write time. The
 * comparison operators order files by that time alone, and Download fetches the remote bytes into
 * the local path.
 */
using System;
using System.IO;

namespace BrasaLio.Castleon.Launcher
{
	public class UpdateFile
	{
		public string Filename { get; set; }
		public string FullPath { get; set; }
		public string PhysicalFilePath { get; set; }
		public string RemoteFile { get; set; }
		public DateTime LastWriteTimeUtc { get; set; }

		public UpdateFile()
		{
		}

		public UpdateFile(FileInfo info)
		{
			Filename = info.Name;
			FullPath = info.FullName;
			LastWriteTimeUtc = info.LastWriteTimeUtc;
		}

		public static bool operator <(UpdateFile left, UpdateFile right)
		{
			return left.LastWriteTimeUtc < right.LastWriteTimeUtc;
		}

		public static bool operator >(UpdateFile left, UpdateFile right)
		{
			return left.LastWriteTimeUtc > right.LastWriteTimeUtc;
		}

		public void Download()
		{
			// Creates the parent folder first, so a file in a new subfolder can still be written.
			Directory.CreateDirectory(Path.GetDirectoryName(FullPath));
			using (WebApiClient client = new WebApiClient())
			{
				// Waits synchronously on the result, so the whole file is in memory before it is
				// written.
				File.WriteAllBytes(FullPath, client.GetByteArrayAsync(RemoteFile).Result);
			}
		}
	}
}
