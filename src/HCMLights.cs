/*
 * Drives the machine's green lights, main light and lever lights. When the public sequence field
 * changes, Update stops running patterns and the lights audio loop, then starts one looping
 * coroutine that times the lights array from sequenceBeats. MainLightOn starts a one-second fade
 * of the main light's alpha along lightOnCurve and brightens the cup material from cupMinLight to
 * full; MainLightOff resets both. Every frame, the lever lights show which third of its travel the
 * lever blend is in. Start caches the materials that the main-light code needs.
 */
using UnityEngine;
using System.Collections;

public class HCMLights : MonoBehaviour
{
    public enum LightSequence
    {
        None,
        One,
        Two,
        Three,
        Four
    }
    
    [Header("Green Lights")]
    public LightSequence sequence;
    /// <summary>
    /// Indexed by pattern: entry 0 for One through entry 3 for Four.
    /// </summary>
    public float[] sequenceBeats;
    public GameObject[] lights;
    
    [Header("Main Light")]
    public Renderer mainLight;
    public AnimationCurve lightOnCurve;
    public HCMCup selectedCup;
    [Range(0f, 1f)]
    public float cupMinLight;
    
    [Header("Lever Lights")]
    public HCMLever lever;
    public GameObject[] leverLights;
    public bool showLeverLight;
    
    private LightSequence lastSequence;
    
    private Material _mainLightMat;
    private Material _cupMat;
    /// <summary>
    /// Greater than 0 while fading in, 0 once finished, and -1 after MainLightOff; Update animates
    /// only while it is greater than 0.
    /// </summary>
    private float _mainLightTimer;
    private RuntimeAudioObject _greenLightsLoop;
    
	void Start()
    {
        // Starting from None means a pattern already chosen in the inspector begins on the first
        // Update.
        lastSequence = LightSequence.None;
        SetAllLightsVisible(false);
        
        // Renderer.material returns a per-renderer instance, so these colour changes affect only
        // this light.
        _mainLightMat = mainLight.material;
        _cupMat = selectedCup.GetCurrentCupMaterial();
        MainLightOff();
    }
    
    void Update()
    {
        if (lastSequence != sequence)
        {
            // Stops the old pattern first so two coroutines don't fight over the same lights.
            StopAllCoroutines();
            StopLightsAudio();
            
            switch (sequence)
            {
                case LightSequence.None:
                    SetAllLightsVisible(false);
                    break;
                    
                case LightSequence.One:
                    StartCoroutine(LightSequence1());
                    break;
 
                case LightSequence.Two:
                    StartCoroutine(LightSequence2());
                    break;
 
                case LightSequence.Three:
                    StartCoroutine(LightSequence3());
                    break;
 
                case LightSequence.Four:
                    StartCoroutine(LightSequence4());
                    break;                    
            }
            
            lastSequence = sequence;
        }
        
        // Main Lighting:
        
        if (_mainLightTimer > 0f)
        {
            _mainLightTimer -= Time.deltaTime;
            if (_mainLightTimer <= 0f)
            {
                _mainLightTimer = 0f;
            }
            
            // The timer runs from 1 down to 0, so the curve is read from 0 to 1; for example, 0.25
            // s after MainLightOn it is read at 0.25.
            float blend = lightOnCurve.Evaluate(1f - _mainLightTimer);
            
            Color color = _mainLightMat.GetColor("_Color");
            color.a = blend;
            _mainLightMat.SetColor("_Color", color);
            
            

            color = _cupMat.GetColor("_Color");
            // Maps the blend from 0..1 onto cupMinLight..1; with cupMinLight 0.4 and blend 0.5
            // this gives 0.4 + 0.5 × 0.6 = 0.7.
            float cupLightAmount = cupMinLight + (blend*(1f-cupMinLight));
            color.r = color.g = color.b = cupLightAmount;
            _cupMat.SetColor("_Color", color);
        }
        
        // Lever Lights:
        
        for (int i=0; i<leverLights.Length; ++i)
        {
            int leverState = 1; // mid
            
            // The lever rests at 0, 0.5 or 1, so these thresholds pick one light per state; only
            // the light at that index can be on.
            if (lever.LeverBlend < 0.3f)
            {
                leverState = 0; // up
            } 
            else if (lever.LeverBlend > 0.7f)
            {
                leverState = 2; // down
            }
            
            leverLights[i].SetActive(showLeverLight && i == leverState);
        }
    }

	#region Light Sequences:
	
