// Stand-in for the web servers the Domino game talks to, on 127.0.0.1 only:
// the game room at www.gameroom.example, the download site www.quabetix.com,
// and the licence and receipt-validation servers, which always refuse (empty answer).
// The engine stand-in rewrites http://HOST/PATH?QUERY to http://127.0.0.1:PORT/HOST/PATH?QUERY,
// so the first path segment of each request is the original host name.
using System.Net;
using System.Text;
using System.Web;

namespace Servers
{
	public sealed class StubServers : IDisposable
	{
		class User
		{
			public string Status;
			public string Name;
			public DateTime Seen;
		}

		class Message
		{
			public int Id;
			public string From;
			public string Text;
		}

		readonly HttpListener listener = new HttpListener();
		readonly Thread thread;
		readonly string folder;
		readonly object gate = new object();
		readonly SortedDictionary<int, User> users = new SortedDictionary<int, User>();
		readonly List<Message> messages = new List<Message>();
		int nextUserId = 100;

		public StubServers(int port, string folder)
		{
			this.folder = folder;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true };
			thread.Start();
		}

		public void Dispose()
		{
			try { listener.Close(); } catch { }
			thread.Join(2000);
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch { return; }
				ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			try
			{
				int status = 200;
				byte[] body = Route(ctx.Request, ref status);
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = "text/plain; charset=utf-8";
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
			}
			catch
			{
				try { ctx.Response.StatusCode = 500; } catch { }
			}
			finally
			{
				try { ctx.Response.Close(); } catch { }
			}
		}

		byte[] Route(HttpListenerRequest req, ref int status)
		{
			string raw = req.RawUrl ?? "/";
			int q = raw.IndexOf('?');
			string path = q < 0 ? raw : raw.Substring(0, q);
			var query = HttpUtility.ParseQueryString(q < 0 ? "" : raw.Substring(q + 1));
			string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
			string host = parts.Length > 0 ? WebUtility.UrlDecode(parts[0]).ToLowerInvariant() : "";
			string rest = "/" + string.Join("/", parts.Skip(1));

			if (host == "www.quabetix.com")
			{
				string name = parts.Length > 1 ? Path.GetFileName(WebUtility.UrlDecode(parts[parts.Length - 1])) : "";
				string file = folder == null || name == "" || name == ".." ? null : Path.Combine(folder, name);
				if (file == null || !File.Exists(file))
				{
					status = 404;
					return Text("not found");
				}
				return File.ReadAllBytes(file);
			}

			if (host != "www.gameroom.example")
				return new byte[0];

			switch (rest.ToLowerInvariant())
			{
				case "/billiardsroom/myip.php":
					return Text(req.RemoteEndPoint.Address.ToString());
				case "/forum/gamelogin.php":
				{
					var form = Form(req);
					bool ok = !string.IsNullOrEmpty(form["req_username"]) && !string.IsNullOrEmpty(form["req_password"]);
					return Text(ok ? "AUTHORIZED" : "NOT AUTHORIZED");
				}
				case "/dominoroom/blab.php":
					return Text(Register(query["blab_name"] ?? ""));
				case "/dominoroom/aroom.php":
					return Text(Room(Form(req)));
				case "/dominoroom/logout.php":
				{
					if (int.TryParse(query["name"], out int id))
						lock (gate) users.Remove(id);
					return Text("OK");
				}
			}
			status = 404;
			return Text("not found");
		}

		string Register(string blabName)
		{
			Split(blabName, out string st, out string name);
			int id;
			lock (gate)
			{
				id = nextUserId++;
				users[id] = new User { Status = st, Name = name, Seen = DateTime.UtcNow };
			}
			return string.Join("\n",
				"<html>",
				"<head>",
				"<script type=\"text/javascript\">",
				"var ajx_room='Dominoroom';",
				"var ajx_last=0;",
				"var ajx_zone=0;",
				"var ajx_user=0;",
				"ajx_user=parseInt('" + id + "');",
				"</script>",
				"</head>",
				"<body></body>",
				"</html>",
				"");
		}

		string Room(System.Collections.Specialized.NameValueCollection form)
		{
			string from = form["ajx_name"] ?? "";
			string line = form["ajx_line"];
			int.TryParse(form["ajx_last"], out int last);
			lock (gate)
			{
				DateTime now = DateTime.UtcNow;
				if (int.TryParse(form["ajx_user"], out int id))
				{
					Split(from, out string st, out string name);
					users[id] = new User { Status = st, Name = name, Seen = now };
				}
				if (!string.IsNullOrEmpty(line))
					messages.Add(new Message { Id = messages.Count + 1, From = from, Text = line });
				foreach (int old in users.Where(u => now - u.Value.Seen > TimeSpan.FromSeconds(10)).Select(u => u.Key).ToList())
					users.Remove(old);

				int lastId = messages.Count;
				string msgs = string.Join("|", messages.Where(m => m.Id > last).Select(m => m.Id + "*" + m.From + "*" + m.Text));
				string list = string.Join("|", users.Select(u => u.Value.Status + "#" + u.Value.Name + "*" + u.Key));
				return lastId + "^" + msgs + "^" + list;
			}
		}

		static void Split(string s, out string status, out string name)
		{
			int i = s.IndexOf('#');
			status = i < 0 ? "available" : s.Substring(0, i);
			name = i < 0 ? s : s.Substring(i + 1);
		}

		static System.Collections.Specialized.NameValueCollection Form(HttpListenerRequest req)
		{
			string body = "";
			if (req.HasEntityBody)
				using (var r = new StreamReader(req.InputStream, Encoding.UTF8))
					body = r.ReadToEnd();
			return HttpUtility.ParseQueryString(body);
		}

		static byte[] Text(string s) => Encoding.UTF8.GetBytes(s);
	}

	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = int.Parse(args[0]);
			using var servers = new StubServers(port, args.Length > 1 ? args[1] : null);
			Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
