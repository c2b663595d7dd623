// Engine stand-in: navigation. No baked mesh: every point is on it and paths are straight lines.
namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public int mask { get; set; }
		public bool hit { get; set; }
	}
	public class NavMeshPath
	{
		internal Vector3[] _corners = new Vector3[0];
		public Vector3[] corners => (Vector3[])_corners.Clone();
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
		public int GetCornersNonAlloc(Vector3[] results) { int n = System.Math.Min(results.Length, _corners.Length); System.Array.Copy(_corners, results, n); return n; }
		public void ClearCorners() { _corners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
	}
	public static class NavMesh
	{
		public const int AllAreas = -1;
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			Vector3 p = sourcePosition; float best = maxDistance; // the top of the nearest solid collider below within maxDistance, else the point itself
			foreach (var g in Physics.RaycastAll(p, Vector3.down, maxDistance, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore))
				if (g.distance <= best && !(g.collider is CharacterController)) { best = g.distance; p = g.point; }
			hit = new NavMeshHit { position = p, normal = Vector3.up, distance = (p - sourcePosition).magnitude, mask = areaMask, hit = true };
			return true;
		}
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			if (path == null) return false;
			path._corners = new[] { sourcePosition, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
		/// <summary>
		/// Raycast never reports a hit and leaves hit.hit false with the target as position,
		/// whereas Unity stops at the first NavMesh edge on the way and returns true.
		/// </summary>
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit { position = targetPosition, normal = Vector3.up, distance = (targetPosition - sourcePosition).magnitude, mask = areaMask };
			return false;
		}
		public static int GetAreaFromName(string areaName) => areaName == "Walkable" ? 0 : areaName == "Not Walkable" ? 1 : areaName == "Jump" ? 2 : -1;
	}
}
