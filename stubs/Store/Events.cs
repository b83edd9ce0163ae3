// Stand-in for the event dispatching of the iOS and Android native store plugins (the plugins are not here): listeners
// kept by event name and called back with a CEvent; the store's answers arrive a frame later, as from the native side.
using System.Collections.Generic;
using UnityEngine;

public delegate void DataEventHandlerFunction(CEvent e);

public class CEvent
{
    public string name;
    public object data;

    public CEvent(string name, object data) { this.name = name; this.data = data; }
}

public class EventDispatcher
{
    readonly Dictionary<string, List<DataEventHandlerFunction>> listeners = new Dictionary<string, List<DataEventHandlerFunction>>();

    public void addEventListener(string eventName, DataEventHandlerFunction handler)
    {
        List<DataEventHandlerFunction> list;
        if (!listeners.TryGetValue(eventName, out list)) listeners[eventName] = list = new List<DataEventHandlerFunction>();
        if (!list.Contains(handler)) list.Add(handler);
    }

    public void removeEventListener(string eventName, DataEventHandlerFunction handler)
    {
        List<DataEventHandlerFunction> list;
        if (listeners.TryGetValue(eventName, out list)) list.Remove(handler);
    }

    public void dispatch(string eventName, object data)
    {
        List<DataEventHandlerFunction> list;
        if (listeners.TryGetValue(eventName, out list))
            foreach (DataEventHandlerFunction handler in list.ToArray()) handler(new CEvent(eventName, data));
    }

    // The answer is dispatched in the next frame's Update; answers still waiting when the engine was reset are dropped.
    protected void answerLater(string eventName, object data)
    {
        if (Answers.pump == null)
        {
            Answers.queue.Clear();
            Answers.pump = new GameObject("StoreAnswers").AddComponent<Answers>();
            Object.DontDestroyOnLoad(Answers.pump.gameObject);
        }
        Answers.queue.Add(() => dispatch(eventName, data));
    }

    class Answers : MonoBehaviour
    {
        internal static Answers pump;
        internal static readonly List<System.Action> queue = new List<System.Action>();

        void Update()
        {
            System.Action[] now = queue.ToArray();
            queue.Clear();
            foreach (System.Action answer in now)
            {
                try { answer(); } // each answer comes on its own from the native side, as Unity's messages do
                catch (System.Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message); }
            }
        }
    }
}
