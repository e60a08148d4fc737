// The console host: plays the engine's part for the game's scripts (scenes, the frame loop, input and
// the screen). Start: dotnet run --project example [-- SCENE [FIELD=VALUE ...]]; then one command a
// line: tap NAME, call METHOD [ARG], quit.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public static void Main(string[] args)
    {
        Console.WriteLine(Start(args));
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(Command(line));
        }
    }

    /// <summary>
    /// Opens SCENE (MenuScene when none is given) and sets each FIELD=VALUE on the behaviours of
    /// that scene that have the field, before their Start; returns the screen.
    /// </summary>
    public static string Start(params string[] args)
    {
        FrameLoop.Reset();
        FrameLoop.Register("MenuScene", Scenes.MenuScene);
        FrameLoop.Register("GameScene", Scenes.GameScene);
        FrameLoop.Register("Benchmark03", Scenes.Benchmark03);
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "MenuScene");
        FrameLoop.LoadPending();

        foreach (string setting in args.Skip(1))
        {
            string[] parts = setting.Split('=', 2);
            foreach (MonoBehaviour behaviour in FrameLoop.Behaviours())
            {
                FieldInfo field = behaviour.GetType().GetField(parts[0]);
                field?.SetValue(behaviour, Convert.ChangeType(parts[1], field.FieldType));
            }
        }
        return Play();
    }

    /// <summary>
    /// Carries out one command, plays 1.5 s of frames and returns the screen.
    /// </summary>
    public static string Command(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length >= 2 && words[0] == "tap")
        {
            Tap(words[1]);
        }
        else if (words.Length >= 2 && words[0] == "call")
        {
            Call(words[1], words.Length > 2 ? words[2] : null);
        }
        else
        {
            Console.WriteLine("commands: tap NAME, call METHOD [ARG], quit");
        }
        return Play();
    }

    /// <summary>
    /// Pointer down on the active object, through its EventTrigger entries.
    /// </summary>
    private static void Tap(string name)
    {
        GameObject target = GameObject.Find(name);
        EventTrigger trigger = target?.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            Console.WriteLine("nothing to tap: " + name);
            return;
        }
        foreach (EventTrigger.Entry entry in trigger.triggers.Where(e => e.eventID == EventTriggerType.PointerDown))
        {
            entry.callback.Invoke(new PointerEventData { pointerEnter = target });
        }
    }

    /// <summary>
    /// A button press: the public method of the first active behaviour that has it.
    /// </summary>
    private static void Call(string methodName, string argument)
    {
        foreach (MonoBehaviour behaviour in FrameLoop.Behaviours())
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public);
            if (method == null)
            {
                continue;
            }
            object[] values = method.GetParameters().Select((p, i) =>
                i == 0 && argument != null ? Convert.ChangeType(argument, p.ParameterType)
                : p.HasDefaultValue ? p.DefaultValue
                : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
            try
            {
                method.Invoke(behaviour, values);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }
            return;
        }
        Console.WriteLine("no active behaviour has " + methodName);
    }

    private static string Play()
    {
        FrameLoop.Play(1.5f);
        StringBuilder screen = new StringBuilder("== " + SceneManager.GetActiveScene().name + " ==\n");
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            Draw(screen, root.transform, 0);
        }
        return screen.ToString();
    }

    private static void Draw(StringBuilder screen, Transform transform, int depth)
    {
        if (!transform.gameObject.activeSelf)
        {
            return;
        }
        screen.Append(new string(' ', 2 * depth)).Append(transform.name);
        string text = transform.GetComponent<Text>()?.text ?? transform.GetComponent<TextMeshPro>()?.text
            ?? transform.GetComponent<TextMeshProUGUI>()?.text ?? transform.GetComponent<TextMesh>()?.text;
        if (text != null)
        {
            screen.Append(" \"").Append(text).Append('"');
        }
        string state = transform.GetComponent<Animator>()?.state;
        if (state != null)
        {
            screen.Append(" [").Append(state).Append(']');
        }
        screen.Append('\n');
        for (int i = 0; i < transform.childCount; i++)
        {
            Draw(screen, transform.GetChild(i), depth + 1);
        }
    }
}
