/*
 * A tree that hands out boomseeds: SpawnBoomseed takes a seed from the game's pool at the given
 * position when both the pool and the prefab are set, returning it or null, and plays the shake
 * animation, particle burst and pluck and shake sounds either way.
 */
using UnityEngine;

namespace Minigames.PhantomRunner
{
	public class BoomSeedTree : MonoBehaviour 
	{
		public GameObject boomseedPrefab;
		
		public Animation treeAnimation;
		public AnimationClip shakeClip;
		
		public ParticleSystem shakeTreeFX;
		
		public int shakeTreeEmitCount = 10;
		
		private PhantomRunGameManager _game;
		private GameObjectPoolManager _pool;
		
	    void OnEnable()
        {
			if(treeAnimation)
			{
				treeAnimation.Play();
			}
			
			if(shakeTreeFX)
			{
				shakeTreeFX.Stop();
			}
		}
		
		// Use this for initialization
		void Start () 
		{
			_game = (PhantomRunGameManager)MiniGameBase.instance;
			if(_game)
			{
				_pool = _game.poolManager;
			}
		}
		
		public GameObject SpawnBoomseed(Vector3 inPosition)
		{
			GameObject boomseedObj = null;
			
			if(_pool != null && boomseedPrefab != null)
			{
				boomseedObj = _pool.Spawn(boomseedPrefab, inPosition, Quaternion.identity);
			}
			
			if(treeAnimation)
			{
				// PlayNow makes the queued shake crossfade start immediately rather than after the
				// current clip.
				treeAnimation.CrossFadeQueued(shakeClip.name, 0.2f, QueueMode.PlayNow);
			}
			
			if(shakeTreeFX)
			{
				shakeTreeFX.Emit(shakeTreeEmitCount);
			}
			
			PhantomRunAudio.PlayBoomseedPluck(inPosition);
			PhantomRunAudio.PlayBoomseedTreeShake(inPosition);
			
			return boomseedObj;
		}
	}
}
