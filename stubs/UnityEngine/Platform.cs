// Stand-in for the Unity engine's platform services: the log, input, PlayerPrefs (a file in
// Application.persistentDataPath, which is GAME_DATA_PATH or ./data), Application, WWW (a real HTTP
// POST), Analytics (written to the log) and Android's Java bridge (no device is here: each
// construction and call is written to the log and answers a default value).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        Mouse0 = 323
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.World.Down.Contains(key);

        /// <summary>A key that the host presses is released in the same frame.</summary>
        public static bool GetKeyUp(KeyCode key) => Engine.World.Down.Contains(key);

        public static bool GetMouseButtonDown(int button) => Engine.World.Down.Contains(KeyCode.Mouse0 + button);
    }

    public enum RuntimePlatform
    {
        Android = 11
    }

    public static class Application
    {
        public static string persistentDataPath =>
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? "data").FullName;

        /// <summary>
        /// A fixed identifier here; Unity returns the one set for the built application.
        /// </summary>
        public static string identifier => "com.example.stackgame";

        /// <summary>
        /// Always Android in this stub, whatever machine runs the host; Unity reports the platform
        /// it runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        /// <summary>Ends the host's loop.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.World.QuitRequested = true;
        }

        /// <summary>
        /// Only logs the link; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Values => _values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out var value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) ? number : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);

        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetString(string key, string value) => Values[key] = value;

        /// <summary>
        /// Only this call writes the file in this stub; Unity also writes the preferences to disk
        /// when the application quits.
        /// </summary>
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public class WWW
    {
        private static HttpClient _client;

        private readonly Task<string> _response;

        /// <summary>Sends a POST at once; text is empty when the request failed.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
            foreach (var header in headers)
            {
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            _response = Send(request);
        }

        public bool isDone => _response.IsCompleted;

        public string text => _response.IsCompleted ? _response.Result : string.Empty;

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        /// <summary>Nothing native is held here to free.</summary>
        public void Dispose()
        {
        }

        private static async Task<string> Send(HttpRequestMessage request)
        {
            try
            {
                var response = await (_client ??= new HttpClient()).SendAsync(request).ConfigureAwait(false);
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync().ConfigureAwait(false) : string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }

    public class AndroidJavaObject
    {
        private readonly string _name;

        public AndroidJavaObject(string className, params object[] args) : this(className, false)
        {
            Debug.Log("Android: new " + className + "(" + string.Join(", ", args) + ")");
        }

        private AndroidJavaObject(string name, bool logged)
        {
            _name = name;
        }

        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, null);

        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);

        public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);

        public void Call(string methodName, params object[] args) => Answer<object>(methodName, args);

        /// <summary>No Java reference is held here to release.</summary>
        public void Dispose()
        {
        }

        public override string ToString() => _name;

        /// <summary>A member of type AndroidJavaObject answers a stand-in named after it, so calls chain.</summary>
        private T Answer<T>(string member, object[] args)
        {
            Debug.Log("Android: " + _name + "." + member + (args == null ? "" : "(" + string.Join(", ", args) + ")"));
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member, true) : default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData = null) =>
            Debug.Log("Analytics: " + customEventName + (eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value))));
    }
}
