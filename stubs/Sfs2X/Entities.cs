// Replacement for the SmartFox 2X client API (Sfs2X.Entities*): the client's copies of rooms, users and user variables, kept up to date from server events.
using System.Collections.Generic;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
	public interface Room
	{
		int Id { get; }
		string Name { get; }
		bool IsJoined { get; }
		bool IsHidden { get; set; }
		bool IsPasswordProtected { get; set; }
		int UserCount { get; }
		int MaxUsers { get; }
		int Capacity { get; }
		List<User> UserList { get; }
		bool ContainsUser(User user);
	}

	public class SFSRoom : Room
	{
		internal readonly List<User> users = new List<User>();

		public SFSRoom(int id, string name)
		{
			Id = id;
			Name = name;
		}

		public int Id { get; private set; }
		public string Name { get; internal set; }
		public bool IsJoined { get; internal set; }
		public bool IsHidden { get; set; }
		public bool IsPasswordProtected { get; set; }
		public int UserCount { get; internal set; }
		public int MaxUsers { get; internal set; }
		/// <summary>
		/// Capacity here is just MaxUsers, since this stub tracks no spectators; in SmartFox 2X it
		/// counts spectator slots as well.
		/// </summary>
		public int Capacity { get { return MaxUsers; } }

		public List<User> UserList
		{
			get { return new List<User>(users); }
		}

		public bool ContainsUser(User user)
		{
			return users.Contains(user);
		}

		public override string ToString()
		{
			return "[Room: " + Name + ", Id: " + Id + "]";
		}
	}

	public interface User
	{
		int Id { get; }
		string Name { get; }
		bool IsJoinedInRoom(Room room);
		bool ContainsVariable(string name);
		UserVariable GetVariable(string name);
	}

	public class SFSUser : User
	{
		internal readonly Dictionary<string, UserVariable> variables = new Dictionary<string, UserVariable>();

		public SFSUser(int id, string name)
		{
			Id = id;
			Name = name;
		}

		public int Id { get; private set; }
		public string Name { get; internal set; }
		public bool IsItMe { get; internal set; }

		public bool IsJoinedInRoom(Room room)
		{
			return room != null && room.ContainsUser(this);
		}

		public bool ContainsVariable(string name)
		{
			return variables.ContainsKey(name);
		}

		public UserVariable GetVariable(string name)
		{
			UserVariable v;
			return variables.TryGetValue(name, out v) ? v : null;
		}

		public override string ToString()
		{
			return "[User: " + Name + ", Id: " + Id + ", isMe: " + IsItMe + "]";
		}
	}

	public class SFSRoomManager
	{
		internal readonly List<Room> rooms = new List<Room>();

		public List<Room> GetRoomList()
		{
			return new List<Room>(rooms);
		}

		public List<Room> GetJoinedRooms()
		{
			return rooms.FindAll(r => r.IsJoined);
		}

		public Room GetRoomById(int id)
		{
			return rooms.Find(r => r.Id == id);
		}
	}
}

namespace Sfs2X.Entities.Variables
{
	public interface UserVariable
	{
		string Name { get; }
		object Value { get; }
	}

	public class SFSUserVariable : UserVariable
	{
		public SFSUserVariable(string name, object val)
		{
			Name = name;
			Value = val;
		}

		public string Name { get; private set; }
		public object Value { get; private set; }
	}
}

namespace Sfs2X.Entities.Match
{
	// The game names this namespace in a using directive but calls none of its types; this keeps it resolvable.
	internal static class MatchNamespace
	{
	}
}
