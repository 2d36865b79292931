/*
 * Broadcasts UI messages to registered callbacks in the order they were added; a callback added
 * twice is called twice, and RemoveListener drops only one copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMessageProcess : Immortal<UIMessageProcess>
{
    public delegate void OnMessage(UIMessage message);

    List<OnMessage> listenerList = new List<OnMessage>();
    public void AddListener(OnMessage func)
    {
        listenerList.Add(func);
    }

    public void RemoveListener(OnMessage func)
    {
        listenerList.Remove(func);
    }

    public void ProcessMessage(UIMessage message)
    {
        for (int i = 0; i < listenerList.Count; ++i)
        {
            listenerList[i].Invoke(message);
        }
    }
}
