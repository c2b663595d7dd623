/*
 * Base class for network message handlers. OnXtResponse hands a message at once to the overridable
 * HandleMessage, or queues it while a level other than the login menu is loading after a previous
 * level. The queue and its listener are made on first use, and the queued messages are replayed in
 * arrival order when the DequeueMessagesEvent message arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class XtHandlerBase : MonoBehaviour
{
	protected List<QueuedMessage> _queuedMessages;

    public virtual bool QueueIncomingMessages 
    { 
        get 
        {
        	return LevelManager.IsLoading && 
			  					LevelManager.instance.previousLevelDef != null &&
							  	LevelManager.instance.currentLevelDef.levelType != ELevelType.MENU_LOGIN;
		}
    }

    public virtual string DequeueMessagesEvent 
    { 
        get 
        { 
            return "LevelLoaded";
        }
    }

    protected void QueueIncomingMessage(string[] inData)
    {
		if(_queuedMessages == null)
		{
			_queuedMessages = new List<QueuedMessage>();
			// The listener is added once, together with the queue; after a replay the queue is
			// cleared but kept, so the listener stays registered for later loads.
			MessageDispatcher.AddListener(DequeueMessagesEvent, HandleQueuedEvents);
		}
		_queuedMessages.Add(new QueuedMessage(inData));
    }

    protected virtual void HandleQueuedEvents(IMessage msg)
    {
		for(int i = 0; i < _queuedMessages.Count; ++i)
		{
            // Replayed messages go straight to HandleMessage, not OnXtResponse, so they are not
            // queued again even while loading continues.
            HandleMessage(_queuedMessages[i].data);			
		}
		_queuedMessages.Clear();
    }

    public virtual void OnXtResponse(string[] inData)
    {
        if (QueueIncomingMessages)
        {
            QueueIncomingMessage(inData);
        }
        else
        {
            HandleMessage(inData);
        }
    }

    public virtual void HandleMessage(string[] inData) { }

	public class QueuedMessage
	{
		public string[] data;
		
		public QueuedMessage( string[] inData )
		{
			data = inData;
		}
	}
}
