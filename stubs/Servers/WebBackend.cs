// Stand-in for the game's web backend (the PHP profile/rank/leaderboard pages, the skin server and the two random-player pages): a tiny HTTP/1.1 server reached through http_proxy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class WebBackend
{
	class User
	{
		public string userName = string.Empty;
		public int matches, wins, level;
	}

	static readonly Dictionary<string, User> users = new Dictionary<string, User>();
	static readonly Random random = new Random();
	static string skins;

	public static async Task Run(int port, string skinsFolder)
	{
		skins = skinsFolder;
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		while (true)
		{
			TcpClient c = await listener.AcceptTcpClientAsync();
			_ = Task.Run(() => Serve(c));
		}
	}

	static void Serve(TcpClient c)
	{
		using (c)
		using (Stream s = new BufferedStream(c.GetStream()))
		{
			try
			{
				string[] line = ReadLine(s).Split(' ');
				int length = 0;
				for (string h = ReadLine(s); h.Length > 0; h = ReadLine(s))
					if (h.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
						length = int.Parse(h.Substring(15).Trim());
				byte[] body = new byte[length];
				for (int got = 0; got < length; )
					got += Math.Max(1, s.Read(body, got, length - got));
				Uri uri = new Uri(line[1].StartsWith("/") ? "http://localhost" + line[1] : line[1]);
				Dictionary<string, string> form = ParseForm(uri.Query.TrimStart('?'));
				foreach (var kv in ParseForm(Encoding.UTF8.GetString(body)))
					form[kv.Key] = kv.Value;
				int status = 200;
				string type = "application/json";
				byte[] answer;
				lock (users)
					answer = Answer(Uri.UnescapeDataString(uri.AbsolutePath.Substring(uri.AbsolutePath.LastIndexOf('/') + 1)), form, ref status, ref type);
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: " + type
					+ "\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
				s.Write(head, 0, head.Length);
				s.Write(answer, 0, answer.Length);
				s.Flush();
			}
			catch (Exception e)
			{
				Console.WriteLine("web: " + e.Message);
			}
		}
	}

	static string ReadLine(Stream s)
	{
		StringBuilder sb = new StringBuilder();
		for (int b = s.ReadByte(); b >= 0 && b != '\n'; b = s.ReadByte())
			if (b != '\r')
				sb.Append((char)b);
		return sb.ToString();
	}

	static Dictionary<string, string> ParseForm(string text)
	{
		Dictionary<string, string> d = new Dictionary<string, string>();
		foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			d[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return d;
	}

	static byte[] Answer(string file, Dictionary<string, string> form, ref int status, ref string type)
	{
		string id, text;
		form.TryGetValue("userID", out id);
		User u = id != null && users.ContainsKey(id) ? users[id] : null;
		switch (file.ToLowerInvariant())
		{
			case "getinfo.php":
				text = u == null ? Reply(false, "unknown user", "\"\"") : Reply(true, "none", Entry(u));
				break;
			case "createname.php":
				string name;
				form.TryGetValue("userName", out name);
				name = (name ?? string.Empty).Trim();
				if (id == null || name.Length == 0)
					text = Reply(false, "Name cannot be empty", "\"\"");
				else if (users.Any(kv => kv.Key != id && string.Equals(kv.Value.userName, name, StringComparison.OrdinalIgnoreCase)))
					text = Reply(false, "Name already taken", "\"\"");
				else
				{
					Get(id).userName = name;
					text = Reply(true, "none", Quote(name));
				}
				break;
			case "updatelevel.php":
				if (id == null)
				{
					text = Reply(false, "unknown user", "\"\"");
					break;
				}
				u = Get(id);
				u.wins = Int(form, "matchesWon", u.wins);
				u.matches = Int(form, "totalMatches", u.matches);
				u.level = Int(form, "level", u.level);
				text = Reply(true, "none", "\"\"");
				break;
			case "hiscores.php":
				text = Reply(true, "none", "[" + string.Join(",", users.Values.Where(x => x.userName.Length > 0)
					.OrderByDescending(x => x.level).ThenByDescending(x => x.wins).Take(100).Select(Entry)) + "]");
				break;
			case "random":
				type = "text/html";
				string[] all = SkinNames();
				text = "<html><head><title>Random player" + (all.Length > 0 ? " - Player: " + all[random.Next(all.Length)] : string.Empty)
					+ "</title></head><body></body></html>";
				break;
			case "index.php":
				type = "text/html";
				string[] names = SkinNames();
				int start = Int(form, "start", 0) % Math.Max(1, names.Length);
				text = "<html><body><table>" + string.Concat(names.Skip(start).Concat(names.Take(start)).Select(n => "<tr><td><a href=\"/users/" + n + "\">" + n
					+ "</a></td><td></td><td>Warned: 0</td></tr>")) + "</table></body></html>";
				break;
			default:
				string path = file.EndsWith(".png", StringComparison.OrdinalIgnoreCase) && Directory.Exists(skins)
					? Directory.GetFiles(skins, "*.png").FirstOrDefault(f => string.Equals(Path.GetFileName(f), file, StringComparison.OrdinalIgnoreCase)) : null;
				if (path != null)
				{
					type = "image/png";
					return File.ReadAllBytes(path);
				}
				status = 404;
				type = "text/plain";
				text = "Not Found";
				break;
		}
		return Encoding.UTF8.GetBytes(text);
	}

	static User Get(string id)
	{
		if (!users.ContainsKey(id))
			users[id] = new User();
		return users[id];
	}

	static int Int(Dictionary<string, string> form, string key, int old)
	{
		string v;
		int i;
		return form.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : old;
	}

	static string[] SkinNames()
	{
		return Directory.Exists(skins) ? Directory.GetFiles(skins, "*.png").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToArray() : new string[0];
	}

	static string Entry(User u)
	{
		return "{\"userName\":" + Quote(u.userName) + ",\"matches\":" + u.matches + ",\"wins\":" + u.wins + ",\"level\":" + u.level + "}";
	}

	static string Reply(bool success, string error, string data)
	{
		return "{\"success\":" + (success ? "true" : "false") + ",\"error\":" + Quote(error) + ",\"data\":" + data + "}";
	}

	static string Quote(string s)
	{
		StringBuilder sb = new StringBuilder("\"");
		foreach (char c in s)
			sb.Append(c == '"' || c == '\\' ? "\\" + c : c < ' ' ? "\\u" + ((int)c).ToString("x4") : c.ToString());
		return sb.Append('"').ToString();
	}
}
