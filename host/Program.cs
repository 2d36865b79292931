/*
 * Runs the game from a script on standard input: Main builds the scene, lets it run, then echoes
 * each line, hands it to Run and advances one frame, printing any error after "! " instead of
 * stopping. Run dispatches on the first word; click and show reach a component through Find, and
 * click invokes a public method with the remaining words converted to its parameter types.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: builds the scene, runs frames and takes one command a line from standard input.
/// </summary>
public static class Program
{
    /// <summary>The one argument it takes is a play test's settings (see Scene.Build).</summary>
    public static void Main(string[] args)
    {
        Scene.Build(args.Length > 0 ? args[0] : null);
        // Lets the freshly built scene run for the same span a "wait 2" command would, before the
        // first command is read.
        Engine.Run(2f);
        string line;
        // Stops on a quit command or at end of input; both paths reach the OnApplicationQuit
        // broadcast below.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                // Methods called through Click arrive wrapped by reflection, so the inner
                // exception's message is the useful one.
                Console.WriteLine("! " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
            Engine.RunFrame();
        }
        Engine.Broadcast("OnApplicationQuit");
    }

    /// <summary>Carries out one command (the README lists them).</summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The line from the first occurrence of the second word onward, so a button name with
        // spaces reaches Press whole.
        string rest = words.Length > 1 ? line.Substring(line.IndexOf(words[1], StringComparison.Ordinal)) : "";
        switch (words[0])
        {
            case "click": Click(words[1], words[2], words.Skip(3).ToArray()); break;
            case "press": Press(rest); break;
            // Invariant culture, so "0.5" parses the same under any system locale.
            case "wait": Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
            case "key": Input.PressKey(Enum.Parse<KeyCode>(words[1])); break;
            case "show": Show(words[1]); break;
            case "offline": Engine.Offline = true; break;
            case "online": Engine.Offline = false; break;
            case "pause": Engine.Broadcast("OnApplicationPause", true); break;
            case "resume": Engine.Broadcast("OnApplicationPause", false); break;
            case "answer": pingak9.NativeDialog.Answer(words[1] == "yes"); break;
            case "quit": Engine.QuitRequested = true; break;
            default: throw new ArgumentException("unknown command " + words[0]);
        }
        Engine.EndCommand();
    }

    /// <summary>`Type#n`: the n-th (from 0) live active component of that type.</summary>
    static Component Find(string spec)
    {
        string[] parts = spec.Split('#');
        Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
            .FirstOrDefault(t => t.Name == parts[0] && typeof(Component).IsAssignableFrom(t));
        if (type == null) throw new ArgumentException("no component type " + parts[0]);
        // IsInstanceOfType lets instances of subclasses of the named type match too.
        var found = Engine.Find<Component>().Where(type.IsInstanceOfType).ToList();
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 0;
        if (n >= found.Count) throw new ArgumentException("no live active " + spec);
        return found[n];
    }

    static void Click(string spec, string method, string[] args)
    {
        Component target = Find(spec);
        // The first public method with that name and argument count wins; overloads that differ
        // only in parameter types can't be told apart.
        MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
        if (m == null) throw new ArgumentException(spec + " has no public " + method + " taking " + args.Length + " arguments");
        object[] values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
        m.Invoke(target, values);
    }

    static object Convert(string text, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, text);
        // Invariant culture keeps numbers locale-independent; for "click Shop#0 Buy 3" the "3"
        // becomes an int when Buy takes an int.
        return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    static void Press(string name)
    {
        UnityEngine.UI.Button button = Engine.Find<UnityEngine.UI.Button>().FirstOrDefault(b => b.gameObject.name == name);
        if (button == null) throw new ArgumentException("no live active button " + name);
        // Calls the listeners directly, without checking whether the button is interactable.
        button.onClick.Invoke();
    }

    static void Show(string spec)
    {
        foreach (UnityEngine.UI.Text text in Find(spec).GetComponentsInChildren<UnityEngine.UI.Text>())
            if (text.text.Length > 0) Console.WriteLine("  " + text.gameObject.name + ": " + text.text);
    }
}
