/*
 * Shakes a GameObject's position and rotation for a set time. Each frame it removes the previous
 * random offset and adds a new one, scaled by an animation curve over the shake's progress. Shake
 * finds or adds the component, sets the parameters and resets the timer, which restarts the work
 * in LateUpdate. Once the timer passes duration, the last offsets are removed and the component
 * idles until it is shaken again. Because old offsets are undone rather than a saved pose
 * restored, other movement of the object between frames is kept.
 */
using UnityEngine;

/// <summary>
/// usage:ObjectShaker.Shake(camGameObject,0.5f,2.0f,new Vector3(0.3f,0.3f,0.3f));
/// </summary>
public class ObjectShaker : MonoBehaviour 
{
    public bool autoShakeOnEnable = false;
    public Vector3 intensity;
    public float intensityRot;
    public float duration;
    public float timer;
    public AnimationCurve curve;

    /// <summary>
    /// These hold what was added in the last frame so it can be taken off before the next offset is
    /// applied. Both are zero when no shake is applied.
    /// </summary>
    private Vector3 _shakeOffset = Vector3.zero;
    private Vector4 _shakeRotationOffset = Vector4.zero;
    public static void Shake(GameObject inObject,float inDuration,float inIntensityRotation,Vector3 inIntensityTranlation,AnimationCurve inAnimCurve = null)
    {
        ObjectShaker shaker = Create(inObject);
        shaker.duration = inDuration;
        shaker.intensity = inIntensityTranlation;
       	shaker.intensityRot = inIntensityRotation;
        
        // Without a curve, a flat curve at 1 from time 0 to 1 is used, giving full intensity for
        // the whole shake.
        if(inAnimCurve == null)
        {
            inAnimCurve = new AnimationCurve();            
            inAnimCurve.AddKey(new Keyframe(0, 1.0f));
            inAnimCurve.AddKey(new Keyframe(1, 1.0f));
        }
        shaker.curve = inAnimCurve;

        shaker.timer = 0f;
        // Removes any offset left from a shake in progress, so a new shake starts from the
        // object's unshaken pose.
        shaker.transform.position -= shaker._shakeOffset;
        Quaternion rotn = shaker.transform.rotation;
        rotn.x -= shaker._shakeRotationOffset.x;
        rotn.y -= shaker._shakeRotationOffset.y;
        rotn.z -= shaker._shakeRotationOffset.z;
        rotn.w -= shaker._shakeRotationOffset.w;
        shaker.transform.rotation = rotn;
        shaker._shakeOffset = Vector3.zero;
        shaker._shakeRotationOffset = Vector4.zero;
    }

    private static ObjectShaker Create(GameObject inObject)
    {
        ObjectShaker newShaker = inObject.GetComponent<ObjectShaker>();

        if(newShaker == null)
        {
            newShaker = inObject.AddComponent<ObjectShaker>();
        }      
        return newShaker;
    }

    void OnEnable()
    {
        if(autoShakeOnEnable)
        {
            timer = 0f;
            _shakeOffset = Vector3.zero;
            _shakeRotationOffset = Vector4.zero;
        }
    }

    void LateUpdate()
    {
		// Past duration, the offsets were already removed by the else branch, so nothing is done.
		if(timer > duration)
		{
			return;
		}
        
        timer += Time.deltaTime;

        if(timer <= duration) 
        {
            float progress = timer / duration;
            float scale = curve.Evaluate(progress);

            Vector3 posn = gameObject.transform.position;
            posn.x -= _shakeOffset.x;
            posn.y -= _shakeOffset.y;
            posn.z -= _shakeOffset.z;

            _shakeOffset.x = Random.Range(-intensity.x, intensity.x);
            _shakeOffset.y = Random.Range(-intensity.y, intensity.y);
            _shakeOffset.z = Random.Range(-intensity.z, intensity.z);
            _shakeOffset *= scale;

            gameObject.transform.position = posn + _shakeOffset;

            Quaternion rotn = gameObject.transform.rotation;
            rotn.x -= _shakeRotationOffset.x;
            rotn.y -= _shakeRotationOffset.y;
            rotn.z -= _shakeRotationOffset.z;
            rotn.w -= _shakeRotationOffset.w;
            _shakeRotationOffset.x = Random.Range(-intensityRot, intensityRot);
            _shakeRotationOffset.y = Random.Range(-intensityRot, intensityRot);
            _shakeRotationOffset.z = Random.Range(-intensityRot, intensityRot);
            _shakeRotationOffset.w = Random.Range(-intensityRot, intensityRot);         
            // Rotation jitter is scaled by frame time as well as by the curve. For example,
            // intensityRot 2, deltaTime 0.02 and scale 1 keep each quaternion component change
            // within ±0.04.
            _shakeRotationOffset *= (Time.deltaTime * scale);

            rotn.x += _shakeRotationOffset.x;
            rotn.y += _shakeRotationOffset.y;
            rotn.z += _shakeRotationOffset.z;
            rotn.w += _shakeRotationOffset.w;

            gameObject.transform.rotation = rotn;
        }
        else
        {
            // On the frame the timer passes duration, the last offsets are removed and zeroed,
            // restoring the unshaken pose.
            Vector3 posn = gameObject.transform.position;
            posn.x -= _shakeOffset.x;
            posn.y -= _shakeOffset.y;
            posn.z -= _shakeOffset.z;
            gameObject.transform.position = posn;

            Quaternion rotn = gameObject.transform.rotation;
            rotn.x -= _shakeRotationOffset.x;
            rotn.y -= _shakeRotationOffset.y;
            rotn.z -= _shakeRotationOffset.z;
            rotn.w -= _shakeRotationOffset.w;
            gameObject.transform.rotation = rotn;
            _shakeOffset = Vector3.zero;
            _shakeRotationOffset = Vector4.zero;
        }

        
	}
}
