/*
 * Collects path point transforms at Start. For each child that FindChildrenByName returns for
 * "Path_", it takes that child and all its descendants, skips the tile's own transform, and
 * exposes the result as PathPoints. With showPathPoints set, the editor draws each point as a
 * green sphere.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Minigames.PhantomRunner
{
	public class TerrainTile : MonoBehaviour 
	{
		public float length;
		
		[Space(10)]
        public bool showPathPoints = false;
        private List<Transform> _pathPoints;
        
		public List<Transform> PathPoints
		{
		    get { return _pathPoints; }
		}
		
		// Use this for initialization
		void Start () 
		{
		    _pathPoints = new List<Transform>();
		    List<Transform> pathsContainer = transform.FindChildrenByName("Path_");
		    
		    for (int i = 0; i < pathsContainer.Count; i++)
		    {
		        Transform[] pathPoints = pathsContainer[i].GetComponentsInChildren<Transform>();
	
		        for (int j = 0; j < pathPoints.Length; j++)
		        {
		            if (pathPoints[j] != transform)
		            {
		                _pathPoints.Add(pathPoints[j]);
		            }
		        }
		    }
		}
		
		void OnDrawGizmos()
		{
		    // The list stays null until Start runs, as in edit mode, so nothing is drawn then.
		    if (showPathPoints && _pathPoints != null)
		    {
		        for (int i = 0; i < _pathPoints.Count; i++)
		        {
		            Gizmos.color = Color.green;
		            Gizmos.DrawSphere(_pathPoints[i].position, 0.25f);
		        }
		    }
		}
	}
}
