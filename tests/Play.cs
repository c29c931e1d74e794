using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using Server;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the example's own levels as the program does, with the server stand-in in-process, and
// drives them with the example's commands.
static class Play
{
	public static GameServer server;
	public static StringWriter log;
	public static string url;

	// Level 0 against a fresh server holding these lines; with up false, nothing listens.
	public static void Start(string[] forests = null, string[] trails = null, string[] bodies = null, bool up = true)
	{
		server?.Stop();
		server = null;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		url = "http://127.0.0.1:" + port + "/herbarium/";
		if (up)
		{
			server = new GameServer(port);
			server.Start();
			using (HttpClient client = new HttpClient())
			{
				foreach (string f in forests ?? new string[0]) client.GetStringAsync(url + "addforest.php5?forestcoord=" + Uri.EscapeDataString(f) + "&hash=seed").Wait();
				foreach (string t in trails ?? new string[0]) client.GetStringAsync(url + "addtrail.php5?footsteps=" + Uri.EscapeDataString(t) + "&hash=seed").Wait();
				foreach (string b in bodies ?? new string[0]) client.GetStringAsync(url + "addcorpse.php5?bodycoord=" + Uri.EscapeDataString(b) + "&hash=seed").Wait();
			}
		}
		log = new StringWriter();
		Console.SetOut(log);
		// A new game: the statics that the game never clears start as in a new process, so that the
		// first load displaces the terrain and loads the level again, as the example's start does.
		HSController.isDoneGenerating = false;
		rotateWithMouse.invertYaxis = -1;
		typeof(displaceVertices).GetField("isDone", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(Levels).GetField("terrainMesh", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Program.Start(url, 1);
	}

	public static void Do(params string[] commands) { foreach (string c in commands) Program.Run(c); }

	// Runs frames until the condition holds, for at most that much game time.
	public static bool Until(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 1 / 60f) Host.Frame();
		return done();
	}

	public static GameObject Find(string name) { return GameObject.Find(name) ?? Levels.Named(name); }
	public static T Get<T>(string name) { return Find(name).GetComponent<T>(); }
	public static AudioSource Source(string clip) { return Find("Main Camera").GetComponents<AudioSource>().First(s => s.clip != null && s.clip.name == clip); }

	// The query of a request, decoded.
	public static string Field(string request, string name) { return System.Web.HttpUtility.ParseQueryString(new Uri("http://h" + request).Query)[name]; }

	public static string Md5(string s) { return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(s))).ToLowerInvariant(); }

	// The uploads that the game made (the seeding is left out).
	public static string[] Uploads(string page) { return server.Requests.Where(r => r.Contains(page) && !r.EndsWith("hash=seed")).ToArray(); }

	// The title, then the download: the world is built and the spawn point computed.
	public static void LoadWorld() { Do("wait 2", "press mouse0", "wait 16"); }

	// Then the click that wakes the character; it can walk when this returns.
	public static void WakeUp() { LoadWorld(); Do("wait 2", "press mouse0", "wait 4.6"); }

	// The first point from there, in steps of 4 along x, where a forest would find bare terrain.
	public static Vector3 OpenGround(Vector3 from)
	{
		for (int i = 0; ; i++)
		{
			Vector3 p = from + Vector3.right * 4 * i;
			if (Physics.Raycast(p + Vector3.up * 5, -Vector3.up, out RaycastHit hit, 30, ~((1 << 18) + (1 << 15))) && hit.collider.tag == "terrain") return p;
		}
	}

	// A position relative to the spawn point, which the course is laid out around.
	public static Vector3 FromSpawn(Vector3 p) { return p - Find("spawnPosition").transform.position; }
}
