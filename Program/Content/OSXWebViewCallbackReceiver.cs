using System.Collections.Generic;
using UnityEngine;

namespace Content
{
    /// <summary>
    /// Collects the messages the native macOS web view hands to WebViewOSXWebViewImpl and passes
    /// them, once per frame, to the message handler of the TopBar's WebViewManager.
    /// </summary>
    public class OSXWebViewCallbackReceiver : MonoBehaviour
    {
        public static OSXWebViewCallbackReceiver Instance { get; private set; }

        public Queue<MessageItem> MessageQueue = new Queue<MessageItem>();

        public class MessageItem
        {
            public string Message;

            public MessageItem(string message)
            {
                Message = message;
            }
        }

        void Awake()
        {
            Instance = this;
        }

        void Update()
        {
            while (MessageQueue.Count > 0)
            {
                MessageItem item = MessageQueue.Dequeue();
                TopBar.Instance.WebViewManager.MessageHandler.Handle(new WebViewMessage(item.Message));
            }
        }
    }
}
