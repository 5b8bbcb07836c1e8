// Stands in for Unity's platform services: PlayerPrefs (a file under persistentDataPath),
// Application, Debug, Resources, WWW over HTTP, and Analytics events printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Directory.CreateDirectory(Application.persistentDataPath);
            // Writes the whole file on every set, whereas Unity holds changes in memory until
            // PlayerPrefs.Save or quit.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        static bool TryGet(string key, JsonValueKind kind, out JsonElement value)
        {
            return Values.TryGetValue(key, out value) && value.ValueKind == kind;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, (double)value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return TryGet(key, JsonValueKind.Number, out JsonElement v) && v.TryGetInt32(out int i) ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return TryGet(key, JsonValueKind.Number, out JsonElement v) ? (float)v.GetDouble() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return TryGet(key, JsonValueKind.String, out JsonElement v) ? v.GetString() : defaultValue;
        }

        public static void DeleteAll()
        {
            values = new Dictionary<string, JsonElement>();
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }
    }

    public enum SystemLanguage
    {
        Arabic, Chinese, ChineseSimplified, ChineseTraditional, English, French, German, Hindi, Italian,
        Japanese, Korean, Portuguese, Russian, Spanish, Turkish, Unknown
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always false here, whereas Unity gives true when running inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }

        /// <summary>The folder "persistent" beside the program.</summary>
        public static string persistentDataPath { get { return Path.Combine(AppContext.BaseDirectory, "persistent"); } }

        /// <summary>The current culture's language, Unknown where the enum has no such name.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh"
                    ? "Chinese" : CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
                return Enum.TryParse(language, out SystemLanguage found) ? found : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// Only prints the URL, whereas Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[open URL] " + url); }

        /// <summary>Sends OnApplicationQuit and tells the host to stop.</summary>
        public static void Quit()
        {
            Host.Broadcast("OnApplicationQuit");
            Host.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/path.txt beside the program as a TextAsset, or null.</summary>
        public static Object Load(string path)
        {
            // Only .txt files are found, and every result is a TextAsset, whereas Unity loads many
            // asset types from its Resources folders.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }
    }

    /// <summary>An HTTP GET started at construction; coroutines wait on it until isDone.</summary>
    public class WWW : IDisposable
    {
        readonly Task<byte[]> download;
        string failure;

        public WWW(string url)
        {
            download = Fetch(url);
        }

        async Task<byte[]> Fetch(string url)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                using (HttpResponseMessage response = await client.GetAsync(url))
                {
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    return await response.Content.ReadAsByteArrayAsync();
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
                return new byte[0];
            }
        }

        public bool isDone { get { return download.IsCompleted; } }
        public string error { get { download.Wait(); return failure; } }
        public byte[] bytes { get { return download.Result; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        /// <summary>A blank texture: images are not decoded here.</summary>
        public Texture2D texture { get { return new Texture2D(2, 2); } }

        /// <summary>
        /// Does nothing here, whereas Unity's Dispose stops a download that is still running.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var fields = new List<string>();
            foreach (var pair in eventData) fields.Add(pair.Key + "=" + pair.Value);
            // Events are only printed and always report Ok, whereas Unity sends them to its
            // Analytics service.
            Console.WriteLine("[analytics] " + customEventName + " " + string.Join(", ", fields));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace AOT
{
    /// <summary>Marks a static method that native code calls back (an ahead-of-time compiler hint).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}
