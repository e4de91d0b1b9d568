// Stand-in for NGUI: EventDelegate, a callback kept in lists such as a tween's onFinished.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;
    public bool oneShot;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public bool Execute()
    {
        if (mCallback == null)
            return false;
        mCallback();
        return true;
    }

    /// <summary>Runs each delegate in the list; a one-shot delegate is removed once it has run.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del == null)
            {
                list.RemoveAt(i);
                continue;
            }
            del.Execute();
            if (i >= list.Count)
                break;
            if (list[i] != del)
                continue;
            if (del.oneShot)
            {
                list.RemoveAt(i);
                continue;
            }
            ++i;
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null)
            return null;
        foreach (EventDelegate d in list)
            if (d != null && d.mCallback == callback)
                return d;
        EventDelegate ed = new EventDelegate(callback);
        ed.oneShot = oneShot;
        list.Add(ed);
        return ed;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null || list.Contains(ev))
            return;
        ev.oneShot = oneShot;
        list.Add(ev);
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
            return;
        list.Clear();
        list.Add(new EventDelegate(callback));
    }
}
