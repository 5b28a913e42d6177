// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm over real HTTP (the request runs in the
// background; a coroutine that yields it resumes once it is done), WaitForSeconds, Resources, TextAsset
// and AssetBundle (named after the downloaded file; its content is not loaded).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        string body = "";
        string failure;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage reply = form == null
                        ? await client.GetAsync(url)
                        : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    body = await reply.Content.ReadAsStringAsync();
                    if (!reply.IsSuccessStatusCode) failure = (int)reply.StatusCode + " " + reply.ReasonPhrase;
                }
                catch (Exception e) { failure = e.Message; }
            });
        }

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { task.Wait(); return failure; } }
        public string text { get { task.Wait(); return body; } }
        // A bundle's content is not loaded here: a finished download with no error gives a bundle named after its file.
        public AssetBundle assetBundle { get { return error == null ? new AssetBundle { name = Path.GetFileName(new Uri(url).AbsolutePath) } : null; } }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class TextAsset : Object
    {
        public string text { get; set; }
    }

    public class AssetBundle : Object { }

    public static class Resources
    {
        // Where the game's Resources files are read from (the start program may point it elsewhere).
        public static string folder = Path.Combine(AppContext.BaseDirectory, "data", "Resources");

        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".xml", ".txt" })
                {
                    string file = Path.Combine(folder, path + ext);
                    if (File.Exists(file)) return new TextAsset { name = path, text = File.ReadAllText(file) };
                }
                return null;
            }
            // The game's art is not here: a texture is a blank placeholder of that name.
            if (type == typeof(Texture2D)) return new Texture2D(1, 1) { name = path };
            return null;
        }
    }
}
