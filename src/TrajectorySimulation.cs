/*
 * Plots a projectile arc into the line renderer, one point per segment.
 */
using UnityEngine;

public class TrajectorySimulation : MonoBehaviour 
{
	#region Public
	public LineRenderer sightLine;
	#endregion
	#region Methods
	public void UpdateTrajectory(Transform inTrajectoryPoint, float inVelocity, Vector3 inGravity, int inSegments = 4)
	{
		Vector3 startVelocity = inTrajectoryPoint.forward * inVelocity;

		// Each step lasts the time needed to travel one unit at launch speed: 20 units per second
		// gives 0.05 seconds.
		float duration = 1.0f/startVelocity.magnitude;

		sightLine.SetVertexCount(inSegments);

		Vector3 pos = inTrajectoryPoint.position;
		Vector3 vel = startVelocity;
		for (int i = 0; i < inSegments; ++i)
		{
			sightLine.SetPosition(i, pos);
			pos += vel * duration + 0.5f * inGravity * duration * duration;
			vel += inGravity * duration;
		}
	}
	#endregion
}
