using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// One input command a line: `frames N`, `axis NAME VALUE`, `hold NAME`, `release NAME` (a button
    /// and a key of that name; mouse0..mouse2 are the mouse buttons), `mouse X Y`,
    /// `click Component.Method` (what a UI button does), and `set NAME VALUE` (the player changes the
    /// Toggle, 0 or 1, or the Dropdown, an option index, on the scene object NAME). Blank lines and
    /// lines starting with # are skipped.
    /// </summary>
    public static class Commands
    {
        public static void Run(string line)
        {
            string text = line.Trim();
            if (text.Length == 0 || text.StartsWith("#"))
            {
                return;
            }

            int space = text.IndexOf(' ');
            string command = space < 0 ? text : text.Substring(0, space);
            // Names may hold spaces ("Mouse ScrollWheel"), so the argument is the rest of the line.
            string argument = space < 0 ? "" : text.Substring(space + 1).Trim();
            bool ok;
            switch (command)
            {
                case "frames":
                    int frames;
                    ok = int.TryParse(argument, out frames) && frames >= 0;
                    if (ok) Engine.Run(frames);
                    break;
                case "axis":
                    int last = argument.LastIndexOf(' ');
                    float value = 0;
                    ok = last > 0 && TryFloat(argument.Substring(last + 1), out value);
                    if (ok) Input.SetAxis(argument.Substring(0, last).Trim(), value);
                    break;
                case "hold":
                case "release":
                    ok = argument.Length > 0;
                    if (ok) Switch(argument, command == "hold");
                    break;
                case "mouse":
                    string[] xy = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    float x = 0, y = 0;
                    ok = xy.Length == 2 && TryFloat(xy[0], out x) && TryFloat(xy[1], out y);
                    if (ok) Input.SetMousePosition(new Vector3(x, y, 0));
                    break;
                case "click":
                    ok = Click(argument);
                    break;
                case "set":
                    int split = argument.LastIndexOf(' ');
                    int number = 0;
                    ok = split > 0 && int.TryParse(argument.Substring(split + 1), out number);
                    if (ok) Set(argument.Substring(0, split).Trim(), number);
                    break;
                default:
                    ok = false;
                    break;
            }
            if (!ok)
            {
                Console.Error.WriteLine("Bad command: " + text);
            }
        }

        static bool TryFloat(string s, out float value)
        {
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        static void Switch(string name, bool held)
        {
            int button;
            if (name.StartsWith("mouse") && int.TryParse(name.Substring(5), out button))
            {
                Input.SetMouseButton(button, held);
                return;
            }
            Input.SetButton(name, held);
            Input.SetKey(name, held);
        }

        /// <summary>
        /// Calls the public method with no arguments on the first active component, in the scene the
        /// host built, whose type (or a base type) has the given name. False only when the target is
        /// not Type.Method; a missing component or method is reported here.
        /// </summary>
        static bool Click(string target)
        {
            int dot = target.LastIndexOf('.');
            if (dot <= 0 || dot == target.Length - 1)
            {
                return false;
            }
            string typeName = target.Substring(0, dot);
            string methodName = target.Substring(dot + 1);

            MonoBehaviour component = Find(typeName);
            if (component == null)
            {
                Console.Error.WriteLine("No active " + typeName + " in the scene");
                return true;
            }
            MethodInfo method = component.GetType().GetMethod(methodName,
                BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (method == null)
            {
                Console.Error.WriteLine("No public method " + methodName + "() on " + typeName);
                return true;
            }
            try
            {
                method.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                // Logged as Unity logs an exception thrown by a button's handler.
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        /// <summary>
        /// Changes the Toggle (on for any value but 0) or the Dropdown on the active scene object of
        /// the given name; a new value fires the control's onValueChanged. A missing object or
        /// control is reported here.
        /// </summary>
        static void Set(string name, int value)
        {
            GameObject target = GameObject.Find(name);
            Toggle toggle = target == null ? null : target.GetComponent<Toggle>();
            Dropdown dropdown = target == null ? null : target.GetComponent<Dropdown>();
            if (toggle != null)
            {
                toggle.isOn = value != 0;
            }
            else if (dropdown != null)
            {
                dropdown.value = value;
            }
            else
            {
                Console.Error.WriteLine("No active Toggle or Dropdown named " + name + " in the scene");
            }
        }

        static MonoBehaviour Find(string typeName)
        {
            foreach (GameObject root in Build.SceneRoots)
            {
                if (root == null)
                {
                    continue;
                }
                foreach (MonoBehaviour component in root.GetComponentsInChildren<MonoBehaviour>())
                {
                    for (Type t = component.GetType(); t != null; t = t.BaseType)
                    {
                        if (t.Name == typeName)
                        {
                            return component;
                        }
                    }
                }
            }
            return null;
        }
    }
}
