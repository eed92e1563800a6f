/*
 * Tests the update flow against the stub HTTP server. Each test gets a fresh temporary server
 * folder and a fresh run folder beside the test assembly. It seeds both sides with files at set
 * write times, then checks which files Load keeps, what DownloadFiles writes and which events are
 * raised in what order. Dispose closes the server and deletes both folders.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using BrasaLio.Castleon.Launcher.Stubs;
using Xunit;

namespace BrasaLio.Castleon.Launcher.Tests
{
	public class UpdateFilesTests : IDisposable
	{
		/// <summary>
		/// Only the scheme, host and port are used to start the server. The bare-client test
		/// fetches this URL directly and expects the file put under games/Castleon2D, so the path
		/// must be that game's list.
		/// </summary>
		static readonly string Url = ConfigurationManager.AppSettings["FileListUrl"];
		/// <summary>
		/// Fixed seed time; the local copies are set one day before and one day after it.
		/// </summary>
		static readonly DateTime Time = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		readonly string ServerFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		readonly string Run = Guid.NewGuid().ToString();
		readonly string Game;
		readonly string LocalFolder;
		readonly HttpListener Server;
		readonly List<string> Events = new List<string>();

		public UpdateFilesTests()
		{
			// Server files sit one level below the game folder, so their listed names begin with
			// the run folder name.
			Game = Path.Combine(ServerFolder, "games", "Castleon2D", Run);
			LocalFolder = Path.Combine(Path.GetDirectoryName(typeof(UpdateFiles).Assembly.Location), Run);
			Server = UpdateApi.Start(new Uri(Url).GetLeftPart(UriPartial.Authority) + "/", ServerFolder);
		}

		public void Dispose()
		{
			Server.Close();
			foreach (string folder in new[] { ServerFolder, LocalFolder }.Where(Directory.Exists))
			{
				Directory.Delete(folder, true);
			}
		}

		void Put(string folder, string name, DateTime time)
		{
			string path = Path.Combine(folder, name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			// The content includes the folder, so server and local copies of the same name differ
			// and a download shows in the text.
			File.WriteAllText(path, folder + name);
			File.SetLastWriteTimeUtc(path, time);
		}

		UpdateFiles LoadGame()
		{
			foreach (string name in new[] { "missing.dat", Path.Combine("sub", "nested.dat"), "older.dat", "newer.dat" })
			{
				Put(Game, name, Time);
			}
			// older.dat is a day behind the server copy and newer.dat a day ahead; missing.dat and
			// sub/nested.dat exist only on the server.
			Put(LocalFolder, "older.dat", Time.AddDays(-1));
			Put(LocalFolder, "newer.dat", Time.AddDays(1));
			UpdateFiles files = new UpdateFiles();
			files.FileCompared += (sender, args) => Events.Add("compared " + args.Filename);
			files.FileDownloadStarted += (sender, args) => Events.Add("started " + args.Filename);
			files.FileDownloadCompleted += (sender, args) => Events.Add("completed " + args.Filename);
			files.Load();
			return files;
		}

		[Fact]
		public void LoadKeepsFilesMissingOrOlderBesideTheLauncher()
		{
			UpdateFiles files = LoadGame();
			// Kept entries show the bare name, even for sub/nested.dat, while the compare events
			// carry the path below the game folder. The events are sorted here because their order
			// is not asserted.
			Assert.Equal(new[] { "missing.dat", "nested.dat", "older.dat" }, files.Select(file => file.Filename).OrderBy(name => name));
			Assert.Equal(new[] { "missing.dat", "newer.dat", "older.dat", Path.Combine("sub", "nested.dat") }.Select(name => "compared " + Path.Combine(Run, name)), Events.OrderBy(name => name));
		}

		[Fact]
		public void DownloadFilesFetchesEachKeptFile()
		{
			UpdateFiles files = LoadGame();
			// Drops the compare events from Load, so only download events are checked.
			Events.Clear();
			files.DownloadFiles();
			foreach (string name in new[] { "missing.dat", Path.Combine("sub", "nested.dat"), "older.dat" })
			{
				Assert.Equal(File.ReadAllText(Path.Combine(Game, name)), File.ReadAllText(Path.Combine(LocalFolder, name)));
			}
			// Each kept file must raise started and then completed before the next file starts, in
			// enumeration order.
			Assert.Equal(files.SelectMany(file => new[] { "started " + file.Filename, "completed " + file.Filename }), Events);
		}

		[Fact]
		public void LoadThrowsForAGameTheServerLacks()
		{
			// Nothing is put on the server here, so the list request finds no game folder and gets
			// a 404.
			Assert.Throws<HttpRequestException>(() => new UpdateFiles().Load());
		}

		[Fact]
		public void ClientWithOnlyATimeoutAnswers()
		{
			Put(Path.Combine(ServerFolder, "games", "Castleon2D"), "game.exe", Time);
			using (WebApiClient client = new WebApiClient(TimeSpan.FromSeconds(5)))
			{
				Assert.Equal("game.exe", client.Get<List<UpdateFile>>(Url).Single().Filename);
			}
		}
	}
}
