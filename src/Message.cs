/*
 * Base pooled message that holds only a type string; Create takes an instance from a shared static
 * pool and sets its type.
 */
using com.ootii.Collections;

public class Message : IMessage
{
  private static ObjectPool<Message> _pool = new ObjectPool<Message>(10);

  public string type { get; set; }

  public static Message Create(string inType)
  {
    Message lMessage = _pool.Allocate();
    lMessage.type = inType;
    return lMessage;
  }
}
