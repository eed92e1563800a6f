/*
 * Runs one update pass on a timer thread a second after the window opens, then starts the game and
 * shuts the application down. UpdateGame loads the files flagged for update, sets the progress
 * range to their count and downloads each one while the subscribed events report status and count
 * progress. Handlers run off the UI thread, so every model and control change goes through the
 * dispatcher. The game launches even if loading or downloading throws.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace BrasaLio.Castleon.Launcher
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		Timer DelayTimer;
		ViewModel Model = new ViewModel();
		public MainWindow()
		{
			InitializeComponent();
			this.DataContext = Model;
			// Fires once after 1000 ms because the period is infinite.
			DelayTimer = new Timer(UpdateGame, null, 1000, System.Threading.Timeout.Infinite);
		}

		private void UpdateGame(object state)
		{
			UpdateFiles files = new UpdateFiles();
			files.FileCompared += this.FileCompared;
			files.FileDownloadStarted += this.FileDownloadEvent;
			files.FileDownloadCompleted += this.FileDownloadedEvent;
			try
			{
				files.Load();
				Application.Current.Dispatcher.Invoke(() =>
				{
					Model.ProgressMax = files.Count;
					Model.Current = 0;
					Progress.Value = 0;
				});
				files.DownloadFiles();
			}
			catch (Exception ex)
			{
				// GetBaseException strips wrappers such as the AggregateException that blocking on
				// .Result produces, leaving the innermost message.
				Application.Current.Dispatcher.Invoke(() => StatusText.Text = ex.GetBaseException().Message);
			}
			LaunchGame();
			Application.Current.Dispatcher.InvokeShutdown();
		}
		private void FileCompared(object sender, FileCompareEventArgs args)
		{
			Application.Current.Dispatcher.Invoke(() =>
			{
				Model.FileInfo = "comparing " + args.Filename;
				StatusText.Text = Model.FileInfo;
			});
		}

		private void FileDownloadEvent(object sender, FileDownloadEventArgs args)
		{
			Application.Current.Dispatcher.Invoke(() =>
			{
				Model.FileInfo = "updating " + args.Filename + (args.IsDone ? "...Completed!" : String.Empty);
				if (args.IsDone)
				{
					Model.Current += 1;
					Progress.Value = Model.Progress;
				}
				StatusText.Text = Model.FileInfo;
			});
		}

		private void FileDownloadedEvent(object sender, FileDownloadEventArgs args)
		{
			Application.Current.Dispatcher.Invoke(() =>
			{
				Model.Current += 1;

				Progress.Value = Model.Progress;
			});
		}

		private void LaunchGame()
		{
			System.Diagnostics.Process.Start(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),"Castleon.exe"));
			System.Threading.Tasks.Task.Delay(500).Wait();
		}
	}
}
