// Stand-in for the Unity engine (not the engine itself): input fed by the start, the log, saved
// settings, scene loading and the network (real HTTP and real echo requests).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    public enum KeyCode { LeftArrow, RightArrow, Mouse0 }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static Vector3 acceleration;
        public static bool multiTouchEnabled = true;
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static bool reset;

        public static bool GetKey(KeyCode key) => !reset && held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => !reset && down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !reset && up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        // Every button reads as released for the rest of the frame.
        public static void ResetInputAxes() => reset = true;

        // What the player does, typed in by the start before the next frame.
        public static void Press(KeyCode key) { held.Add(key); down.Add(key); }
        public static void Release(KeyCode key) { held.Remove(key); up.Add(key); }

        internal static void EndFrame() { down.Clear(); up.Clear(); reset = false; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("[error] " + message);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Debug.Log("[open] " + url);
    }

    // Kept in the file that the start names, so a later launch reads them back.
    public static class PlayerPrefs
    {
        public static string path = "playerprefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        // Reads the file again, as a new launch does.
        public static void Reload() => values = null;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
    }

    public static class Resources
    {
        // The art is not here: a blank placeholder under the asked name.
        public static Object Load(string path) => new Texture2D { name = path };
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string field, string value) => fields.Add(new KeyValuePair<string, string>(field, value));
        public void AddField(string field, int value) => AddField(field, value.ToString());
    }

    // A real HTTP request, answered before the next frame, as if the network were instant.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string error { get; }
        public string text { get; } = string.Empty;
        public Texture2D texture { get; }

        public WWW(string url, WWWForm form = null)
        {
            // Never null, as the engine's: a failed download still gives a texture.
            texture = new Texture2D { name = url };
            try
            {
                using var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
                using HttpResponseMessage response = client.Send(request);
                text = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (System.Threading.Tasks.TaskCanceledException) { error = "Request timed out"; }
            catch (Exception e) { error = e.Message; }
        }
    }

    // A real echo request to the start's target, in place of the address that the script names.
    public class Ping
    {
        public static string target = "127.0.0.1";
        public bool isDone { get; }

        public Ping(string address)
        {
            try { isDone = new System.Net.NetworkInformation.Ping().Send(target, 1000).Status == System.Net.NetworkInformation.IPStatus.Success; }
            catch (System.Net.NetworkInformation.PingException) { isDone = false; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is built at the end of the frame, as in the engine.
        public static void LoadScene(int index) => EngineLoop.LoadScene(index);
        public static void LoadScene(string name) => LoadScene(Array.IndexOf(EngineLoop.scenes, name));
        public static void LoadSceneAsync(int index) => LoadScene(index);
        public static void LoadSceneAsync(string name) => LoadScene(name);
    }
}
