/*
 * Runs a countdown clock face. StartClock computes the hand step and starts timing. Update then
 * steps the hand in whole ticks and plays a tick sound every second tick. After warningTime it
 * throbs once, then cycles the clock colour through a gradient until totalTime is reached and a
 * final sound plays.
 */
using UnityEngine;

public class FallingPhantomsClock : MonoBehaviour
{
    public GameObject clockHand;
    public Animator clockAnimator;
    public Gradient warningColorChange;
    public Renderer clockRenderer;
    public float totalTime = 60f;
    public float warningTime = 15f;
    public float tickRate = 0.5f;
    public float warningColorCyleTime = 0.5f;

    float _time;
    bool _started;
    float _degreesPerTick;

    public void StartClock()
    {
        // Splits a full turn by the tick count: 60 s at 0.5 s per tick is 120 ticks, 3° each.
        _degreesPerTick = ((float)360 / Mathf.CeilToInt(totalTime / tickRate));
        ResetClock();
        // Set after ResetClock, because ResetClock clears it.
        _started = true;
    }

    public void ResetClock(bool resetClockPosition = false)
    {
        _time = 0f;
        _started = false;
        Vector3 rotation = clockHand.transform.localEulerAngles;
        rotation.z = 0f;
        clockHand.transform.localEulerAngles = rotation;

        if (clockRenderer)
        {
            clockRenderer.material.SetColor("_Color", warningColorChange.Evaluate(0f));
        }

        if (clockAnimator && resetClockPosition)
        {
            clockAnimator.Play("None");
        }
    }

    void Update()
    {
        if (_started)
        {
            float lastTime = _time;

            _time = _time + Time.deltaTime;
            if (_time >= totalTime)
            {
                _time = totalTime;
                _started = false;
                SingletonManagerBase<AudioManager>.instance.PlaySound("1901");
            }

            float colorChange = 0f;
            if(lastTime < warningTime && _time >= warningTime)
            {
                clockAnimator.SetTrigger("Throb");
            }
            else if(_time >= warningTime)
            {
                // Repeats 0 to 1 every warningColorCyleTime; with 0.5, at 0.25 s past warningTime
                // the gradient is sampled at 0.5. On the crossing frame itself the colour stays at
                // 0.
                colorChange = Mathf.Repeat(_time - warningTime, warningColorCyleTime) / warningColorCyleTime;
            }

            if (clockRenderer)
            {
                clockRenderer.material.SetColor("_Color", warningColorChange.Evaluate(colorChange));
            }
            
            if (clockHand)
            {
                int tickNum = Mathf.CeilToInt(_time / tickRate);
                Vector3 rotation = clockHand.transform.eulerAngles;
                // Counting ticks with CeilToInt moves the hand a step as soon as a tick begins: at
                // 10.2 s, tick 21 gives 360 − 63 = 297°.
                rotation.z = 360 - (tickNum * _degreesPerTick);
                clockHand.transform.eulerAngles = rotation;

                int lastTick = Mathf.CeilToInt(lastTime / tickRate);
                // Sounds only on the frame the tick number changes to an even value, so once per
                // two ticks.
                if (lastTick != tickNum && tickNum % 2 == 0)
                {
                    if(_time >= warningTime)
                    {
                        SingletonManagerBase<AudioManager>.instance.PlaySound("1904");
                    }
                    else
                    {
                        SingletonManagerBase<AudioManager>.instance.PlaySound("1905");
                    }
                }
            }
        }
    }

    public void ShowClock()
    {
        clockAnimator.SetTrigger("Start");
    }
}
