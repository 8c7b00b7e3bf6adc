// The game-server stand-in: a console program that answers the client's PacketHandler on
// 127.0.0.1. Wire form (the client's PacketHandler): POST /<REQ_CMDS name> with the JSON body
// {"uidUser":..,"token":..,"params":{..}}; the answer is {"error":"<NET_ERROR_CODE name>",
// "data":{"<RES_CMDS name>":value,..}}, gzip-compressed when the request's Content-Compress-Type
// header says gzip. State lives in memory, seeded from the table files under data/.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 0;
			for (int i = 0; i + 1 < args.Length; i++)
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
			var server = Start(port, Tables.FindDataDir());
			Console.WriteLine("listening on " + server.Url);
			Console.Out.Flush();
			server.Thread.Join();
			return 0;
		}

		public class Running
		{
			public string Url;
			public HttpListener Listener;
			public System.Threading.Thread Thread;
			public Game Game;
			public void Stop() { Listener.Stop(); }
		}

		/// <summary>Starts listening on 127.0.0.1:port (0 picks a free port) and serves on a thread.</summary>
		public static Running Start(int port, string dataDir)
		{
			var game = new Game(new Tables(dataDir));
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			var run = new Running { Url = "http://127.0.0.1:" + port, Listener = new HttpListener(), Game = game };
			run.Listener.Prefixes.Add(run.Url + "/");
			run.Listener.Start();
			run.Thread = new System.Threading.Thread(() =>
			{
				while (run.Listener.IsListening)
				{
					HttpListenerContext ctx;
					try { ctx = run.Listener.GetContext(); }
					catch (Exception) { break; }
					try { Serve(game, ctx); }
					catch (Exception e) { Console.Error.WriteLine(e); }
				}
			});
			run.Thread.IsBackground = true;
			run.Thread.Start();
			return run;
		}

		static void Serve(Game game, HttpListenerContext ctx)
		{
			string body;
			using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			string cmd = ctx.Request.Url.AbsolutePath.Trim('/');
			Dictionary<string, object> answer;
			lock (game)
				answer = game.Handle(cmd, body);
			byte[] bytes = Encoding.UTF8.GetBytes(Json.Write(answer));
			if (ctx.Request.Headers["Content-Compress-Type"] == "gzip")
			{
				var ms = new MemoryStream();
				using (var zip = new GZipStream(ms, CompressionLevel.Fastest, true))
					zip.Write(bytes, 0, bytes.Length);
				bytes = ms.ToArray();
				ctx.Response.Headers["Content-Compress-Type"] = "gzip";
			}
			ctx.Response.StatusCode = 200;
			ctx.Response.ContentType = "application/json";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}

	/// <summary>JSON to plain objects (Dictionary, List, long, double, string, bool) and back.</summary>
	public static class Json
	{
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

		public static object Read(string text)
		{
			using (var doc = JsonDocument.Parse(text))
				return Convert(doc.RootElement);
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var d = new Dictionary<string, object>();
					foreach (var p in e.EnumerateObject()) d[p.Name] = Convert(p.Value);
					return d;
				case JsonValueKind.Array:
					var l = new List<object>();
					foreach (var v in e.EnumerateArray()) l.Add(Convert(v));
					return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long n;
					if (e.TryGetInt64(out n)) return n;
					return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static T Clone<T>(T o) { return JsonSerializer.Deserialize<T>(Write(o), s_Options); }

		public static string Write(object o)
		{
			return JsonSerializer.Serialize(o, o == null ? typeof(object) : o.GetType(), s_Options);
		}
	}
}

// QuestObjectiveType.cs, shared with the client, says "using UnityEngine;" and uses nothing of it.
namespace UnityEngine { }
