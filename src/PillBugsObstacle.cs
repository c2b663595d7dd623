/*
 * Flower and leaf types with no behaviour beyond MiniGameObject.
 */
using UnityEngine;

public class ObstacleFlower : MiniGameObject 
{
		
}

public class ObstacleLeaf : MiniGameObject 
{
		
}
