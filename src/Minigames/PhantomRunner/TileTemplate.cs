/*
 * Holds a GameObject reference assigned in the Unity inspector.
 */
using UnityEngine;

namespace Minigames.PhantomRunner
{
	public class TileTemplate : MonoBehaviour
	{
	    public GameObject levelGeneratorPrefab;
	
	    public void UpdateLevelGenerator()
	    {
	    }
	}
}
