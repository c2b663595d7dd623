using System.Collections.Generic;
using com.ootii.Collections;

public class DictionaryMessage : Message
{
  private static ObjectPool<DictionaryMessage> _pool = new ObjectPool<DictionaryMessage>(10);

  /// <summary>
  /// The dictionary is cleared on Create, so a reused pooled object holds no keys from its earlier
  /// use.
  /// </summary>
  private Dictionary<string, object> _parameters = new Dictionary<string, object>();

  public object this[string inKey]
  {
    get
    {
      object obj = null;
      _parameters.TryGetValue(inKey, out obj);

      return obj;
    }
    set { _parameters[inKey] = value; }
  }

  public static DictionaryMessage Create(string inType, params object[] inParameterPairs)
  {
    DictionaryMessage lMessage = _pool.Allocate();
    lMessage._parameters.Clear();
    lMessage.type = inType;

    // Arguments alternate between a string key and a value, e.g. ("hp", 5, "name", "x") yields two
    // entries. An odd count throws on the final index, and a key that is not a string throws on
    // the cast.
    for (int i = 0; i < inParameterPairs.Length; i += 2)
    {
      lMessage._parameters.Add((string)inParameterPairs[i], inParameterPairs[i + 1]);
    }

    return lMessage;
  }
}
