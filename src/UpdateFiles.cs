/*
 * Builds the list of files needing an update and downloads them in turn. Load reads the remote
 * list from the FileListUrl setting, maps each entry to a path under the launcher directory and
 * adds local copies that compare lower than their remote entry, noting the remote path on each.
 * DownloadFiles raises a start and a completion event around each download.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;

namespace BrasaLio.Castleon.Launcher
{
	public class UpdateFiles : List<UpdateFile>
	{
		public UpdateFiles() : base()
		{
			
		}

		public EventHandler<FileDownloadEventArgs> FileDownloadStarted;
		public EventHandler<FileDownloadEventArgs> FileDownloadCompleted;
		public EventHandler<FileCompareEventArgs> FileCompared;

		public void Load()
		{
			using (WebApiClient client = new WebApiClient())
			{
				List<UpdateFile> remoteFiles = client.Get<List<UpdateFile>>(ConfigurationManager.AppSettings["FileListUrl"]);
				foreach (var remote in remoteFiles)
				{
					this.FileCompared(this, new FileCompareEventArgs(remote.Filename));

					FileInfo localInfo = GetLocal(remote);
					if (localInfo == null)
					{
						continue;
					}
					UpdateFile local = new UpdateFile(localInfo);
					if (local < remote)
					{
						local.RemoteFile = remote.FullPath;
						this.Add(local);
					}
				}
			}
		}

		/// <summary>
		/// Decodes the base64 path as ASCII, keeps what follows games\Castleon2D\ and resolves it
		/// against the launcher directory, returning null if the result lands outside it. With base
		/// C:\Game, ...games\Castleon2D\data\a.png gives C:\Game\data\a.png, but a tail of ..\x
		/// gives C:\x and is rejected.
		/// </summary>
		private static FileInfo GetLocal(UpdateFile file)
		{
			string path = Encoding.ASCII.GetString(Convert.FromBase64String(file.PhysicalFilePath));
			int pos = path.IndexOf("games\\Castleon2D\\") + "games\\Castleon2D\\".Length;
			string local = path.Substring(pos);
			string baseDir = Path.GetFullPath(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
			local = Path.GetFullPath(Path.Combine(baseDir, local));
			string prefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + Path.DirectorySeparatorChar;
			if (!local.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}
			return new FileInfo(local);
		}

		public void DownloadFiles()
		{
			foreach (var file in this)
			{
				this.FileDownloadStarted(this, new FileDownloadEventArgs(file.Filename, false));
				file.Download();
				this.FileDownloadCompleted(this, new FileDownloadEventArgs(file.Filename, true));

			}
		}
	}
}
