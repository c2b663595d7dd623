/*
 * Plays configured sounds when this object's particle system gains or loses particles, or when a
 * particle collides. Births and deaths are detected by comparing the particle count with the
 * previous frame's count.
 */
using UnityEngine;

public class OnParticleEventSFX: MonoBehaviour
{
    [RootSelector("Particle Birth SFX", "AudioChartData")]
    public string particleBirthSFX;
    [RootSelector("Particle Death SFX", "AudioChartData")]
    public string particleDeathSFX;
    [RootSelector("Particle Collision SFX", "AudioChartData")]
    public string particleCollisionSFX;

    private int _lastParticleCount = 0;
    private ParticleSystem _ps;

    private void OnEnable()
    {
        _ps = GetComponent<ParticleSystem>();
        if(_ps)
        {
            _lastParticleCount = _ps.particleCount;
        }
    }

    private void Update()
    {
        if(_ps != null)
        {
            // Only the net change is seen. If as many particles are born as die in one frame, the
            // count is unchanged and no sound plays, and several births in one frame play a single
            // sound.
            if(_ps.particleCount > _lastParticleCount)
            {
                OnParticleBirth();
            }
            else if(_ps.particleCount < _lastParticleCount)
            {
                OnParticleDeath();
            }
            _lastParticleCount = _ps.particleCount;
        }
    }

    private void OnParticleBirth()
    {
        PlayParticleEventSFX(particleBirthSFX);
    }

    private void OnParticleDeath()
    {
        PlayParticleEventSFX(particleDeathSFX);
    }

    private void OnParticleCollision(GameObject inCollidingObj)
    {
        PlayParticleEventSFX(particleCollisionSFX);
    }

    private void PlayParticleEventSFX(string inAudioId)
    {
        // Empty sound ids and a missing AudioManager are skipped silently.
        if(SingletonManagerBase<AudioManager>.instance != null
            && string.IsNullOrEmpty(inAudioId) == false)
        {
            SingletonManagerBase<AudioManager>.instance.PlaySound(inAudioId, new Vector3(0f, 0f, 0f));
        }
    }
}
