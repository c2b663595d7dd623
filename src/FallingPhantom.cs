/*
 * Drives one pooled falling phantom. SpawnPhantom takes an object from
 * FallingPhantomsPool.instance. Init then sets up that object's velocity, its yaw based on flight
 * direction, idle animation, spawn sound and a single trail effect. SetRenderQueue layers its
 * depth pre-pass, trail particles and visible mesh. A trigger hit on the ground calls Die, which
 * spawns an explosion and runs DespawnPhantom to hide and stop the phantom, then return it to the
 * pool after a delay. A hit on a player is passed to the game manager. Init has to run before Die,
 * because Die stops the trail that Init picked.
 */
using System;
using UnityEngine;

public class FallingPhantom : MiniGameObject
{
    public GameObject[] phantomTrailFX;

    FallingPhantomsGameManager _gameManager;
	CapsuleCollider _collider;
	Animator _animator;
	
	[SerializeField] SkinnedMeshRenderer skinnedPhantomGFX;
	[SerializeField] SkinnedMeshRenderer skinnedPhantomDepthPrePass;
	
	Transform _phantomGFXRoot;
	int _renderQueue;

    GameObject _activePhantomTrail;
    private Rigidbody _rigidbody;

    public float maxRotationAngle = 20f;

    /// <summary>
    /// Looked up on first use and cached, so it works even before MStart has run; FallingPhantomsAI
    /// reads its velocity to predict landing points.
    /// </summary>
    public Rigidbody fpRigidbody { get { if (_rigidbody == null) { _rigidbody = gameObject.GetComponent<Rigidbody>(); } return _rigidbody; } }

    public float Radius { get { if(_collider == null) { _collider = GetComponent<CapsuleCollider>(); } return _collider.radius; } }

    public static GameObject SpawnPhantom(Vector3 inPosition, Vector3 inVelocity, float inScale)
    {
		GameObject newPhantom = FallingPhantomsPool.instance.Spawn(inPosition);
        FallingPhantom fp = newPhantom.GetComponent<FallingPhantom>();
        if (fp)
        {
            fp.Init(inVelocity, inScale);
        }
        return newPhantom;
    }

    public override void MStart()
    {
        _gameManager = MiniGameBase.instance as FallingPhantomsGameManager;
        _collider = GetComponent<CapsuleCollider>();
    }
	
	public void Init( Vector3 inVelocity, float inScale )
	{
		// Init runs on every reuse from the pool, so it re-enables the collider and graphics that
		// DespawnPhantom switched off.
		_phantomGFXRoot = transform.FindChildByName("PhantomFP");
		GameObject fpGFX = skinnedPhantomGFX.transform.parent.gameObject;
		
		if(_collider)
		{
			_collider.enabled = true;
		}
		
        fpGFX.SetActive(true);

        if (fpRigidbody)
        {
            fpRigidbody.velocity = inVelocity;
        }

        // Set the phantom to be face in the direction of the flight.
        float angle = Mathf.Atan2(inVelocity.y, inVelocity.x) * Mathf.Rad2Deg;
        // Maps the flight angle so that −135° (down-left) gives 0 and −45° (down-right) gives 1.
        // Straight down, (0,−1) has atan2 −90°, so (−90+135)/90 = 0.5, Lerp yields 0 and the yaw
        // becomes 180. Lerp clamps, so flatter angles stop at ±maxRotationAngle.
        float percentageFlight = (angle + 135f) / 90f;
        angle = Mathf.Lerp(maxRotationAngle, -maxRotationAngle, percentageFlight);
        Vector3 phantomGFXLocal = _phantomGFXRoot.localEulerAngles;
        phantomGFXLocal.y = angle + 180f;
        _phantomGFXRoot.localEulerAngles = phantomGFXLocal;

        Vector3 scale = gameObject.transform.localScale;
        scale = SharedUtils.One * inScale;
        transform.localScale = scale;

        if (_animator == null)
        {
            _animator = GetComponentInChildren<Animator>();
        }
        if (_animator)
        {
            // Range with int arguments excludes the upper bound, so IdleState is 0 to 5.
            int randomIndex = UnityEngine.Random.Range(0, 6);
            _animator.SetInteger("IdleState", randomIndex);
        }
		
		_gameManager = MiniGameBase.instance as FallingPhantomsGameManager;
		
		bool playFirst = UnityEngine.Random.value > 0.333f;
		if(inScale < _gameManager.largePhantomScaleThreshold)
		{
			SingletonManagerBase<AudioManager>.instance.PlaySound( playFirst? "1985" : "1898");	
		}
		else
		{
			SingletonManagerBase<AudioManager>.instance.PlaySound( playFirst? "1984" : "1894");	
		}
		
        if (phantomTrailFX != null)
        {
            for (int i = 0; i < phantomTrailFX.Length; i++)
            {
                phantomTrailFX[i].SetActive(false);
            }
            // Picks the trail by where inScale sits between the manager's min and max scales: min
            // 1, max 2, scale 1.5 and four trails give floor(0.5 × 4) = 2.
            int index = Mathf.FloorToInt((inScale - _gameManager.minPhantomScale) / (_gameManager.maxPhantomScale - _gameManager.minPhantomScale) * phantomTrailFX.Length);
            phantomTrailFX[index].SetActive(true);
            phantomTrailFX[index].GetComponent<ParticleSystem>().Clear(true);
            _activePhantomTrail = phantomTrailFX[index];
        }
    }
	
