using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part: boots the game as Unity would and runs the start's commands
/// (call, tap, touch, wait, show, pause, quit). Tests use it the same way.
/// </summary>
public static class Host
{
    #region Boot
    /// <summary>Builds the boot scene, wakes it and runs the first frame.</summary>
    public static void Boot()
    {
        Engine.Reset();
        Engine.BuildScene = Scenes.BuildLoaded;
        Engine.Build(Scenes.BuildBoot);
        Engine.Step();
    }

    /// <summary>What closing the game does.</summary>
    public static void Quit()
    {
        Application.Quit();
    }
    #endregion

    #region Commands
    /// <summary>Runs one command line; false once the game has quit.</summary>
    public static bool Execute(string line)
    {
        string[] words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return true;
        string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "call":
                Call(rest);
                break;
            case "tap":
                Tap(rest);
                break;
            case "touch":
                Touch(rest);
                break;
            case "wait":
                Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "show":
                Console.Write(Show(rest.Length > 0 ? rest : "UI Root"));
                break;
            case "pause":
                // The app going to the background (true) or back to the front (false).
                Engine.Broadcast("OnApplicationPause", bool.Parse(rest));
                break;
            case "quit":
                Quit();
                return false;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    /// <summary>
    /// call Component.Method [arg ...]: calls the public handler on the active instance of the component, as a wired button does.
    /// An argument is a number, a word, or a path under the component's object ("." for the object
    /// itself) for a GameObject or component parameter, or for another a field of its type there.
    /// One frame runs after the call.
    /// </summary>
    public static void Call(string text)
    {
        List<string> args = SplitArgs(text);
        string target = args[0];
        args.RemoveAt(0);
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        Component c = FindActive(typeName);
        if (c == null)
        {
            Console.WriteLine("call: no active " + typeName);
            return;
        }
        MethodInfo m = null;
        for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
            foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                if (mi.Name == methodName && mi.GetParameters().Length == args.Count)
                    m = mi;
        if (m == null)
        {
            Console.WriteLine("call: " + typeName + " has no " + methodName + " with " + args.Count + " arguments");
            return;
        }
        ParameterInfo[] ps = m.GetParameters();
        object[] values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            values[i] = Argument(c, args[i], ps[i].ParameterType);
            if (values[i] == null && args[i] != "null")
            {
                Console.WriteLine("call: no " + ps[i].ParameterType.Name + " at " + args[i]);
                return;
            }
        }
        Engine.Guard(() => m.Invoke(c, values));
        Engine.Step();
    }

    static List<string> SplitArgs(string text)
    {
        // A quoted argument may hold spaces, e.g. a path like "ClickToStart/Text (1)".
        List<string> list = new List<string>();
        StringBuilder cur = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char ch in text)
        {
            if (ch == '"')
            {
                quoted = !quoted;
                any = true;
            }
            else if (char.IsWhiteSpace(ch) && !quoted)
            {
                if (any)
                    list.Add(cur.ToString());
                cur.Clear();
                any = false;
            }
            else
            {
                cur.Append(ch);
                any = true;
            }
        }
        if (any)
            list.Add(cur.ToString());
        return list;
    }

    static object Argument(Component c, string arg, Type type)
    {
        if (arg == "null")
            return null;
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            Transform t = arg == "." ? c.transform : c.transform.Find(arg);
            if (t == null)
                return null;
            return type == typeof(GameObject) ? (object)t.gameObject : t.GetComponent(type);
        }
        // As NGUI's EventDelegate parameter: a field of that type on a component at the path.
        Transform at = c.transform.Find(arg);
        if (at != null && type.IsClass && type != typeof(string))
            foreach (Component k in at.GetComponents<Component>())
                foreach (FieldInfo f in k.GetType().GetFields())
                    if (f.FieldType == type)
                        return f.GetValue(k);
        return PrefabView.Parse(arg, type, c.gameObject);
    }

    /// <summary>The first active, enabled instance of a component type in the scene.</summary>
    public static Component FindActive(string typeName)
    {
        Type type = PrefabView.FindType(typeName);
        if (type == null)
            return null;
        foreach (Component c in Object.FindObjectsOfType<Component>())
        {
            if (type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled))
                return c;
        }
        return null;
    }

    /// <summary>touch dx dy: one finger held, moving by (dx, dy) a frame; touch alone lifts it.</summary>
    public static void Touch(string text)
    {
        string[] d = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        Input.SetTouch(d.Length == 0 ? (Vector2?)null
            : new Vector2(float.Parse(d[0], CultureInfo.InvariantCulture), d.Length > 1 ? float.Parse(d[1], CultureInfo.InvariantCulture) : 0f));
    }

    /// <summary>tap path: puts the pointer on a scene object, presses and releases over two frames.</summary>
    public static void Tap(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null)
        {
            Console.WriteLine("tap: no active " + path);
            return;
        }
        Input.pointerTarget = go;
        Input.SetMouse(true);
        Engine.Step();
        Input.SetMouse(false);
        Engine.Step();
    }

    /// <summary>The active labels (path: text) and sprites (path: [spriteName]) under an object.</summary>
    public static string Show(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null)
            return "show: no active " + path + "\n";
        StringBuilder sb = new StringBuilder();
        ShowTree(go.transform, string.Empty, sb);
        return sb.ToString();
    }

    static void ShowTree(Transform t, string path, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf)
            return;
        UILabel label = t.GetComponent<UILabel>();
        if (label != null && label.enabled && label.text.Length > 0)
            sb.Append(path).Append(": ").Append(label.text.Replace("\n", "\\n")).Append('\n');
        UISprite sprite = t.GetComponent<UISprite>();
        if (sprite != null && sprite.enabled && sprite.spriteName.Length > 0)
            sb.Append(path).Append(": [").Append(sprite.spriteName).Append("]\n");
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            ShowTree(c, path.Length > 0 ? path + "/" + c.name : c.name, sb);
        }
    }
    #endregion
}
