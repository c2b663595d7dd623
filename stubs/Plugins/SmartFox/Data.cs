// Replacement for the SmartFox client's room and user records (SmartFoxClientAPI.Data), filled from the server's messages.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace SmartFoxClientAPI.Data
{
	public class User
	{
		public int Id { get; }
		public string Name { get; }
		public User(int id, string name) { Id = id; Name = name; }
		internal static User From(JsonNode n) => new User((int)n["id"], (string)n["name"]);
	}

	public class Room
	{
		public int Id { get; }
		public string Name { get; }
		public int UserCount { get; internal set; }
		public int MaxUsers { get; }
		public bool IsGame { get; }
		public bool IsPrivate { get; }
		public readonly Dictionary<int, User> Users = new Dictionary<int, User>();

		public Room(int id, string name, int userCount, int maxUsers, bool isGame, bool isPrivate)
		{
			Id = id; Name = name; UserCount = userCount; MaxUsers = maxUsers; IsGame = isGame; IsPrivate = isPrivate;
		}

		public User GetUser(int id) { User u; return Users.TryGetValue(id, out u) ? u : null; }

		internal static Room From(JsonNode n) =>
			new Room((int)n["id"], (string)n["name"], (int)n["users"], (int)n["max"], (bool)n["game"], (bool)n["priv"]);
	}
}
