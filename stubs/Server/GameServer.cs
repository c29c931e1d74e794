// A stand-in for the game's web server: it keeps in memory what the game posts (forests, trails,
// bodies, one line each) and lists each kind back. No hash is checked: it keeps what it is sent.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace Server
{
	public class GameServer
	{
		// Each add path, the query field it keeps, and the display path of that kind.
		static readonly string[][] kinds =
		{
			new[] { "addforest.php5", "forestcoord", "display.php5" },
			new[] { "addtrail.php5", "footsteps", "displayTrails.php5" },
			new[] { "addcorpse.php5", "bodycoord", "displaycorpses.php5" },
		};

		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, List<string>> lines = new Dictionary<string, List<string>>();

		// Every request as received (path and query), oldest first.
		public readonly List<string> Requests = new List<string>();

		public GameServer(int port)
		{
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/herbarium/");
			foreach (string[] kind in kinds) lines[kind[2]] = new List<string>();
		}

		public void Start()
		{
			listener.Start();
			listener.BeginGetContext(Serve, null);
		}

		public void Stop() { listener.Close(); }

		void Serve(IAsyncResult result)
		{
			HttpListenerContext context;
			try { context = listener.EndGetContext(result); listener.BeginGetContext(Serve, null); }
			catch (Exception) { return; }
			context.Response.StatusCode = 404;
			string reply = "";
			string page = context.Request.Url.Segments[context.Request.Url.Segments.Length - 1];
			lock (lines)
			{
				Requests.Add(context.Request.Url.PathAndQuery);
				Console.WriteLine(context.Request.Url.PathAndQuery);
				foreach (string[] kind in kinds)
				{
					string value = context.Request.QueryString[kind[1]];
					if (page == kind[0] && value != null) { lines[kind[2]].Add(value); context.Response.StatusCode = 200; }
					else if (page == kind[2]) { reply = string.Join("\n", lines[kind[2]]); context.Response.StatusCode = 200; }
				}
			}
			byte[] body = Encoding.UTF8.GetBytes(reply);
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			GameServer server = new GameServer(port);
			server.Start();
			Console.WriteLine("listening on http://127.0.0.1:" + port + "/herbarium/");
			System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
		}
	}
}
