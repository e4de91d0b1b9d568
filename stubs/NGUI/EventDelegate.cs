// Stand-in for NGUI: EventDelegate, a callback kept in lists such as a tween's onFinished: one made
// in code, or one set in a view, a component's method with its arguments, as the inspector sets it.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;
    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [SerializeField] Object[] mParameters;
    public bool oneShot;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    /// <summary>From a view: "Component.Method arg ...", the component in the view, each argument a path from its root.</summary>
    public EventDelegate(string text, GameObject root)
    {
        string[] words = text.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
        int dot = words[0].LastIndexOf('.');
        mTarget = (MonoBehaviour)root.GetComponentInChildren(PrefabView.FindType(words[0].Substring(0, dot)), true);
        mMethodName = words[0].Substring(dot + 1);
        mParameters = new Object[words.Length - 1];
        ParameterInfo[] ps = Method().GetParameters();
        for (int i = 0; i < ps.Length; i++)
            mParameters[i] = (Object)PrefabView.Parse(words[i + 1], ps[i].ParameterType, root);
    }

    MethodInfo Method()
    {
        foreach (MethodInfo m in mTarget.GetType().GetMethods())
            if (m.Name == mMethodName && m.GetParameters().Length == mParameters.Length)
                return m;
        throw new System.MissingMethodException(mTarget.GetType().Name, mMethodName);
    }

    public bool Execute()
    {
        if (mCallback != null)
            mCallback();
        else if (mTarget != null)
            Method().Invoke(mTarget, mParameters);
        else
            return false;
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
