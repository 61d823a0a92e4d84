// Replacement for the SmartFox 2X client API (Sfs2X.Requests): the requests the game sends, each written as one JSON object for the server stand-in.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Exceptions;
using Sfs2X.Util;

namespace Sfs2X.Requests
{
	public abstract class BaseRequest
	{
		internal abstract JsonObject Build(SmartFox sfs);

		internal static int RoomId(Room room, SmartFox sfs)
		{
			room = room ?? sfs.LastJoinedRoom;
			if (room == null)
				throw new SFSValidationError("No room given and no room joined");
			return room.Id;
		}
	}

	public class LoginRequest : BaseRequest
	{
		string userName, password, zoneName;

		public LoginRequest(string userName, string password, string zoneName)
		{
			this.userName = userName;
			this.password = password;
			this.zoneName = zoneName;
		}

		internal override JsonObject Build(SmartFox sfs)
		{
			return new JsonObject { ["r"] = "login", ["user"] = userName ?? "", ["pass"] = password ?? "", ["zone"] = zoneName ?? "" };
		}
	}

	public class LogoutRequest : BaseRequest
	{
		internal override JsonObject Build(SmartFox sfs)
		{
			return new JsonObject { ["r"] = "logout" };
		}
	}

	public class JoinRoomRequest : BaseRequest
	{
		object id;
		string password;

		// id is the room's name (string) or its id (int).
		public JoinRoomRequest(object id, string password = null)
		{
			this.id = id;
			this.password = password;
		}

		internal override JsonObject Build(SmartFox sfs)
		{
			if (!(id is string) && !(id is int))
				throw new SFSValidationError("JoinRoomRequest needs a room name or id");
			JsonNode room = id is int ? JsonValue.Create((int)id) : JsonValue.Create((string)id);
			return new JsonObject { ["r"] = "join", ["room"] = room, ["pass"] = password ?? "" };
		}
	}

	public class RoomPermissions
	{
		public bool AllowPasswordStateChange;
	}

	public class RoomSettings
	{
		public string Name;
		public int MaxUsers = 10;
		public bool IsGame;
		public RoomPermissions Permissions;

		public RoomSettings(string name)
		{
			Name = name;
		}
	}

	public class CreateRoomRequest : BaseRequest
	{
		RoomSettings settings;
		bool autoJoin;

		public CreateRoomRequest(RoomSettings settings, bool autoJoin = false)
		{
			this.settings = settings;
			this.autoJoin = autoJoin;
		}

		internal override JsonObject Build(SmartFox sfs)
		{
			if (settings == null || string.IsNullOrEmpty(settings.Name))
				throw new SFSValidationError("Room settings need a name");
			return new JsonObject { ["r"] = "create", ["name"] = settings.Name, ["game"] = settings.IsGame, ["max"] = settings.MaxUsers,
				["allowPass"] = settings.Permissions != null && settings.Permissions.AllowPasswordStateChange, ["autoJoin"] = autoJoin };
		}
	}

	public class ChangeRoomPasswordStateRequest : BaseRequest
	{
		Room room;
		string newPass;

		public ChangeRoomPasswordStateRequest(Room room, string newPass)
		{
			this.room = room;
			this.newPass = newPass;
		}

		internal override JsonObject Build(SmartFox sfs)
		{
			if (room == null)
				throw new SFSValidationError("ChangeRoomPasswordStateRequest needs a room");
			// A null password goes out as an empty one in this stub; SmartFox 2X rejects a null
			// new password when it validates this request.
			return new JsonObject { ["r"] = "pass", ["room"] = room.Id, ["pass"] = newPass ?? "" };
		}
	}

	public class SetUserVariablesRequest : BaseRequest
	{
		List<UserVariable> vars;

		public SetUserVariablesRequest(List<UserVariable> userVariables)
		{
			vars = userVariables;
		}

		internal override JsonObject Build(SmartFox sfs)
		{
			if (vars == null || vars.Count == 0)
				throw new SFSValidationError("No user variables to set");
			JsonArray list = new JsonArray();
			foreach (UserVariable v in vars)
			{
				JsonObject j = Wire.EncodeValue(v.Value);
				j["n"] = v.Name;
				list.Add(j);
			}
			return new JsonObject { ["r"] = "uvars", ["vars"] = list };
		}
	}

	// Goes to the other users of the room (the last joined room when none is given).
	public class ObjectMessageRequest : BaseRequest
	{
		ISFSObject obj;
		Room room;

		public ObjectMessageRequest(ISFSObject obj, Room targetRoom = null)
		{
			this.obj = obj;
			room = targetRoom;
		}

		internal override JsonObject Build(SmartFox sfs)
		{
			if (obj == null)
				throw new SFSValidationError("ObjectMessageRequest needs an object");
			return new JsonObject { ["r"] = "msg", ["room"] = RoomId(room, sfs), ["msg"] = Wire.Encode(obj) };
		}
	}

	public class ExtensionRequest : BaseRequest
	{
		string cmd;
		ISFSObject parameters;

		public ExtensionRequest(string extCmd, ISFSObject parameters)
		{
			cmd = extCmd;
			this.parameters = parameters;
		}

		internal override JsonObject Build(SmartFox sfs)
		{
			return new JsonObject { ["r"] = "ext", ["cmd"] = cmd, ["params"] = Wire.Encode(parameters) };
		}
	}
}

namespace Sfs2X.Requests.Game
{
	public class SFSGameSettings : RoomSettings
	{
		public bool IsPublic = true;
		public int MinPlayersToStartGame = 2;

		public SFSGameSettings(string name) : base(name)
		{
			IsGame = true;
		}
	}

	// Creating a game room does not join it: the creator sends its own join.
	public class CreateSFSGameRequest : CreateRoomRequest
	{
		public CreateSFSGameRequest(SFSGameSettings settings) : base(settings)
		{
		}
	}
}