	public void SetRenderQueue( int queue )
	{
		SetRenderQueueForRenderer(skinnedPhantomDepthPrePass, queue);
		// Lower render queues draw first, so the depth pre-pass draws at queue, the trails at
		// queue + 1 and the mesh at queue + 2; for 3000 that is 3000, 3001, 3002.
		SetRenderQueueForParticles(phantomTrailFX, queue + 1);
		SetRenderQueueForRenderer(skinnedPhantomGFX, queue + 2);
		
		_renderQueue = queue;
	}
	
	void SetRenderQueueForRenderer( Renderer inRenderer, int inQueue )
	{
		for( int i = 0; i < inRenderer.materials.Length; ++i )
		{
			inRenderer.materials[i].renderQueue = inQueue;
		}
	}
	
	void SetRenderQueueForParticles( GameObject[] inParticleObjects, int inQueue )
	{
		for( int i = 0; i < inParticleObjects.Length; ++i )
		{
			SetRenderQueueForParticles(inParticleObjects[i], inQueue);
		}
	}
	
	void SetRenderQueueForParticles( GameObject inParticleObject, int inQueue )
	{
		ParticleSystemRenderer[] particleRenderers = inParticleObject.GetComponentsInChildren<ParticleSystemRenderer>();
		for( int i = 0; i < particleRenderers.Length; ++i )
		{
			particleRenderers[i].material.renderQueue = inQueue;
		}
	}
	
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Ground"))
        {
            Die();
        }
		else if( other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("LocalPlayer"))
		{
			HitPlayer(other.gameObject);
		}
    }

    void Die()
    {
        StartCoroutine(DespawnPhantom(gameObject));
		// Uses the x scale set by Init to choose the small or large death sound, against the same
		// threshold Init used for the spawn sound.
		if(transform.localScale.x < _gameManager.largePhantomScaleThreshold)
		{
        	SingletonManagerBase<AudioManager>.instance.PlaySound( "1900");
		}
		else
		{
			SingletonManagerBase<AudioManager>.instance.PlaySound( "1903");
		}

        GameObject explosionFX = FallingPhantomsPool.instance.SpawnPhantomExplosion(transform.position);
		// Places the explosion on the trail layer; _renderQueue stays 0 if SetRenderQueue was
		// never called.
		SetRenderQueueForParticles(explosionFX, _renderQueue + 1);
    }

    System.Collections.IEnumerator DespawnPhantom(GameObject inPhantom)
    {
        GameObject phantomGfxRoot = skinnedPhantomGFX.transform.parent.gameObject;
        phantomGfxRoot.SetActive(false);
		_collider.enabled = false;

        if (fpRigidbody)
        {
            fpRigidbody.velocity = Vector3.zero;
        }
        StopFireTrail();

        // Stopped particle systems keep their live particles, so the wait lets the trail fade
        // before the object goes back to the pool.
        yield return new WaitForSeconds(1.5f);
        FallingPhantomsPool.instance.Despawn(inPhantom);
    }
    
    void HitPlayer(GameObject player)
    {
        _gameManager.PlayerHit(player);
    }

    void StopFireTrail()
    {
        ParticleSystem[] activeParticles = _activePhantomTrail.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < activeParticles.Length; i++)
        {
            activeParticles[i].Stop();
        }
    }
}
