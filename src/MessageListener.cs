using System;
using com.ootii.Collections;

/// <summary>
/// Pooled record of a deferred add or remove of a handler for a message type.
/// </summary>
public class MessageListener
{
  private static ObjectPool<MessageListener> _pool = new ObjectPool<MessageListener>(40, 10);

  public String type { get; set; }

  public MessageHandler handler { get; set; }

  /// <summary>
  /// Allocates a new object from the pool
  /// </summary>
  public static MessageListener Allocate()
  {
    MessageListener lObject = _pool.Allocate();
    // Pooled objects may hold old values, so both fields are cleared on each allocation.
    lObject.type = null;
    lObject.handler = null;

    return lObject;
  }

  /// <summary>
  /// Gives an object back to the pool for future use
  /// </summary>
  /// <param name="inListener"></param>
  public void Release(MessageListener inListener)
  {
    _pool.Release(inListener);
  }
}
