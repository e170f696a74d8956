// Stand-in for Unity's WWW: HTTP through HttpClient (which goes through http_proxy), file:// and jar:file:// from disk.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable, IYieldWait
    {
        static readonly object s_lock = new object();
        static HttpClient s_client;
        static string s_proxy;

        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        volatile bool m_done;
        byte[] m_bytes;
        string m_error;
        long m_read, m_length;
        AssetBundle m_bundle;

        public WWW(string url) : this(url, null)
        {
        }

        WWW(string url, string cacheFile)
        {
            this.url = url;
            HttpClient client = url.StartsWith("http://") || url.StartsWith("https://") ? Client() : null;
            Task.Run(() => Fetch(client, cacheFile));
        }

        // Unity's bundle cache: a download is kept per URL and version and read from disk afterwards.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string hash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url)));
            return new WWW(url, Path.Combine(Application.persistentDataPath, "UnityCache", hash + "_" + version));
        }

        static HttpClient Client()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
            lock (s_lock)
            {
                if (s_client == null || proxy != s_proxy)
                {
                    s_proxy = proxy;
                    var handler = new HttpClientHandler { UseProxy = true, Proxy = string.IsNullOrEmpty(proxy) ? HttpClient.DefaultProxy : new WebProxy(proxy) };
                    s_client = new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan };
                }
                return s_client;
            }
        }

        async Task Fetch(HttpClient client, string cacheFile)
        {
            string path = url;
            try
            {
                if (client == null || cacheFile != null && File.Exists(cacheFile))
                {
                    path = client != null ? cacheFile : LocalPath(url);
                    m_bytes = await File.ReadAllBytesAsync(path, m_cancel.Token);
                }
                else
                {
                    using (HttpResponseMessage r = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, m_cancel.Token))
                    {
                        m_length = r.Content.Headers.ContentLength ?? 0;
                        var data = new MemoryStream();
                        using (Stream s = await r.Content.ReadAsStreamAsync(m_cancel.Token))
                        {
                            byte[] buffer = new byte[65536];
                            int n;
                            while ((n = await s.ReadAsync(buffer, 0, buffer.Length, m_cancel.Token)) > 0)
                            {
                                data.Write(buffer, 0, n);
                                Interlocked.Add(ref m_read, n);
                            }
                        }
                        m_bytes = data.ToArray();
                        if (!r.IsSuccessStatusCode)
                            m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
                        else if (cacheFile != null)
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(cacheFile));
                            File.WriteAllBytes(cacheFile, m_bytes);
                        }
                    }
                }
            }
            catch (IOException) when (path != url)
            {
                m_error = "Couldn't open file " + path;
            }
            catch (Exception e)
            {
                m_error = e.Message;
            }
            m_done = true;
        }

        // jar:file://<package>!/assets/X is the file X of the package's assets; here the package is a folder (dataPath).
        static string LocalPath(string url)
        {
            int jar = url.IndexOf("!/assets/");
            if (url.StartsWith("jar:file://") && jar > 0)
                return url.Substring(11, jar - 11) + "/" + url.Substring(jar + 9);
            if (url.StartsWith("file://"))
                return url.Substring(7);
            throw new ArgumentException("unsupported URL " + url);
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return m_done; }
        }

        bool IYieldWait.keepWaiting
        {
            get { return !m_done; }
        }

        public float progress
        {
            get { return m_done ? 1f : m_length > 0 ? (float)Interlocked.Read(ref m_read) / m_length : 0f; }
        }

        public string error
        {
            get { return m_done ? m_error : null; }
        }

        public byte[] bytes
        {
            get { return m_done && m_bytes != null ? m_bytes : new byte[0]; }
        }

        public Texture2D texture
        {
            get { return AssetFormat.Image("", bytes); }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (m_bundle == null && m_done && m_error == null)
                    m_bundle = AssetBundle.FromBytes(m_bytes);
                return m_bundle;
            }
        }

        public AudioClip GetAudioClip(bool threeD)
        {
            // The threeD argument is ignored, and the clip is built only from the URL's file name,
            // never from the downloaded bytes, unlike Unity, which makes the clip from the
            // downloaded audio data.
            return m_done && m_error == null ? (AudioClip)AssetFormat.Blank(typeof(AudioClip), Path.GetFileNameWithoutExtension(url)) : null;
        }

        public void Dispose()
        {
            m_cancel.Cancel();
        }
    }
}
