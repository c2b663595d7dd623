/*
 * Pooled message that carries one payload object; Create takes an instance from a shared static
 * pool and sets both its type and its data.
 */
using com.ootii.Collections;

public class DataMessage : Message
{
  private static ObjectPool<DataMessage> _pool = new ObjectPool<DataMessage>(10);

  public object data { get; set; }

  public static DataMessage Create(string inType, object inData)
  {
    DataMessage lMessage = _pool.Allocate();
    lMessage.type = inType;
    lMessage.data = inData;
    return lMessage;
  }
}
