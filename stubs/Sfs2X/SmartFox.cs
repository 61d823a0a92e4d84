// Replacement for the SmartFox 2X client API (Sfs2X.SmartFox): talks to the server stand-in over TCP, one JSON object a line, and delivers its events to listeners.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using Sfs2X.Exceptions;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
	public class SmartFox
	{
		readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
		readonly ConcurrentQueue<JsonObject> queue = new ConcurrentQueue<JsonObject>();
		readonly Dictionary<int, SFSUser> users = new Dictionary<int, SFSUser>();
		readonly object sendLock = new object();
		readonly Logger log = new Logger();
		TcpClient client;
		StreamWriter writer;
		volatile bool connected;

		public SmartFox(bool debug)
		{
			log.EnableConsoleTrace = debug;
			ThreadSafeMode = true;
			RoomManager = new SFSRoomManager();
		}

		// When true, events wait in a queue for ProcessEvents; when false they are delivered on the socket thread.
		public bool ThreadSafeMode { get; set; }
		// Kept for the callers; the stand-in always uses the plain socket.
		public bool UseBlueBox { get; set; }
		public bool IsConnected { get { return connected; } }
		public User MySelf { get; private set; }
		public Room LastJoinedRoom { get; private set; }
		public SFSRoomManager RoomManager { get; private set; }

		public List<Room> JoinedRooms
		{
			get { return RoomManager.GetJoinedRooms(); }
		}

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			EventListenerDelegate d;
			listeners.TryGetValue(eventType, out d);
			listeners[eventType] = d + listener;
		}

		public void RemoveEventListener(string eventType, EventListenerDelegate listener)
		{
			EventListenerDelegate d;
			if (listeners.TryGetValue(eventType, out d))
				listeners[eventType] = d - listener;
		}

		public void Connect(string host, int port)
		{
			TcpClient c = new TcpClient();
			TcpClient old;
			lock (sendLock)
			{
				old = client;
				client = c;
				connected = false;
			}
			if (old != null)
				old.Close();
			Thread t = new Thread(() => Run(c, host, port));
			t.IsBackground = true;
			t.Start();
		}

		public void Disconnect()
		{
			Lost(client);
		}

		public void Send(BaseRequest request)
		{
			string line;
			try
			{
				line = request.Build(this).ToJsonString();
			}
			catch (SFSValidationError e)
			{
				log.Warn(request.GetType().Name + " not sent: " + e.Message);
				return;
			}
			TcpClient c;
			lock (sendLock)
			{
				c = client;
				if (!connected)
				{
					log.Warn("Not connected: " + request.GetType().Name + " not sent");
					return;
				}
				try
				{
					log.Debug("send " + line);
					writer.WriteLine(line);
					return;
				}
				catch (Exception e)
				{
					Enqueue(Message(SFSEvent.SOCKET_ERROR, "errorMessage", e.Message));
				}
			}
			Lost(c);
		}

		public void ProcessEvents()
		{
			JsonObject m;
			while (queue.TryDequeue(out m))
				Handle(m);
		}

		void Run(TcpClient c, string host, int port)
		{
			try
			{
				c.Connect(host, port);
				lock (sendLock)
				{
					if (client != c)
						return;
					writer = new StreamWriter(c.GetStream(), new UTF8Encoding(false));
					writer.AutoFlush = true;
					connected = true;
				}
			}
			catch (Exception)
			{
				lock (sendLock)
				{
					if (client != c)
						return;
					client = null;
				}
				Enqueue(Message(SFSEvent.CONNECTION, "success", false));
				return;
			}
			Enqueue(Message(SFSEvent.CONNECTION, "success", true));
			try
			{
				StreamReader reader = new StreamReader(c.GetStream(), Encoding.UTF8);
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					log.Debug("recv " + line);
					Enqueue(JsonNode.Parse(line).AsObject());
				}
			}
			catch (Exception)
			{
			}
			Lost(c);
		}

		void Lost(TcpClient c)
		{
			bool was;
			lock (sendLock)
			{
				if (c == null || client != c)
					return;
				was = connected;
				client = null;
				connected = false;
			}
			c.Close();
			// The CONNECTION_LOST event here carries no parameters; in SmartFox 2X it carries a
			// reason, which is manual after Disconnect.
			if (was)
				Enqueue(new JsonObject { ["e"] = SFSEvent.CONNECTION_LOST });
		}

		static JsonObject Message(string type, string key, JsonNode value)
		{
			return new JsonObject { ["e"] = type, [key] = value };
		}

		void Enqueue(JsonObject m)
		{
			if (ThreadSafeMode)
				queue.Enqueue(m);
			else
				Handle(m);
		}

		// Updates the client's copies of rooms and users from the message, then tells the listeners.
		void Handle(JsonObject m)
		{
			string type = (string)m["e"];
			Hashtable p = new Hashtable();
			SFSRoom room = m["room"] != null ? ReadRoom(m["room"]) : null;
			SFSUser user = m["user"] != null ? ReadUser(m["user"]) : null;
			if (room != null)
				p["room"] = room;
			if (user != null)
				p["user"] = user;
			switch (type)
			{
				case SFSEvent.CONNECTION:
					p["success"] = (bool)m["success"];
					break;
				case SFSEvent.CONNECTION_LOST:
				case SFSEvent.LOGOUT:
					Reset();
					break;
				// The LOGIN event here passes only the user; SmartFox 2X also passes a data object
				// sent by the server.
				case SFSEvent.LOGIN:
					Reset();
					user = ReadUser(m["user"]);
					p.Clear();
					user.IsItMe = true;
					MySelf = user;
					p["user"] = user;
					foreach (JsonNode r in m["rooms"].AsArray())
						ReadRoom(r);
					break;
				case SFSEvent.ROOM_REMOVE:
					RoomManager.rooms.Remove(room);
					break;
				case SFSEvent.ROOM_JOIN:
					room.IsJoined = true;
					LastJoinedRoom = room;
					break;
				case SFSEvent.USER_ENTER_ROOM:
					if (!room.users.Contains(user))
						room.users.Add(user);
					break;
				case SFSEvent.USER_EXIT_ROOM:
					room.users.Remove(user);
					if (user.IsItMe)
					{
						room.IsJoined = false;
						if (LastJoinedRoom == room)
							LastJoinedRoom = null;
					}
					break;
				case SFSEvent.OBJECT_MESSAGE:
					p["sender"] = ReadUser(m["sender"]);
					p["message"] = Wire.Decode(m["msg"]);
					break;
			}
			EventListenerDelegate d;
			if (listeners.TryGetValue(type, out d) && d != null)
				d(new SFSEvent(type, p));
		}

		void Reset()
		{
			MySelf = null;
			LastJoinedRoom = null;
			RoomManager.rooms.Clear();
			users.Clear();
		}

		SFSRoom ReadRoom(JsonNode j)
		{
			int id = (int)j["id"];
			SFSRoom room = (SFSRoom)RoomManager.GetRoomById(id);
			if (room == null)
			{
				room = new SFSRoom(id, (string)j["name"]);
				RoomManager.rooms.Add(room);
			}
			room.IsPasswordProtected = (bool)j["locked"];
			room.MaxUsers = (int)j["max"];
			room.UserCount = (int)j["count"];
			if (j["users"] != null)
			{
				room.users.Clear();
				foreach (JsonNode u in j["users"].AsArray())
					room.users.Add(ReadUser(u));
			}
			return room;
		}

		SFSUser ReadUser(JsonNode j)
		{
			int id = (int)j["id"];
			SFSUser user;
			if (!users.TryGetValue(id, out user))
				users[id] = user = new SFSUser(id, (string)j["name"]);
			// A variable that arrives with a null value stays in the user's table in this stub; in
			// SmartFox 2X a user variable set to null is deleted.
			foreach (JsonNode v in j["vars"].AsArray())
				user.variables[(string)v["n"]] = new SFSUserVariable((string)v["n"], Wire.DecodeValue(v));
			return user;
		}
	}
}
