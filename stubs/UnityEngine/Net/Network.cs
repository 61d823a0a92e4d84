// Stand-in for the Unity engine's legacy networking (Network, MasterServer, HostData, NetworkPlayer, ...): a plain in-process model, no sockets.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum NetworkDisconnection { LostConnection, Disconnected }

	public enum NetworkConnectionError
	{
		NoError, ConnectionFailed, TooManyConnectedPlayers, AlreadyConnectedToServer, AlreadyConnectedToAnotherServer, IncorrectParameters
	}

	public struct NetworkPlayer
	{
		readonly int id;

		public NetworkPlayer(int id)
		{
			this.id = id;
		}

		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.id == b.id; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.id != b.id; }
		public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).id == id; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return id.ToString(); }
	}

	public class HostData
	{
		public string gameName;
		public int connectedPlayers;
		public int playerLimit;
		public int port;

		internal HostData Copy()
		{
			return (HostData)MemberwiseClone();
		}
	}

	public static class Network
	{
		static bool server, client;
		static int maxConnections, serverPort, nextId;
		static NetworkPlayer me = new NetworkPlayer(-1), clientPlayer;
		static readonly List<NetworkPlayer> clients = new List<NetworkPlayer>();
		static readonly List<KeyValuePair<NetworkPlayer, GameObject>> owned = new List<KeyValuePair<NetworkPlayer, GameObject>>();

		public static NetworkPlayer player { get { return me; } }
		public static bool isServer { get { return server; } }
		public static NetworkPlayer[] connections { get { return clients.ToArray(); } }
		internal static int port { get { return serverPort; } }
		internal static int maxPlayers { get { return maxConnections; } }

		internal static void Broadcast(string message, object arg)
		{
			foreach (GameObject go in Engine.AllGameObjects.ToList())
			{
				if (!go || !go.activeInHierarchy)
					continue;
				if (arg == null)
					go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
				else
					go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>
		/// Always false in this stub, whereas Unity checks whether the machine has a public IP
		/// address.
		/// </summary>
		public static bool HavePublicAddress()
		{
			return false;
		}

		/// <summary>
		/// useNat is ignored here; in Unity, true makes the server use NAT punchthrough.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			if (server || client)
				return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			if (connections < 0 || listenPort <= 0)
				return NetworkConnectionError.IncorrectParameters;
			server = true;
			maxConnections = connections;
			serverPort = listenPort;
			me = new NetworkPlayer(0);
			nextId = 0;
			clients.Clear();
			return NetworkConnectionError.NoError;
		}

		/// <summary>
		/// Succeeds only against this process's own registered server, matched by port, while Unity
		/// opens a real connection to the host.
		/// </summary>
		public static NetworkConnectionError Connect(HostData host)
		{
			if (client)
				return NetworkConnectionError.AlreadyConnectedToServer;
			NetworkConnectionError e = NetworkConnectionError.NoError;
			// The host data a game holds is the list's copy: the count changes in the list only.
			HostData listed = host == null ? null : MasterServer.hosts.FirstOrDefault(h => h.port == host.port);
			if (listed == null || !server || host.port != serverPort)
				e = NetworkConnectionError.ConnectionFailed;
			else if (clients.Count >= maxConnections)
				e = NetworkConnectionError.TooManyConnectedPlayers;
			if (e != NetworkConnectionError.NoError)
				return e;
			client = true;
			clientPlayer = new NetworkPlayer(++nextId);
			clients.Add(clientPlayer);
			listed.connectedPlayers = 1 + clients.Count;
			return e;
		}

		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
		{
			if (!server || !clients.Remove(target))
				return;
			foreach (HostData h in MasterServer.hosts.Where(h => h.port == serverPort))
				h.connectedPlayers = 1 + clients.Count;
			if (client && target == clientPlayer)
			{
				client = false;
				Broadcast("OnDisconnectedFromServer", sendDisconnectionNotification ? NetworkDisconnection.Disconnected : NetworkDisconnection.LostConnection);
			}
			Broadcast("OnPlayerDisconnected", target);
		}

		// A client here is always a client of this process's own server, so disconnecting ends both.
		public static void Disconnect()
		{
			if (server)
			{
				client = false;
				foreach (NetworkPlayer p in clients.ToList())
					CloseConnection(p, true);
				server = false;
				Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
			}
		}

		/// <summary>
		/// The group is ignored and nothing reaches other peers, unlike Unity, which instantiates
		/// the object on every connected machine.
		/// </summary>
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			Object o = Object.Instantiate(prefab, position, rotation);
			GameObject go = o as GameObject ?? (o as Component).gameObject;
			owned.Add(new KeyValuePair<NetworkPlayer, GameObject>(client ? clientPlayer : me, go));
			return o;
		}

		public static void DestroyPlayerObjects(NetworkPlayer p)
		{
			foreach (var kv in owned.Where(kv => kv.Key == p).ToList())
			{
				if (kv.Value)
					Object.Destroy(kv.Value);
				owned.Remove(kv);
			}
		}

		// No RPCs are ever buffered in this stand-in (nothing sends any), so there is nothing to remove.
		public static void RemoveRPCs(NetworkPlayer p)
		{
		}

		public static void RemoveRPCsInGroup(int group)
		{
		}
	}

	public static class MasterServer
	{
		internal static readonly List<HostData> hosts = new List<HostData>();

		/// <summary>
		/// gameTypeName and comment are ignored and the host only joins an in-process list, while
		/// Unity sends the registration to the master server.
		/// </summary>
		public static void RegisterHost(string gameTypeName, string gameName, string comment)
		{
			if (!Network.isServer)
			{
				Debug.LogError("It's not possible to register a host until it is running.");
				return;
			}
			UnregisterHost();
			hosts.Add(new HostData
			{
				gameName = gameName, port = Network.port, connectedPlayers = 1 + Network.connections.Length, playerLimit = Network.maxPlayers + 1
			});
		}

		public static void UnregisterHost()
		{
			hosts.RemoveAll(h => h.port == Network.port);
		}

		/// <summary>
		/// Returns every registered host with no prior request, unlike Unity, which returns what
		/// MasterServer.RequestHostList last received.
		/// </summary>
		public static HostData[] PollHostList()
		{
			return hosts.Select(h => h.Copy()).ToArray();
		}
	}
}
