/*
 * Holds one popup's id, title, message, buttons and string callback as a value type.
 */
using UnityEngine;
using System;

namespace FENSANOR.NGUI
{
    public struct QueuedPopup
    {
		public string windowId;
		public string title;
        public string message;
		public Action<string> callback;
        public string[] buttons;
    }
}
