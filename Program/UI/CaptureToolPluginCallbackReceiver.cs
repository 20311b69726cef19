using System.Collections.Concurrent;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Collects the camera plug-in's messages, which may arrive on any thread, and hands them to
    /// CaptureToolPane on the main thread, each frame, by method name.
    /// </summary>
    public class CaptureToolPluginCallbackReceiver : MonoBehaviour
    {
        public class MessageItem
        {
            public string Method;
            public string Parameter;

            public MessageItem(string method, string parameter)
            {
                Method = method;
                Parameter = parameter;
            }
        }

        public ConcurrentQueue<MessageItem> MessageQueue = new ConcurrentQueue<MessageItem>();

        void Update()
        {
            MessageItem item;
            while (MessageQueue.TryDequeue(out item))
            {
                Debug.Log("Camera message: " + item.Method + " " + item.Parameter);
                CaptureToolPane.Instance.gameObject.SendMessage(item.Method, item.Parameter);
            }
        }
    }
}
