// Stand-in for the engine: PlayerPrefs kept in one JSON file and the WWW/WWWForm HTTP client.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Preferences in the file named by PLAYERPREFS_FILE (else ~/.playerprefs.json), read on first use and
    /// written on every change. Ints and strings are kept apart: GetInt on a string key gives the default.
    /// </summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        static Store store;
        static string path;

        static Store Data
        {
            get
            {
                if (store != null)
                    return store;
                path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs.json");
                store = new Store();
                try
                {
                    if (File.Exists(path))
                        store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options) ?? new Store();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("PlayerPrefs: cannot read " + path + ": " + e.Message);
                    store = new Store();
                }
                return store;
            }
        }

        /// <summary>Host: forgets the loaded values; the next access reads the file named by PLAYERPREFS_FILE again.</summary>
        public static void Reload() { store = null; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; Save(); }

        public static bool HasKey(string key)
        {
            Store d = Data;
            return d.ints.ContainsKey(key) || d.strings.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Store d = Data;
            d.ints.Clear();
            d.strings.Clear();
            Save();
        }

        static void Remove(string key)
        {
            Store d = Data;
            d.ints.Remove(key);
            d.strings.Remove(key);
        }

        public static void Save()
        {
            Store d = Data;
            try
            {
                string dir = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
                File.WriteAllText(path, JsonSerializer.Serialize(d, options));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("PlayerPrefs: cannot write " + path + ": " + e.Message);
            }
        }
    }

    /// <summary>Form fields for a WWW POST (sent url-encoded).</summary>
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    /// <summary>
    /// HTTP request on a background task: POST of the form when one is given, else GET. Only loopback
    /// hosts are reached; any other host fails as unresolvable.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        volatile bool done;
        string m_Text = "";
        string m_Error;

        public readonly string url;

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Task.Run(() => Send(form));
        }

        public bool isDone { get { return done; } }
        public string text { get { return done ? m_Text : ""; } }
        public string error { get { return done ? m_Error : null; } }

        async Task Send(WWWForm form)
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                {
                    m_Error = "Malformed URL";
                    return;
                }
                IPAddress ip;
                if (!uri.IsLoopback && !(IPAddress.TryParse(uri.Host, out ip) && IPAddress.IsLoopback(ip)))
                {
                    m_Error = "Cannot resolve destination host";
                    return;
                }
                HttpResponseMessage resp = form != null
                    ? await client.PostAsync(uri, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false)
                    : await client.GetAsync(uri).ConfigureAwait(false);
                byte[] bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                m_Text = System.Text.Encoding.UTF8.GetString(bytes);
                if (!resp.IsSuccessStatusCode)
                    m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e)
            {
                m_Error = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
            finally
            {
                done = true;
            }
        }
    }
}