    /// <summary>
    /// Chase pattern: one light on at a time along the array, with one extra dark beat after the
    /// last before it wraps.
    /// </summary>
    IEnumerator LightSequence1()
    {
        // Only one light at a time
        SetAllLightsVisible(false);
        
        //to cause lights to look like they go back & forth
        bool doLights = true;
        int lightIndex = 0;
        while (doLights)
        {
            lights[lightIndex].SetActive(true);
            
            yield return new WaitForSeconds(sequenceBeats[0]); //amount of time between each light onn
            lights[lightIndex].SetActive(false);
            lightIndex = (lightIndex+1)%lights.Length;
            if (lightIndex == 0)
            {
	            yield return new WaitForSeconds(sequenceBeats[0]);
            }
        }
        yield return null;
    }
 
 
    /// <summary>
    /// Inverse chase: all lights on, with one dark at a time.
    /// </summary>
    IEnumerator LightSequence2()
    {
        SetAllLightsVisible(true);
        
        //to cause lights to look like they go back & forth
        bool doLights = true;
        int lightIndex = 0;
        while (doLights)
        {
            lights[lightIndex].SetActive(false);
            
            yield return new WaitForSeconds(sequenceBeats[1]); //amount of time between each light onn
            lights[lightIndex].SetActive(true);
            lightIndex = (lightIndex+1)%lights.Length;
            if (lightIndex == 0)
            {
	            yield return new WaitForSeconds(sequenceBeats[1]);
            }
        }
        yield return null;
    }
    
    /// <summary>
    /// All off, then lights come on one per beat, hold for a beat, and repeat; the audio loop
    /// restarts each cycle.
    /// </summary>
    IEnumerator LightSequence3()
    {
        //set it up so that the lights turn on one after the other
        bool doLights = true;
        while (doLights)
        {
            //Turn them all off:
            SetAllLightsVisible(false);
            
            yield return new WaitForSeconds(sequenceBeats[2]);
            
            //turn lights on:
            PlayLightsAudio("1931");
            for (int i=0; i<lights.Length; ++i)
            {
                lights[i].SetActive(true);
                yield return new WaitForSeconds(sequenceBeats[2]);
            }
            yield return new WaitForSeconds(sequenceBeats[2]);
        }
    }
 
    IEnumerator LightSequence4()
    {
        PlayLightsAudio("1921");
        //blink
        bool doLights = true;
        int counter = 0;
        while (doLights)
        {
            for (int i=0; i<lights.Length; ++i)
            {
                // Even counters light even indexes and odd counters light odd ones, so the two
                // halves alternate every beat.
                lights[i].SetActive(i%2 == counter%2); // inner switch counter to go back & forth
            }
            
            yield return new WaitForSeconds(sequenceBeats[3]);
            counter++;
        }
    }
    
	#endregion
	
	
    private void SetAllLightsVisible(bool inVisible)
    {
        for (int i=0; i<lights.Length; ++i)
        {
            lights[i].SetActive(inVisible);
        }
    }
    
    /// <summary>
    /// Stops any earlier loop before keeping the new handle, so only one handle is tracked.
    /// </summary>
    private void PlayLightsAudio(string loopID)
    {
        if (_greenLightsLoop != null)
            StopLightsAudio();

        if (AudioManager.instance)
			_greenLightsLoop = AudioManager.instance.PlaySound(loopID);
    }
    
    private void StopLightsAudio()
    {
        if (AudioManager.instance != null && _greenLightsLoop != null)
        {
            _greenLightsLoop.Stop(false);
        }
    }
    
    public void MainLightOn()
    {
        // 1 gives a one-second fade at lightOnCurve's shape.
        _mainLightTimer = 1;
    }
    
    public void MainLightOff()
    {
        Color color = _mainLightMat.GetColor("_Color");
        color.a = 0f;
        _mainLightMat.SetColor("_Color", color);
        
        // Done to get cup to look right while lighting:
        if (_cupMat)
        {
            color = _cupMat.GetColor("_Color");
            color.r = color.g = color.b = cupMinLight;
            _cupMat.SetColor("_Color", color);
        }
        
        // -1 keeps Update's fade block idle until MainLightOn.
        _mainLightTimer = -1;
    }
    
    /// <summary>
    /// Re-reads the material after the cup changes and sets it to the dim level.
    /// </summary>
    public void UpdateSelectedCup()
    {
        _cupMat = selectedCup.GetCurrentCupMaterial();
        Color color = _cupMat.GetColor("_Color");
        color.r = color.g = color.b = cupMinLight;
        _cupMat.SetColor("_Color", color);
    }
    
    /// <summary>
    /// Returns the main light, green lights and lever lights to their off look.
    /// </summary>
    public void Restart()
    {
        MainLightOff();
        SetAllLightsVisible(false);
        
        showLeverLight = false;
    }
}
