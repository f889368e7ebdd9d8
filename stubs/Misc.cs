// Stand-in for the Unity engine, not a rebuild: camera, light, sound, render settings, scenes, UI, timeline and
// input callbacks, as plain values that the host reads or feeds.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor;

        public static Camera main => EngineLoop.Components<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
    }

    public class Light : Behaviour { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    public static class RenderSettings
    {
        public static Color ambientSkyColor, ambientEquatorColor;
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static string _loading;

        /// <summary>Set by the host: builds the scene of that name, where it has one.</summary>
        public static Action<string> builder;
        public static string activeSceneName { get; private set; }

        /// <summary>The old scene ends at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Debug.Log($"LoadScene {sceneName}");
            _loading = sceneName;
        }

        internal static void EndFrame()
        {
            if (_loading == null) return;
            EngineLoop.Clear();
            activeSceneName = _loading;
            _loading = null;
            builder?.Invoke(activeSceneName);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.Playables
{
    public class PlayableAsset : Object { }

    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset { get; private set; }

        public void Play(PlayableAsset asset)
        {
            playableAsset = asset;
            Debug.Log($"PlayableDirector plays {asset.name}");
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        /// <summary>Made by the host for each input callback.</summary>
        public struct CallbackContext
        {
            readonly object _value;

            public CallbackContext(object value, bool performed)
            {
                _value = value;
                this.performed = performed;
            }

            public bool performed { get; }

            public T ReadValue<T>() where T : struct => _value is T value ? value : default;
        }
    }
}
