/*
 * Keeps one ant under this spawner. Whenever no spawned ant exists, it instantiates one at the
 * spawner's pose, parents it here and passes on the board data from Setup.
 */
using UnityEngine;

public class PillBugsAntSpawner : MiniGameObject
{
	public PillBugsAnt prefabAnt;
	
	PillBugsAnt _spawnedAnt;
	PillBugsData.EBoardData _data;
	
	public void Setup(PillBugsData.EBoardData inData)
	{
		_data = inData;
	}
	
	public override void MUpdate()
	{		
		base.MUpdate();
		
		if(_spawnedAnt == null)
		{
			_spawnedAnt = SharedUtils.Instance(prefabAnt, gameObject.transform.position, gameObject.transform.rotation) as PillBugsAnt;
			_spawnedAnt.transform.parent = gameObject.transform;
			_spawnedAnt.Setup(_data);
		}
	}
}
