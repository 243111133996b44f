// Test helper: loads levels as the example builds them and drives keys, clicks and frames.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    /// <summary>
    /// Resets the saved values and the time scale, edit and sandbox statics left by earlier tests;
    /// the frame lets the requested level be built before objects are looked up.
    /// </summary>
    public static void Load(string level, bool sandbox = false)
    {
        Levels.Register();
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1f;
        EditPlanets.isEditing = false;
        SimulationManager.sandboxMode = sandbox;
        SceneManager.LoadScene(level);
        Engine.Frame();
    }

    public static void Frames(float seconds)
    {
        // Runs round(seconds / 0.02) frames, so 1.3 s is 65 frames.
        for (int i = 0; i < Mathf.Round(seconds / 0.02f); i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Down and up fall in separate frames, so scripts see each once.
    /// </summary>
    public static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Frame();
        Input.SetKey(key, false);
        Engine.Frame();
    }

    public static void Hold(KeyCode key, float seconds)
    {
        Input.SetKey(key, true);
        Frames(seconds);
        Input.SetKey(key, false);
        Engine.Frame();
    }

    // The newest shown one of that name, else the newest of all, hidden ones and prefabs included.
    public static T Named<T>(string name) where T : Component
        => UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault(c => c.name == name) ?? Resources.FindObjectsOfTypeAll<T>().Last(c => c.name == name);

    public static GameObject Object(string name) => Named<Transform>(name).gameObject;

    public static string Text(string name) => Named<Text>(name).text;

    public static void Click(string name)
    {
        // Listeners run at once, then one frame lets scripts react.
        Named<Button>(name).onClick.Invoke();
        Engine.Frame();
    }

    public static void Type(string field, string text)
    {
        // No frame runs; a caller needing a value derived from the field runs Engine.Frame.
        Named<InputField>(field).text = text;
    }

    public static void Move(Vector3 position)
    {
        // The frame lets distance checks against the camera see the new position.
        GameObject.FindGameObjectWithTag("MainCamera").transform.position = position;
        Engine.Frame();
    }
}
