/*
 * StartCoroutine<T> runs an enumerator through a Coroutine<T> and keeps Unity's handle on it.
 * OverTime drives a value across a duration.
 */
using System;
using System.Collections;
using UnityEngine;

public static class MonoBehaviorExt
{
  public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour obj, IEnumerator coroutine)
  {
    var wrapper = new Coroutine<T>();
    wrapper.coroutine = obj.StartCoroutine(wrapper.InternalRoutine(coroutine));
    return wrapper;
  }

  /// <summary>
  /// Passes f(elapsed/time) to action each frame, then f(1) once. A time of zero or less calls only
  /// f(1).
  /// </summary>
  public static IEnumerator OverTime(this MonoBehaviour obj, float time, Func<float, float> f, Action<float> action)
  {
    var startTime = Time.time;
    float timePassed = 0.0f;

    while (timePassed < time)
    {
      float pct = timePassed / time;
      float newF = f(pct);

      action(newF);
      yield return null;

      timePassed = Time.time - startTime;
    }
    action(f(1f));
  }
}
