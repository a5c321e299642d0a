// The host's command loop: loads the first scene, then reads typed commands from standard input
// and prints one status line after each (see README.md for the commands).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Each successful command other than wait advances time by this much before the status line is
    /// printed.
    /// </summary>
    private const float CommandTime = 0.1f;
    private static readonly string[] FullScreenPanels = { "Pause Panel", "Win Panel", "Lose Panel" };
    /// <summary>
    /// Screens adds two names to the full-screen panels; the status line lists them in this array
    /// order.
    /// </summary>
    private static readonly string[] Screens = new[] { "Consent Prompt", "Tap A Platform" }.Concat(FullScreenPanels).ToArray();

    public static void Main()
    {
        ExampleScenes.Register();
        SceneManager.LoadScene(GlobalParams.SCENE_FIRST);
        // One frame runs before the first status line, so it reflects the first scene as built.
        Engine.Frame();
        PrintStatus();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without printing a status.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (Console.IsInputRedirected)
            {
                // Echoing only for redirected input makes a piped transcript show each command
                // before its status.
                Console.WriteLine("> " + line);
            }
            if (line == "quit")
            {
                break;
            }
            try
            {
                // The line is split at the first space only: "wait 2.5" gives "wait" and "2.5";
                // with no space the argument is empty.
                Run(line.Split(' ', 2)[0], line.Contains(' ') ? line.Split(' ', 2)[1].Trim() : "");
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("error: " + e.Message);
            }
            PrintStatus();
        }
        Engine.Quit();
    }

    private static void Run(string command, string argument)
    {
        // Commands that end in return skip the shared advance below: wait moves time by its own
        // amount, and errors leave time alone.
        switch (command)
        {
            case "wait":
                Engine.Advance(float.Parse(argument, CultureInfo.InvariantCulture));
                return;
            // The guard sends a bare "tap" to the screen, and any name falls through to the next
            // case.
            case "tap" when argument.Length == 0:
                Engine.TapScreen();
                break;
            case "tap":
                GameObject target = FindVisible(argument);
                if (target == null)
                {
                    Console.WriteLine("error: nothing named '" + argument + "' is on screen");
                    return;
                }
                // An open full-screen panel covers the world: only what lies inside it takes the tap.
                GameObject panel = FullScreenPanels.Select(GameObject.Find).FirstOrDefault(go => go != null);
                // GetComponentsInChildren includes the panel itself, so the panel or any
                // descendant can take the tap.
                if (panel != null && !panel.GetComponentsInChildren<Transform>().Contains(target.transform))
                {
                    Console.WriteLine("error: covered by " + panel.name);
                    return;
                }
                Engine.Tap(target);
                break;
            case "key":
                // Key names are matched without regard to case, so "key escape" gives
                // KeyCode.Escape.
                Engine.PressKey(Enum.Parse<KeyCode>(argument, true));
                break;
            case "press":
                if (!Press(argument))
                {
                    return;
                }
                break;
            default:
                Console.WriteLine("error: unknown command '" + command + "' (wait, tap, key, press, quit)");
                return;
        }
        Engine.Advance(CommandTime);
    }

    /// <summary>The host's hit test: an active object of that name seen by the topmost camera that sees one.</summary>
    private static GameObject FindVisible(string name)
    {
        var named = Object.FindObjectsOfType<Transform>()
            .Select(t => t.gameObject)
            .Where(go => go.name == name || go.name.StartsWith(name + "("))
            .ToList();
        var cameras = Object.FindObjectsOfType<Camera>().OrderByDescending(c => c.depth).ToList();
        if (cameras.Count == 0)
        {
            // With no camera, the first object with that name counts as visible.
            return named.FirstOrDefault();
        }
        // The first camera, by descending depth, that sees any match decides; within it, the first
        // match in find order wins.
        return cameras.Select(c => named.FirstOrDefault(go => Sees(c, go.transform.position))).FirstOrDefault(go => go != null);
    }

    private static bool Sees(Camera camera, Vector3 point)
    {
        Vector3 screen = camera.WorldToScreenPoint(point);
        // Edges count as inside: a point at x = Screen.width passes.
        return screen.x >= 0 && screen.x <= Screen.width && screen.y >= 0 && screen.y <= Screen.height;
    }

    /// <summary>A UI button's click: `Type.Method [ARG]` or `Type[i].Method [ARG]`, or a public static call.</summary>
    private static bool Press(string argument)
    {
        string call = argument.Split(' ', 2)[0];
        string value = argument.Contains(' ') ? argument.Split(' ', 2)[1] : null;
        // The last dot splits type from method, and an optional trailing "[i]" picks which
        // instance: "Type[2].Method" gives index 2.
        int dot = call.LastIndexOf('.');
        if (dot < 0)
        {
            throw new ArgumentException("press takes Type.Method");
        }
        string typeName = call.Substring(0, dot), methodName = call.Substring(dot + 1);
        int index = 0;
        if (typeName.EndsWith("]"))
        {
            index = int.Parse(typeName.Substring(typeName.IndexOf('[') + 1).TrimEnd(']'));
            typeName = typeName.Substring(0, typeName.IndexOf('['));
        }
        // The type is found by simple name in the assembly of LevelManager, then that of
        // GameObject; the first match wins.
        Type type = new[] { typeof(LevelManager).Assembly, typeof(GameObject).Assembly }
            .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == typeName)
            ?? throw new ArgumentException("no type " + typeName);
        int argCount = value == null ? 0 : 1;
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .FirstOrDefault(m => m.Name == methodName && !m.IsSpecialName && m.GetParameters().Length == argCount)
            ?? throw new ArgumentException("no public " + typeName + "." + methodName + " taking " + argCount + " argument(s)");
        object target = null;
        if (!method.IsStatic)
        {
            // The type is only known at run time, so FindObjectsOfType<T> is made generic by
            // reflection; index picks among the results.
            var found = (Array)typeof(Object).GetMethod("FindObjectsOfType").MakeGenericMethod(type).Invoke(null, null);
            if (found.Length <= index)
            {
                Console.WriteLine("error: no " + typeName + " on screen");
                return false;
            }
            var component = (Component)found.GetValue(index);
            if (!Clickable(component.gameObject))
            {
                Console.WriteLine("error: that button is disabled");
                return false;
            }
            target = component;
        }
        // A single argument is converted to the method's first parameter type.
        object[] args = argCount == 0 ? new object[0] : new[] { Convert(value, method.GetParameters()[0].ParameterType) };
        try
        {
            method.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            // An exception thrown by the pressed method is printed, and the press still counts, so
            // time still advances.
            Engine.Print("Exception: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
        return true;
    }

    private static bool Clickable(GameObject go)
    {
        var button = go.GetComponent<UnityEngine.UI.Button>();
        var group = go.GetComponent<CanvasGroup>();
        // Only the object's own Button and CanvasGroup are checked; a missing component does not
        // block the click.
        return (button == null || (button.enabled && button.interactable)) && (group == null || group.interactable);
    }

    private static object Convert(string value, Type type)
    {
        if (type == typeof(string) || type == typeof(object))
        {
            return value;
        }
        if (type.IsPrimitive)
        {
            // Primitives are parsed with the invariant culture, so "1.5" becomes 1.5f for a float
            // parameter.
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
        // Other types are built with a constructor that takes the string.
        return Activator.CreateInstance(type, value);
    }

    private static void PrintStatus()
    {
        string status = "[" + SceneManager.GetActiveScene().name + "]";
        LevelManager level = LevelManager.singleton;
        if (level != null)
        {
            // Level details are printed only while a LevelManager singleton exists.
            status += " state=" + level.LevelState + (level.IsPaused ? " paused" : "") + (level.IsWorldIdle ? " idle" : "");
            var lives = Object.FindObjectOfType<LifeController>();
            if (lives != null)
            {
                // The lives left are read from the non-public field curLifes and shown against
                // MaxLifes, as in "lives=2/3".
                object left = typeof(LifeController).GetField("curLifes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(lives);
                status += " lives=" + left + "/" + lives.MaxLifes;
            }
            CollectableController snow = CollectableController.singleton;
            if (snow != null)
            {
                status += " snowflakes=" + snow.CurrencyAmount + "/" + snow.TotalCurrencyAmount;
            }
            Vector3 aby = level.PlayerGO.transform.position;
            // The player's position is rounded to one decimal, with a dot separator whatever the
            // culture.
            status += string.Format(CultureInfo.InvariantCulture, " aby=({0:F1}, {1:F1})", aby.x, aby.y);
        }
        // GameObject.Find only returns active objects, so a panel counts as showing only while it
        // is active.
        var shown = Screens.Where(name => GameObject.Find(name) != null).ToList();
        if (shown.Count > 0)
        {
            status += " showing: " + string.Join(", ", shown);
        }
        Console.WriteLine(status);
    }
}
