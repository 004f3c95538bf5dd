// Stand-in for the game engine's platform services (UnityEngine Input, Application, JsonUtility, WWW,
// AsyncOperation; UnityEngine.SceneManagement SceneManager). Scenes are built by functions the host registers.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>
        /// An axis that was never set reads 0 here, while Unity throws an ArgumentException for an
        /// axis name not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        /// <summary>Set by the host (the player's device).</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability = NetworkReachability.NotReachable;
        public static string persistentDataPath = ".";
        public static bool quitRequested { get; internal set; }
        /// <summary>
        /// Only logs the address in this stub; Unity opens it in the device's browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[OpenURL] " + url);
        public static void Quit() { quitRequested = true; Debug.Log("[Application] quit"); }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json here also writes public properties, which Unity's JsonUtility leaves
        /// out because it handles only serializable fields.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
        internal int scene;
    }

    /// <summary>A real HTTP GET.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<HttpResponseMessage> request;
        public string text { get; private set; }
        public string error { get; private set; }

        public WWW(string url) { request = client.GetAsync(url); }

        /// <summary>Waits for the answer (the frame loop has no real time).</summary>
        internal bool Finish()
        {
            if (text != null || error != null) return true;
            try
            {
                var response = request.GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode) text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                else error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
            return true;
        }

        public void Dispose() { if (request.IsCompletedSuccessfully) request.Result.Dispose(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static int active = -1;

        /// <summary>The host registers the function that builds each scene.</summary>
        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;
        internal static void Reset() { loads.Clear(); active = -1; }
        public static Scene GetActiveScene() => new Scene { buildIndex = active };
        public static void LoadScene(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation { scene = sceneBuildIndex };
            loads.Add(op);
            return op;
        }

        /// <summary>End of frame: a load holds at 0.9 until allowed, then replaces the scene.</summary>
        internal static void Process()
        {
            foreach (var op in loads.ToArray())
            {
                op.progress = 0.9f;
                if (!op.allowSceneActivation) continue;
                loads.Remove(op);
                Engine.DropScene();
                active = op.scene;
                Debug.Log("[Scene] loaded " + op.scene);
                Engine.Build(scenes[op.scene]);
                op.progress = 1;
                op.isDone = true;
            }
        }
    }
}
