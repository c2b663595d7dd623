/*
 * Blends fog, sky and volcano colours from start to end values over a set duration. It also
 * switches through a row of lava objects, with a volcano burst at each change, and ramps the
 * phantom-spew emission rates. StartEnvironmentFX sets the timing and resets the scene, then
 * Update advances the timer until the duration passes. ActivateVolcano and DeactivateVolcano start
 * and stop the particle systems separately from that timing.
 */
using UnityEngine;

public class FallingPhantomsEnvironmentFX : MonoBehaviour
{
    public Color fogColorStart;
	public Color fogColorEnd;
    public float fogDistStart;
    public float fogDistEnd;
    public Color skyStart;
    public Color skyEnd;
    public Renderer skyRenderer;
    public Renderer volcano1;
    public Color volcanoStart1;
    public Color volcanoEnd1;
    public Renderer volcano2;
    public Color volcanoStart2;
    public Color volcanoEnd2;
    public GameObject[] lavaObjs;
    public ParticleSystem volcanoSmoke;
    public ParticleSystem volcanoBurstContinuous;
    public ParticleSystem volcanoBurstBig;
    public ParticleSystem volcanoPhantomSpewSmall;
    public ParticleSystem volcanoPhantomSpewLarge;
    public ParticleSystem subPhantomSpewSmall;
    public ParticleSystem subPhantomSpewLarge;
    public ParticleSystem subVolcanoSmoke;
	public float phantomSmallRateStart;
    public float phantomSmallRateEnd;
    public float phantomLargeRateStart;
    public float phantomLargeRateEnd;

    float _timer;
    float _lavaDuration;
    int _currentLavaIndex;
    float _largePhantomStartTime;

    float _duration = -1;

    public void StartEnvironmentFX(float inDuration)
    {
        _timer = 0f;
        _duration = inDuration;
        // Spreads the lava stages across the duration: 60 s with four lava objects gives 20 s per
        // stage.
        _lavaDuration = Mathf.Max(0, _duration / (lavaObjs.Length - 1));
        _currentLavaIndex = 0;
        // Sets the midpoint after which BlendEnvironmentValues drives the large spew instead of
        // the small one.
        _largePhantomStartTime = _duration * 0.5f;

        ResetEnvironmentToStart();
    }

    public void StopEnvironmentFX()
    {
        _duration = -1f;
    }

    public void ResetEnvironmentToStart()
    {
        BlendEnvironmentValues(0f, 0f);
        SetLava(0);
    }

    void BlendEnvironmentValues(float inBlend, float inPhantomRateBlend)
    {
        RenderSettings.fogColor = Color.Lerp(fogColorStart, fogColorEnd, inBlend);
        RenderSettings.fogStartDistance = Mathf.Lerp(fogDistStart, fogDistEnd, inBlend);
        if (skyRenderer)
        {
            Material material = skyRenderer.material;
            if (material)
            {
                material.SetColor("_Color", Color.Lerp(skyStart, skyEnd, inBlend));
            }
        }
        if (volcano1)
        {
            Material material = volcano1.material;
            if (material)
            {
                material.SetColor("_Color", Color.Lerp(volcanoStart1, volcanoEnd1, inBlend));
            }
        }
        if (volcano2)
        {
            Material material = volcano2.material;
            if (material)
            {
                material.SetColor("_Color", Color.Lerp(volcanoStart2, volcanoEnd2, inBlend));
            }
        }
        if(_timer < _largePhantomStartTime)
        {
            subPhantomSpewSmall.emissionRate = Mathf.Lerp(phantomSmallRateStart, phantomSmallRateEnd, inPhantomRateBlend);
        }
        else
        {
            // ActivateVolcano does not start the large volcano spew; it begins here the first time
            // the blend runs past the midpoint.
            if(volcanoPhantomSpewLarge.isStopped)
            {
                volcanoPhantomSpewLarge.Play();
            }
            subPhantomSpewLarge.emissionRate = Mathf.Lerp(phantomLargeRateStart, phantomLargeRateEnd, inPhantomRateBlend);
        }
    }

    void Update()
    {
        if (_duration > 0)
        {
            _timer += Time.deltaTime;
            float blend = Mathf.Clamp01(_timer / _duration);
            // blend2 restarts at each half: with 60 s it is 0.5 at 15 s and again at 45 s. It
            // ramps the small rate in the first half and the large rate in the second.
            float blend2 = (Mathf.Repeat(_timer, _largePhantomStartTime) / _largePhantomStartTime);
            BlendEnvironmentValues(blend, blend2);

            // Rounding centres each stage on its time: with 20 s stages the lava changes at about
            // 10 s, 30 s and 50 s.
            int newLava = Mathf.RoundToInt(_timer / _lavaDuration);
            SetLava(newLava);

            if (_timer >= _duration)
            {
                _duration = -1;
            } 
        }
    }

    void SetLava(int inIndex)
    {
        int newLavaIndex = Mathf.Clamp(inIndex, 0, lavaObjs.Length - 1);

        // Bursts only when the visible lava changes. StartEnvironmentFX zeroes the index first, so
        // the reset itself does not burst.
        if (newLavaIndex != _currentLavaIndex)
        {
            TriggerVolcanoBurst();
        }

        for (int i = 0; i < lavaObjs.Length; i++)
        {
            lavaObjs[i].SetActive(i == newLavaIndex);
        }

        _currentLavaIndex = inIndex;
    }

    void TriggerVolcanoBurst()
    {
        volcanoBurstBig.Play();
        // Emit adds 25 smoke particles at once. Play is called again only if the system was
        // already running, so a stopped smoke system gets just the puff.
        bool playing = subVolcanoSmoke.isPlaying;
        subVolcanoSmoke.Emit(25);
        if (playing)
        {
            subVolcanoSmoke.Play();
        }
        
    }

    public void ActivateVolcano()
    {
        TriggerVolcanoBurst();
        volcanoSmoke.Play();
        volcanoBurstContinuous.Play();
        volcanoPhantomSpewSmall.Play();
    }

    public void DeactivateVolcano()
    {
        volcanoSmoke.Stop();
        volcanoSmoke.Clear();
        volcanoBurstBig.Stop();
        volcanoBurstBig.Clear();
        volcanoBurstContinuous.Stop();
        volcanoBurstContinuous.Clear();
        volcanoPhantomSpewSmall.Stop();
        volcanoPhantomSpewSmall.Clear();
        // Puts the emission rates back to their start values so the next run ramps from the
        // beginning.
        subPhantomSpewSmall.emissionRate = phantomSmallRateStart;
        volcanoPhantomSpewLarge.Stop();
        volcanoPhantomSpewLarge.Clear();
        subPhantomSpewLarge.emissionRate = phantomLargeRateStart;
    }

}
