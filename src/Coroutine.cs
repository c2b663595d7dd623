/*
 * Wraps an enumerator so a Unity coroutine can return a typed result. InternalRoutine passes each
 * yield on to Unity and stops at the first yielded T, which it keeps for Value. Cancellation and
 * exceptions are stored and rethrown by Value.
 */
using System;
using System.Collections;
using UnityEngine;

public class Coroutine<T>
{
  public void Cancel()
  {
    isCancelled = true;
  }
  public T Value
  {
    get
    {
      if (e != null) throw e;
      return returnVal;
    }
  }

  public IEnumerator InternalRoutine(IEnumerator coroutine)
  {
    while (true)
    {
      // Checked before each step, so Cancel takes effect on the next resume.
      if (isCancelled)
      {
        e = new CoroutineCancelledException();
        yield break;
      }
      try
      {
        if (!coroutine.MoveNext())
        {
          break;
        }
      }
      catch (Exception e)
      {
        this.e = e;
        break;
      }
      var yielded = coroutine.Current;
      if (yielded != null && yielded is T)
      {
        returnVal = (T)yielded;
        yield break;
      }

      yield return coroutine.Current;
    }
  }

  private bool isCancelled;
  private T returnVal;
  private Exception e;
  public UnityEngine.Coroutine coroutine;
}

public class CoroutineCancelledException : Exception
{
  public CoroutineCancelledException() : base("Coroutine was cancelled")
  { }
}
