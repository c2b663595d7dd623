/*
 * Pulses the alpha of this renderer's material colour between minPulse and maxPulse over
 * pulseDuration seconds. In ping-pong mode the timer runs up and then back down; otherwise it
 * ramps up and snaps back to zero.
 */
using UnityEngine;

public class HCMPulse : MonoBehaviour
{
    public float pulseDuration = 1f;
    public bool pingPong = true;
    [Range(0f, 1f)]
    public float minPulse;
    [Range(0f, 1f)]
    public float maxPulse;
    private Material glowMat;
    private float timer;
    private bool backwards;
    
	void Start()
	{
        Renderer render = GetComponent<Renderer>();
        glowMat = render.material;
	}
	
	void Update()
	{
        if (glowMat)
        {
            if (pingPong)
            {
                bool flipFlop = false;
                if (backwards)
                {
                    timer -= Time.deltaTime;
                    if (timer <= 0)
                    {
                        flipFlop = true;
                    }
                }
                else
                {
                    timer += Time.deltaTime;
                    if (timer >= pulseDuration)
                    {
                        flipFlop = true;
                    }
                }
                if (flipFlop)
                {
                    // The timer can overshoot past pulseDuration or below 0 for one frame before
                    // turning; the clamp below keeps alpha in range.
                    backwards = !backwards;
                }
            }
            else
            {
                timer += Time.deltaTime;
                if (timer >= pulseDuration)
                {
                    timer = 0;
                }
            }
            
            // For example, minPulse 0.2, maxPulse 0.8, and timer 0.5 of a 1 s duration give alpha
            // 0.5.
            float clampedTimer = Mathf.Clamp01(timer/pulseDuration);
            
            Color color = glowMat.GetColor("_Color");
            color.a = Mathf.Lerp(minPulse, maxPulse, clampedTimer);
            glowMat.SetColor("_Color", color);
        }        
	}
}
