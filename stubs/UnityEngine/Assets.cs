// Unity engine stand-in: asset bundles, Resources and WWW. A bundle file holds one layout (see
// Layout.cs); Resources are layouts in <dataPath>/Resources. WWW reads http:// and https://
// (HttpClient), file:// and jar:file://<dataPath>!/assets/<file> (read as <dataPath>/assets/<file>).
// The setting GAME_HTTP (host:port) points every http or https request the game makes at that
// server on this machine, which serves plain http.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public Object mainAsset { get; private set; }

        public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
        {
            // Reads the bytes as UTF-8 layout text, not Unity's binary bundle format.
            return new AssetBundle { mainAsset = Layout.ReadAsset(Encoding.UTF8.GetString(binary), "bundle") };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            // Unload(false) does nothing here; Unity still frees the bundle's own data.
            if (unloadAllLoadedObjects && mainAsset != null) mainAsset.m_destroyed = true;
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path + ".json");
            return File.Exists(file) ? Layout.ReadAsset(File.ReadAllText(file), path) : null;
        }

        /// <summary>
        /// Frees nothing and returns an operation already done; Unity unloads unused assets over
        /// later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<byte[]> m_task;
        AssetBundle m_bundle;

        public WWW(string url)
        {
            this.url = url;
            m_task = Task.Run(() => Fetch(url));
        }

        public string url { get; private set; }

        public bool isDone { get { return m_task.IsCompleted; } }

        public string error
        {
            get
            {
                if (!isDone || !m_task.IsFaulted) return null;
                Exception e = m_task.Exception.GetBaseException();
                return e.Message;
            }
        }

        public byte[] bytes { get { return isDone && !m_task.IsFaulted ? m_task.Result : null; } }

        public string text { get { byte[] b = bytes; return b == null ? string.Empty : Encoding.UTF8.GetString(b); } }

        public AssetBundle assetBundle
        {
            get
            {
                if (m_bundle == null && bytes != null) m_bundle = AssetBundle.CreateFromMemoryImmediate(bytes);
                return m_bundle;
            }
        }

        public void Dispose() { }

        static byte[] Fetch(string url)
        {
            if (url.StartsWith("jar:file://"))
            {
                int bang = url.IndexOf("!/");
                string root = url.Substring("jar:file://".Length, bang - "jar:file://".Length);
                return File.ReadAllBytes(root.TrimEnd('/') + "/" + url.Substring(bang + 2));
            }
            if (url.StartsWith("file://")) return File.ReadAllBytes(new Uri(url).LocalPath);
            string target = Environment.GetEnvironmentVariable("GAME_HTTP");
            Uri uri = new Uri(url);
            if (!string.IsNullOrEmpty(target)) uri = new UriBuilder(uri) { Scheme = "http", Host = target.Split(':')[0], Port = int.Parse(target.Split(':')[1]) }.Uri;
            using (HttpResponseMessage response = s_http.GetAsync(uri).GetAwaiter().GetResult())
            {
                if (!response.IsSuccessStatusCode) throw new IOException((int)response.StatusCode + " " + response.ReasonPhrase);
                return response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            }
        }
    }
}
