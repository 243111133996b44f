// The host example: stands in for the Unity player. It loads a level, reads the player's commands
// from standard input and prints each level change and each shown text that changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const float frameTime = 0.02f;
    static Dictionary<Text, string> shown = new Dictionary<Text, string>();
    static int level;
    static bool quit;

    public static void Main(string[] args)
    {
        Levels.Register();
        Application.quitting += () => quit = true;
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "MainMenu");
        Print();
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            List<string> words = Split(line);
            if (words.Count == 0)
            {
                continue;
            }
            try
            {
                Run(words);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException)
            {
                Console.WriteLine("? " + e.Message);
            }
            Print();
        }
        Console.WriteLine(quit ? "[quit]" : "[end]");
    }

    static void Run(List<string> words)
    {
        switch (words[0])
        {
            case "press":
                KeyCode key = Key(words[1]);
                Input.SetKey(key, true);
                Engine.Frame(frameTime);
                Input.SetKey(key, false);
                Engine.Frame(frameTime);
                break;
            case "hold":
                Input.SetKey(Key(words[1]), true);
                Wait(words[2]);
                Print();
                Input.SetKey(Key(words[1]), false);
                Engine.Frame(frameTime);
                break;
            case "click":
                Button button = Find<Button>(words[1], b => b.interactable);
                button.onClick.Invoke();
                Engine.Frame(frameTime);
                break;
            case "type":
                Find<InputField>(words[1], f => true).text = words.Count > 2 ? string.Join(" ", words.GetRange(2, words.Count - 2)) : "";
                Engine.Frame(frameTime);
                break;
            case "move":
                GameObject.FindGameObjectWithTag("MainCamera").transform.position = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
                Engine.Frame(frameTime);
                break;
            case "wait":
                Wait(words[1]);
                break;
            case "quit":
                quit = true;
                break;
            default:
                throw new ArgumentException("commands: press KEY, hold KEY SECONDS, click BUTTON, type FIELD TEXT, move X Y Z, wait SECONDS, quit");
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static KeyCode Key(string word) => (KeyCode)Enum.Parse(typeof(KeyCode), word, true);

    static void Wait(string seconds)
    {
        int frames = (int)Math.Round(Number(seconds) / frameTime);
        for (int i = 0; i < frames && !quit; i++)
        {
            Engine.Frame(frameTime);
            if (Engine.levelsLoaded != level)
            {
                Print();
            }
        }
    }

    // The newest active one of that name.
    static T Find<T>(string name, Predicate<T> usable) where T : Component
    {
        T[] found = UnityEngine.Object.FindObjectsOfType<T>();
        for (int i = found.Length - 1; i >= 0; i--)
        {
            if (found[i].name == name && usable(found[i]))
            {
                return found[i];
            }
        }
        throw new ArgumentException("no usable " + typeof(T).Name + " named " + name);
    }

    static void Print()
    {
        if (Engine.levelsLoaded != level)
        {
            level = Engine.levelsLoaded;
            Console.WriteLine("[level " + SceneManager.GetActiveScene().name + "]");
        }
        // A text is printed when it is shown again or has changed since the last command.
        var now = new Dictionary<Text, string>();
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            now[text] = text.text;
            if (text.text != "" && (!shown.TryGetValue(text, out string last) || last != text.text))
            {
                Console.WriteLine(text.name + ": " + text.text.Replace("\n", "\n    "));
            }
        }
        shown = now;
    }

    // Words split at spaces, with "quoted words" kept together.
    static List<string> Split(string line)
    {
        var words = new List<string>();
        int i = 0;
        while (i < line.Length)
        {
            if (line[i] == ' ')
            {
                i++;
                continue;
            }
            bool quoted = line[i] == '"';
            int start = quoted ? i + 1 : i;
            int end = line.IndexOf(quoted ? '"' : ' ', start);
            end = end < 0 ? line.Length : end;
            words.Add(line.Substring(start, end - start));
            i = end + 1;
        }
        return words;
    }
}
