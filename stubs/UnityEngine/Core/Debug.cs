// Engine stand-in: Debug writes one line per message to Console.Out; draw calls keep nothing.
using System;
namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public static class Debug
	{
		[ThreadStatic] static bool s_in;
		/// <summary>
		/// Always true in this stub; in Unity it is true in the editor and in development builds
		/// but false in a release player.
		/// </summary>
		public static bool isDebugBuild => true;
		public static bool developerConsoleVisible { get; set; }
		static void Write(LogType t, string tag, object m, Object ctx)
		{
			string s = m?.ToString() ?? "Null";
			Console.Out.WriteLine($"[{tag}] {s}");
			if (s_in) return;
			s_in = true;
			try { Application.Raise(s, t == LogType.Exception ? (m as Exception)?.StackTrace ?? "" : "", t); } catch { } finally { s_in = false; }
		}
		public static void Log(object m) => Write(LogType.Log, "Log", m, null);
		public static void Log(object m, Object ctx) => Write(LogType.Log, "Log", m, ctx);
		public static void LogFormat(string f, params object[] a) => Log(string.Format(f, a));
		public static void LogFormat(Object ctx, string f, params object[] a) => Log(string.Format(f, a));
		public static void LogWarning(object m) => Write(LogType.Warning, "Warning", m, null);
		public static void LogWarning(object m, Object ctx) => Write(LogType.Warning, "Warning", m, ctx);
		public static void LogWarningFormat(string f, params object[] a) => LogWarning(string.Format(f, a));
		public static void LogError(object m) => Write(LogType.Error, "Error", m, null);
		public static void LogError(object m, Object ctx) => Write(LogType.Error, "Error", m, ctx);
		public static void LogErrorFormat(string f, params object[] a) => LogError(string.Format(f, a));
		public static void LogException(Exception e) => Write(LogType.Exception, "Error", e, null);
		public static void LogException(Exception e, Object ctx) => Write(LogType.Exception, "Error", e, ctx);
		public static void Assert(bool c) { if (!c) Write(LogType.Assert, "Error", "Assertion failed", null); }
		public static void Assert(bool c, object m) { if (!c) Write(LogType.Assert, "Error", m, null); }
		public static void Assert(bool c, object m, Object ctx) => Assert(c, m);
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c, float d) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c, float d, bool depth) { }
		public static void DrawRay(Vector3 a, Vector3 dir) { }
		public static void DrawRay(Vector3 a, Vector3 dir, Color c) { }
		public static void DrawRay(Vector3 a, Vector3 dir, Color c, float d) { }
		public static void DrawRay(Vector3 a, Vector3 dir, Color c, float d, bool depth) { }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which pauses the editor.
		/// </summary>
		public static void Break() { }
		public static void ClearDeveloperConsole() { }
	}
}
