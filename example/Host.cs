// The host's part, which Unity plays in the game: it loads the scenes that Scenes builds, runs the frames and
// turns the typed commands of standard input into the input callbacks and UI events of the scripts.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    public static void Main(string[] args)
    {
        Load(args.Length > 0 ? args[0] : "tutorial");
        for (string line; (line = Console.ReadLine()) != null;) Command(line);
    }

    /// <summary>The scene is built at the end of the first frame and starts in the second.</summary>
    public static void Load(string scene)
    {
        SceneManager.builder = Scenes.Build;
        SceneManager.LoadScene(scene);
        EngineLoop.Run(2 * EngineLoop.deltaTime);
    }

    public static void Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words.FirstOrDefault())
        {
            case "move":
                // A zero value is the release, which is not a performed callback.
                var value = new Vector2(Number(1), Number(2));
                Broadcast("OnMove", new InputAction.CallbackContext(value, value.sqrMagnitude > 0));
                break;
            case "flash":
                Broadcast("OnFlashlight", new InputAction.CallbackContext(null, true));
                break;
            case "pick":
                Broadcast("OnPickAndDrop", new InputAction.CallbackContext(null, true));
                break;
            case "tuto":
                Broadcast("OnTuto", new InputAction.CallbackContext(null, true));
                break;
            case "volume":
                Broadcast("updateVolume", Number(1));
                break;
            case "wait":
                EngineLoop.Run(Number(1));
                break;
            case "state":
                State();
                break;
            default:
                Console.WriteLine($"unknown command: {line}");
                break;
        }
    }

    /// <summary>Sends the message to every active object, as the input system and the UI do to their receivers.</summary>
    static void Broadcast(string message, object value)
    {
        foreach (var t in Object.FindObjectsOfType<Transform>()) t.gameObject.SendMessage(message, value);
    }

    static void State()
    {
        Console.WriteLine($"scene {SceneManager.activeSceneName} at {Time.time:0.00}");
        foreach (var t in Object.FindObjectsOfType<Transform>()) Console.WriteLine($"  {t.name} {t.position}");
        foreach (var text in Object.FindObjectsOfType<Text>()) Console.WriteLine($"  text: {text.text}");
        foreach (var slider in Object.FindObjectsOfType<Slider>()) Console.WriteLine($"  {slider.name} bar: {slider.value:0.00}");
        Console.WriteLine($"  sky {RenderSettings.ambientSkyColor} equator {RenderSettings.ambientEquatorColor} camera {Camera.main?.backgroundColor}");
        foreach (var cycle in Object.FindObjectsOfType<TimelineDayNightManager>()) Console.WriteLine($"  Night {cycle.Night} End {cycle.End}");
        foreach (var music in Object.FindObjectsOfType<AudioSource>()) Console.WriteLine($"  music volume {music.volume:0.00} playing {music.isPlaying}");
    }
}
