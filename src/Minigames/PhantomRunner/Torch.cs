/*
 * Destroys this GameObject when it collides with an object that PhantomRunObject.GetType
 * classifies as a Brazier.
 */
using UnityEngine;

namespace Minigames.PhantomRunner
{
	public class Torch : MonoBehaviour 
	{
		public Bridge bridge;
		
		void OnCollisionEnter(Collision collision)
		{
			PhantomRunObject.PhantomRunObjectType type = PhantomRunObject.GetType(collision.gameObject);
			
			if (type == PhantomRunObject.PhantomRunObjectType.Brazier)
			{
				Destroy(gameObject);		
			}
		}
	}
}
