/*
 * Routes messages to handlers registered per message type string, keeping one combined multicast
 * delegate for each type. AddListener and RemoveListener calls made while a dispatch is running
 * are queued as pooled MessageListener records. Those queued calls are applied at the start of the
 * next SendMessage, so neither method changes the table while a handler runs. The convenience
 * overloads wrap a type and an optional payload in a pooled Message, DataMessage or
 * DictionaryMessage before dispatching it.
 */
using System;
using System.Collections.Generic;
using com.ootii.Collections;

public static class MessageDispatcher
{
  static Dictionary<String, MessageHandler> _messageHandlers = new Dictionary<String, MessageHandler>();
  static List<MessageListener> _listenersToAdd = new List<MessageListener>();
  static List<MessageListener> _listenersToRemove = new List<MessageListener>();

  /// <summary>
  /// Counts nested dispatches: a handler that sends another message raises it to 2, and
  /// IsDispatching stays true until the outermost SendMessage returns.
  /// </summary>
  static int _dispatchingStack = 0;
  public static bool IsDispatching
  {
    get { return (_dispatchingStack > 0); }
  }

  public static void ClearListeners()
  {
    _messageHandlers.Clear();
    _listenersToAdd.Clear();
    _listenersToRemove.Clear();
  }

  public static void AddListener(String inMessageType, MessageHandler inHandler)
  {
    if (IsDispatching)
    {
      MessageListener lListener = MessageListener.Allocate();
      lListener.type = inMessageType;
      lListener.handler = inHandler;
      _listenersToAdd.Add(lListener);
      return;
    }

    if (_messageHandlers.ContainsKey(inMessageType))
    {
      // Delegate.Combine appends to the type's invocation list, so adding the same handler twice
      // makes it run twice per message.
      _messageHandlers[inMessageType] = (MessageHandler)Delegate.Combine(_messageHandlers[inMessageType], inHandler);
    }
    else
    {
      _messageHandlers.Add(inMessageType, inHandler);
    }
  }

  public static void RemoveListener(String inMessageType, MessageHandler inHandler)
  {
    if (IsDispatching)
    {
      MessageListener lListener = MessageListener.Allocate();
      lListener.type = inMessageType;
      lListener.handler = inHandler;
      _listenersToRemove.Add(lListener);
      return;
    }

    if (_messageHandlers.ContainsKey(inMessageType))
    {
      // Delegate.Remove drops the last matching occurrence and ignores a handler that is not in
      // the list. Removing the final handler stores null under the type, which is why SendMessage
      // checks for null.
      _messageHandlers[inMessageType] = (MessageHandler)Delegate.Remove(_messageHandlers[inMessageType], inHandler);
    }
    else
    {
      Dbg.LogWarning("MessageDispatcher.RemoveListener: Removing listener of message type=" + inMessageType + " that never had a listener added to it!");
    }
  }

  public static void SendMessage(String inMessageType)
  {
    SendMessage(Message.Create(inMessageType));
  }

  public static void SendMessage(String inMessageType, object inData)
  {
    SendMessage(DataMessage.Create(inMessageType, inData));
  }

  public static void SendDictionaryMessage(String inMessageType, params object[] inData)
  {
    SendMessage(DictionaryMessage.Create(inMessageType, inData));
  }

  public static void SendMessage(IMessage inMessage)
  {
    // Applies queued adds and removes before dispatching. A nested send runs this too, so
    // listeners queued by an outer handler take effect for the nested message.
    HandleListenerQueues();

    _dispatchingStack++;

    MessageHandler lHandlers;
    if (_messageHandlers.TryGetValue(inMessage.type, out lHandlers))
    {
      if (lHandlers != null)
      {
        // Invokes the delegate read above; later table changes store a new delegate and do not
        // alter this invocation list.
        lHandlers(inMessage);
      }
    }

    _dispatchingStack--;
  }

  public static void HandleListenerQueues()
  {
    // Adds are applied before removes, so an add and a remove of the same handler queued in one
    // dispatch cancel out. For example, a handler already present once goes to two entries and
    // back to one.
    for (int i = 0; i < _listenersToAdd.Count; i++)
    {
      if (_messageHandlers.ContainsKey(_listenersToAdd[i].type))
      {
        _messageHandlers[_listenersToAdd[i].type] = (MessageHandler)Delegate.Combine(_messageHandlers[_listenersToAdd[i].type], _listenersToAdd[i].handler);
      }
      else
      {
        _messageHandlers.Add(_listenersToAdd[i].type, _listenersToAdd[i].handler);
      }
    }

    for (int i = 0; i < _listenersToRemove.Count; i++)
    {
      if (_messageHandlers.ContainsKey(_listenersToRemove[i].type))
      {
        _messageHandlers[_listenersToRemove[i].type] = (MessageHandler)Delegate.Remove(_messageHandlers[_listenersToRemove[i].type], _listenersToRemove[i].handler);
      }
      else
      {
        Dbg.LogWarning("MessageDispatcher.HandleListenerQueues: Can't remove listener of type=" + _listenersToRemove[i].type + " because there are no handlers for it");
      }
    }

    _listenersToAdd.Clear();
    _listenersToRemove.Clear();
  }
}
