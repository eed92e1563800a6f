/*
 * Carries the name of the file being compared to event handlers.
 */
using System;

namespace BrasaLio.Castleon.Launcher
{
	public class FileCompareEventArgs:EventArgs
	{
		public string Filename { get; private set; }
		public FileCompareEventArgs(string filename)
		{
			Filename = filename;
		}
	}
}
