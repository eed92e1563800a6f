/*
 * Event data naming one file and whether its download has finished, both fixed at construction.
 */
using System;

namespace BrasaLio.Castleon.Launcher
{
	public class FileDownloadEventArgs:EventArgs
	{
		public string Filename { get; private set; }
		public bool IsDone { get; private set; }
		public FileDownloadEventArgs(string filename, bool isDone)
		{
			Filename = filename;
			IsDone = isDone;
		}
	}
}
