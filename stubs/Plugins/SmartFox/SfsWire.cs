// Wire format shared by the SmartFox client replacement and the stand-in GameServer: one JSON object per line (UTF-8),
// field "t" names the message. Client->server: login{zone,name,pass} roomList join{room} xt{ext,cmd,room,to,data[]}.
// Server->client: login{ok,id,name,error} roomList{rooms[]} join{room,users[]} joinError{error} userEnter/userLeave{room,user}
// xt{type:"str"|"json",data}. A room is {id,name,users,max,game,priv}; a user is {id,name}.
using System.IO;
using System.Text.Json.Nodes;

namespace SmartFoxClientAPI
{
	public static class SfsWire
	{
		public static void Write(TextWriter w, JsonObject msg)
		{
			lock (w) { w.Write(msg.ToJsonString()); w.Write('\n'); w.Flush(); }
		}

		/// <summary>Next message, or null at the end of the stream.</summary>
		public static JsonObject Read(TextReader r)
		{
			string line;
			while ((line = r.ReadLine()) != null)
				if (line.Length > 0) return JsonNode.Parse(line) as JsonObject ?? new JsonObject();
			return null;
		}

		public static JsonObject Msg(string type) => new JsonObject { ["t"] = type };
	}
}
