/*
 * Contract for handling one message object together with its type string.
 */
using System;

namespace SmartFoxClientAPI.Handlers
{
    public interface IMessageHandler
    {
        void HandleMessage(Object msgObj, String type);
    }
}
