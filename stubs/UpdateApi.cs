// Stand-in for the update web API that the launcher asks for its game files; the real server can't be had here.
// mono UpdateApi.exe http://127.0.0.1:8731/ <folder> serves the files under <folder>/games/{game}/:
// GET api/UpdateApi/GetFileList/{game} lists them, GET of an entry's FullPath answers its bytes.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace BrasaLio.Castleon.Launcher.Stubs
{
	public class UpdateApi
	{
		const string FileList = "/api/UpdateApi/GetFileList/";

		public static void Main(string[] args)
		{
			Start(args[0], args[1]);
			Console.WriteLine("Serving " + args[1] + " at " + args[0]);
			Thread.Sleep(Timeout.Infinite);
		}

		public static HttpListener Start(string prefix, string folder)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			listener.Start();
			folder = Path.GetFullPath(folder);
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						Serve(listener.GetContext(), folder);
					}
				}
				catch (Exception) when (!listener.IsListening)
				{
				}
			}) { IsBackground = true }.Start();
			return listener;
		}

		static void Serve(HttpListenerContext context, string folder)
		{
			string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
			string local = Path.Combine(folder, path.TrimStart('/'));
			byte[] body = null;
			if (path.StartsWith(FileList))
			{
				string game = Path.Combine(folder, "games", path.Substring(FileList.Length));
				if (Directory.Exists(game))
				{
					var files = Directory.GetFiles(game, "*", SearchOption.AllDirectories).Select(file => new
					{
						Filename = file.Substring(game.Length + 1),
						FullPath = new Uri(context.Request.Url, Uri.EscapeUriString(file.Substring(folder.Length))).AbsoluteUri,
						PhysicalFilePath = Convert.ToBase64String(Encoding.ASCII.GetBytes(file.Replace('/', '\\'))),
						LastWriteTimeUtc = File.GetLastWriteTimeUtc(file)
					});
					body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(files));
					context.Response.ContentType = "application/json";
				}
			}
			else if (File.Exists(local))
			{
				body = File.ReadAllBytes(local);
			}
			context.Response.StatusCode = body == null ? 404 : 200;
			if (body != null)
			{
				context.Response.OutputStream.Write(body, 0, body.Length);
			}
			context.Response.Close();
		}
	}
}
