// Stand-in for the SmartFox client (Sfs2X). There is no server here: Connect reports a failed
// connection to the CONNECTION listeners, as the client does when nothing answers.
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;

namespace Sfs2X
{
    public class SmartFox
    {
        readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            if (!listeners.ContainsKey(eventType))
                listeners[eventType] = new List<EventListenerDelegate>();
            listeners[eventType].Add(listener);
        }

        public void Connect(string host, int port)
        {
            UnityEngine.Debug.Log("SmartFox: connecting to " + host + ":" + port);
            Hashtable args = new Hashtable();
            args["success"] = false;
            Dispatch(new BaseEvent(SFSEvent.CONNECTION, args));
        }

        void Dispatch(BaseEvent e)
        {
            List<EventListenerDelegate> list;
            if (listeners.TryGetValue(e.Type, out list))
                foreach (EventListenerDelegate l in list.ToArray())
                    l(e);
        }
    }
}

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public string Type { get; private set; }
        public IDictionary Params { get; private set; }

        public BaseEvent(string type, IDictionary args)
        {
            Type = type;
            Params = args;
        }
    }

    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";

        public SFSEvent(string type, IDictionary args) : base(type, args) { }
    }
}

namespace Sfs2X.Entities.Data
{
    /// <summary>The client's data object; the scripts name its namespace only.</summary>
    public interface ISFSObject
    {
    }
}

namespace Sfs2X.Requests
{
    /// <summary>The client's request; the scripts name its namespace only.</summary>
    public interface IRequest
    {
    }
}
