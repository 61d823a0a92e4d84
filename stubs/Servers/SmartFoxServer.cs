// Stand-in for SmartFoxServer 2X: keeps zones, users and rooms in memory and talks to the game's Sfs2X replacement over TCP, one JSON object a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class SmartFoxServer
{
	class Session
	{
		public TcpClient Client;
		public StreamWriter Writer;
		public Zone Zone;
		public int Id;
		public string Name;
		public readonly Dictionary<string, JsonNode> Vars = new Dictionary<string, JsonNode>();
		public readonly List<Room> Rooms = new List<Room>();
	}

	class Room
	{
		public int Id, MaxUsers;
		public string Name, Password = "";
		public bool IsGame, AllowPasswordChange;
		public Session Owner;
		public readonly List<Session> Users = new List<Session>();
	}

	class Zone
	{
		public readonly List<Session> Users = new List<Session>();
		public readonly List<Room> Rooms = new List<Room>();
	}

	readonly TcpListener listener;
	readonly object gate = new object();
	readonly Dictionary<string, Zone> zones = new Dictionary<string, Zone>();
	int nextUserId = 1, nextRoomId = 1;

	public SmartFoxServer(IPAddress address, int port)
	{
		listener = new TcpListener(address, port);
	}

	public int Port
	{
		get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
	}

	public void Start()
	{
		listener.Start();
		Thread t = new Thread(Accept);
		t.IsBackground = true;
		t.Start();
	}

	public void Stop()
	{
		listener.Stop();
	}

	void Accept()
	{
		try
		{
			while (true)
			{
				Session s = new Session { Client = listener.AcceptTcpClient() };
				s.Writer = new StreamWriter(s.Client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
				Thread t = new Thread(() => Serve(s));
				t.IsBackground = true;
				t.Start();
			}
		}
		catch (SocketException)
		{
		}
	}

	void Serve(Session s)
	{
		try
		{
			StreamReader reader = new StreamReader(s.Client.GetStream(), Encoding.UTF8);
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				JsonObject r = JsonNode.Parse(line).AsObject();
				lock (gate)
					Handle(s, r);
			}
		}
		catch (Exception e)
		{
			if (!(e is IOException))
				Console.WriteLine("SmartFox: session " + s.Name + " ended by " + e);
		}
		lock (gate)
			LeaveZone(s);
		s.Client.Close();
	}

	void Handle(Session s, JsonObject r)
	{
		string kind = (string)r["r"];
		if (kind == "login")
		{
			Login(s, (string)r["user"], (string)r["zone"]);
			return;
		}
		if (s.Zone == null)
		{
			Console.WriteLine("SmartFox: '" + kind + "' before login ignored");
			return;
		}
		Room room = null;
		if (r["room"] != null && r["room"].GetValueKind() == System.Text.Json.JsonValueKind.Number)
			room = s.Zone.Rooms.Find(x => x.Id == (int)r["room"]);
		else if (r["room"] != null)
			room = s.Zone.Rooms.Find(x => x.Name == (string)r["room"]);
		switch (kind)
		{
			case "logout":
				string zoneName = ZoneName(s.Zone);
				LeaveZone(s);
				Send(s, Event("logout", "zoneName", zoneName));
				break;
			case "create":
				Create(s, r);
				break;
			case "join":
				Join(s, room, (string)r["pass"]);
				break;
			case "leave":
				if (room != null && room.Users.Contains(s))
					Leave(s, room, true);
				break;
			case "pass":
				ChangePassword(s, room, (string)r["pass"]);
				break;
			case "uvars":
				SetVariables(s, r["vars"].AsArray());
				break;
			case "msg":
				if (room != null && room.Users.Contains(s))
				{
					JsonObject e = Event("objectMessage", "room", RoomJson(room, false));
					e["sender"] = UserJson(s);
					e["msg"] = r["msg"].DeepClone();
					foreach (Session u in room.Users)
						if (u != s)
							Send(u, e);
				}
				break;
			// Any other request, such as an extension call with its cmd, is only logged and gets
			// no reply here; SmartFoxServer 2X hands extension calls to the zone's server
			// extension.
			default:
				Console.WriteLine("SmartFox: no handler for '" + kind + "' " + (string)r["cmd"]);
				break;
		}
	}

	void Login(Session s, string name, string zoneName)
	{
		if (s.Zone != null)
		{
			Send(s, Error("loginError", "Already logged in as " + s.Name, 6));
			return;
		}
		Zone zone;
		// A zone that does not exist yet is created at the first login to it, so any zone name is
		// accepted here; SmartFoxServer 2X refuses a login to a zone that is not in its
		// configuration.
		if (!zones.TryGetValue(zoneName, out zone))
			zones[zoneName] = zone = new Zone();
		if (zone.Users.Exists(u => u.Name == name))
		{
			Send(s, Error("loginError", "User name " + name + " is already logged in", 6));
			return;
		}
		s.Id = nextUserId++;
		s.Name = name == "" ? "Guest#" + s.Id : name;
		s.Vars.Clear();
		s.Zone = zone;
		zone.Users.Add(s);
		JsonArray rooms = new JsonArray();
		foreach (Room room in zone.Rooms)
			rooms.Add(RoomJson(room, false));
		JsonObject e = Event("login", "user", UserJson(s));
		e["zone"] = zoneName;
		e["rooms"] = rooms;
		Send(s, e);
	}

	void LeaveZone(Session s)
	{
		if (s.Zone == null)
			return;
		foreach (Room room in s.Rooms.ToArray())
			Leave(s, room, false);
		s.Zone.Users.Remove(s);
		s.Zone = null;
	}

	void Create(Session s, JsonObject r)
	{
		string name = (string)r["name"];
		if (s.Zone.Rooms.Exists(x => x.Name == name))
		{
			Send(s, Error("roomCreationError", "A room named " + name + " already exists", 12));
			return;
		}
		Room room = new Room { Id = nextRoomId++, Name = name, IsGame = (bool)r["game"], MaxUsers = Math.Max(1, (int)r["max"]),
			AllowPasswordChange = (bool)r["allowPass"], Owner = s };
		s.Zone.Rooms.Add(room);
		ToZone(s.Zone, null, Event("roomAdd", "room", RoomJson(room, false)));
		if ((bool)r["autoJoin"])
			Join(s, room, "");
	}

	void Join(Session s, Room room, string password)
	{
		string error = room == null ? "Room not found" : room.Users.Contains(s) ? "Already joined in " + room.Name
			: room.Password != "" && room.Password != password ? "Room " + room.Name + " is locked"
			: room.Users.Count >= room.MaxUsers ? "Room " + room.Name + " is full" : null;
		if (error != null)
		{
			Send(s, Error("roomJoinError", error, 19));
			return;
		}
		foreach (Room old in s.Rooms.ToArray())
			Leave(s, old, true);
		room.Users.Add(s);
		s.Rooms.Add(room);
		Send(s, Event("roomJoin", "room", RoomJson(room, true)));
		JsonObject enter = Event("userEnterRoom", "room", RoomJson(room, false));
		enter["user"] = UserJson(s);
		foreach (Session u in room.Users)
			if (u != s)
				Send(u, enter);
		ToZone(s.Zone, null, Event("userCountChange", "room", RoomJson(room, false)));
	}

	// A leaver that is logging out or gone gets no events.
	void Leave(Session s, Room room, bool tellLeaver)
	{
		room.Users.Remove(s);
		s.Rooms.Remove(room);
		Session skip = tellLeaver ? null : s;
		JsonObject exit = Event("userExitRoom", "room", RoomJson(room, false));
		exit["user"] = UserJson(s);
		if (tellLeaver)
			Send(s, exit);
		foreach (Session u in room.Users)
			Send(u, exit);
		ToZone(s.Zone, skip, Event("userCountChange", "room", RoomJson(room, false)));
		if (room.Users.Count == 0)
		{
			s.Zone.Rooms.Remove(room);
			ToZone(s.Zone, skip, Event("roomRemove", "room", RoomJson(room, false)));
		}
	}

	void ChangePassword(Session s, Room room, string password)
	{
		if (room == null || room.Owner != s || !room.AllowPasswordChange)
		{
			Send(s, Error("roomPasswordStateChangeError", "Not allowed to change the password of this room", 20));
			return;
		}
		room.Password = password ?? "";
		ToZone(s.Zone, null, Event("roomPasswordStateChange", "room", RoomJson(room, false)));
	}

	void SetVariables(Session s, JsonArray vars)
	{
		JsonArray changed = new JsonArray();
		foreach (JsonNode v in vars)
		{
			s.Vars[(string)v["n"]] = v.DeepClone();
			changed.Add((string)v["n"]);
		}
		JsonObject e = Event("userVariablesUpdate", "user", UserJson(s));
		e["changed"] = changed;
		List<Session> told = new List<Session> { s };
		foreach (Room room in s.Rooms)
			foreach (Session u in room.Users)
				if (!told.Contains(u))
					told.Add(u);
		foreach (Session u in told)
			Send(u, e);
	}

	string ZoneName(Zone zone)
	{
		foreach (var kv in zones)
			if (kv.Value == zone)
				return kv.Key;
		return "";
	}

	static JsonObject Event(string type, string key, JsonNode value)
	{
		return new JsonObject { ["e"] = type, [key] = value };
	}

	static JsonObject Error(string type, string message, int code)
	{
		JsonObject e = Event(type, "errorMessage", message);
		e["errorCode"] = code;
		return e;
	}

	static JsonObject UserJson(Session s)
	{
		JsonArray vars = new JsonArray();
		foreach (JsonNode v in s.Vars.Values)
			vars.Add(v.DeepClone());
		return new JsonObject { ["id"] = s.Id, ["name"] = s.Name, ["vars"] = vars };
	}

	static JsonObject RoomJson(Room room, bool withUsers)
	{
		JsonObject j = new JsonObject { ["id"] = room.Id, ["name"] = room.Name, ["game"] = room.IsGame, ["locked"] = room.Password != "",
			["max"] = room.MaxUsers, ["count"] = room.Users.Count };
		if (withUsers)
		{
			JsonArray users = new JsonArray();
			foreach (Session u in room.Users)
				users.Add(UserJson(u));
			j["users"] = users;
		}
		return j;
	}

	void ToZone(Zone zone, Session skip, JsonObject e)
	{
		foreach (Session u in zone.Users)
			if (u != skip)
				Send(u, e);
	}

	static void Send(Session s, JsonObject e)
	{
		try
		{
			s.Writer.WriteLine(e.ToJsonString());
		}
		catch (Exception)
		{
			s.Client.Close();
		}
	}
}
