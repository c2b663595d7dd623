/*
 * Floats a label upward at riseSpeed, fades it out and deactivates it after displayTime; OnEnable
 * restarts the timer so the same label can be shown again by reactivating it.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class FallingPhantomsFlashup : MonoBehaviour
{
    public float displayTime;
    public float riseSpeed;

    float _timer;
    UILabel _label;

    void Start()
    {
        _label = GetComponent<UILabel>();
    }

    void OnEnable()
    {
        _timer = 0f;
    }

    void Update()
    {
        _timer += Time.deltaTime;
        if (_timer <= displayTime)
        {
            Vector3 newPos = transform.localPosition;
            newPos.y += (riseSpeed * Time.deltaTime);
            transform.localPosition = newPos;

            float halfTime = displayTime * 0.5f;
            float alpha = 1f;
            if(_timer > halfTime)
            {
                // Alpha stays 1 for the first half, then falls linearly: with displayTime 2, it is
                // 0.5 at 1.5 s.
                alpha = 1f - ((_timer-halfTime) / halfTime);
            }
            Color newColor = _label.color;
            newColor.a = alpha;
            _label.color = newColor;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
