/*
 * Holds file counts for display; Progress is Current as a percentage of ProgressMax.
 */
namespace BrasaLio.Castleon.Launcher
{
	public class ViewModel
	{
		public int ProgressMax { get; set; }
		public int Current { get; set; }
		public string FileInfo { get; set; }
		public double Progress
		{
			get
			{
				return 100.0 * Current / ProgressMax;
			}
		}
	}
}
