// Stand-in for the engine's web requests and download handlers, written for this project.
// A request downloads on its own thread (HttpClient, or the file itself for file:// URLs); responseCode is set from
// that thread when the response arrives, and the operation a coroutine yields on is marked done by Engine.Frame
// (Pump) at the start of the first frame after the download finished.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient();
        static readonly ConcurrentQueue<UnityWebRequest> s_finished = new ConcurrentQueue<UnityWebRequest>();

        static UnityWebRequest() { Engine.ResetHooks += () => s_finished.Clear(); }

        readonly string m_url;
        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        UnityWebRequestAsyncOperation m_op;
        long m_responseCode = -1, m_received, m_total = -1;
        volatile bool m_done, m_networkError;
        volatile string m_error;

        internal UnityWebRequest(string url, DownloadHandler handler)
        {
            m_url = url;
            downloadHandler = handler;
            handler.m_request = this;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, new DownloadHandlerBuffer()); }

        /// <summary>
        /// The version and crc arguments are ignored in this stub, unlike Unity, which checks a
        /// nonzero crc against the downloaded bundle and uses version for its bundle cache.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint version = 0, uint crc = 0)
        {
            return new UnityWebRequest(uri, new DownloadHandlerAssetBundle());
        }

        public DownloadHandler downloadHandler { get; }

        /// <summary>-1 until the response arrives (0 when the connection failed); written by the downloading thread.</summary>
        public long responseCode => Interlocked.Read(ref m_responseCode);

        public bool isDone => m_done;

        public bool isNetworkError => m_networkError;

        public bool isHttpError => responseCode >= 400;

        public string error => m_error;

        public ulong downloadedBytes => (ulong)Interlocked.Read(ref m_received);

        public float downloadProgress
        {
            get
            {
                if (m_done) return 1f;
                long total = Interlocked.Read(ref m_total);
                return total > 0 ? (float)Interlocked.Read(ref m_received) / total : 0f;
            }
        }

        public UnityWebRequestAsyncOperation Send()
        {
            // A second call returns the same operation and starts no second download, unlike
            // Unity, which throws when a request that was already sent is sent again.
            if (m_op != null) return m_op;
            m_op = new UnityWebRequestAsyncOperation();
            new Thread(Download) { IsBackground = true, Name = "UnityWebRequest " + m_url }.Start();
            return m_op;
        }

        public void Dispose() { m_cancel.Cancel(); }

        /// <summary>Called by Engine.Frame: marks the operations of finished downloads done, on the main thread.</summary>
        internal static void Pump()
        {
            while (s_finished.TryDequeue(out UnityWebRequest r)) r.m_op.isDone = true;
        }

        /// <summary>The last part of the URL path, unescaped (the name a downloaded bundle gets).</summary>
        internal string FileName()
        {
            try { return Path.GetFileName(Uri.UnescapeDataString(new Uri(m_url).AbsolutePath)); }
            catch (UriFormatException) { return ""; }
        }

        internal bool Succeeded => m_done && !m_networkError && responseCode < 400;

        void Download()
        {
            var body = new MemoryStream();
            try
            {
                var uri = new Uri(m_url);
                if (uri.IsFile)
                {
                    using (FileStream stream = File.OpenRead(uri.LocalPath))
                    {
                        Interlocked.Exchange(ref m_total, stream.Length);
                        Interlocked.Exchange(ref m_responseCode, 200);
                        Copy(stream, body);
                    }
                }
                else if (uri.Host != "127.0.0.1" && uri.Host != "localhost" && uri.Host != "[::1]")
                {
                    // The stand-in reaches only this machine: other hosts fail at once, with no connection or DNS look-up.
                    m_error = "Cannot resolve destination host";
                    m_networkError = true;
                    Interlocked.Exchange(ref m_responseCode, 0);
                }
                else
                {
                    using (var request = new HttpRequestMessage(HttpMethod.Get, uri))
                    using (HttpResponseMessage response = s_client.Send(request, HttpCompletionOption.ResponseHeadersRead, m_cancel.Token))
                    {
                        int code = (int)response.StatusCode;
                        Interlocked.Exchange(ref m_total, response.Content.Headers.ContentLength ?? -1);
                        if (code >= 400) m_error = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                        Interlocked.Exchange(ref m_responseCode, code);
                        using (Stream stream = response.Content.ReadAsStream(m_cancel.Token)) Copy(stream, body);
                    }
                }
            }
            catch (Exception e)
            {
                m_error = e is FileNotFoundException || e is DirectoryNotFoundException || e is HttpRequestException
                    ? "Cannot connect to destination host (" + e.Message + ")"
                    : e.Message;
                m_networkError = true;
                Interlocked.CompareExchange(ref m_responseCode, 0, -1);
            }
            downloadHandler.m_data = body.ToArray();
            m_done = true;
            s_finished.Enqueue(this);
        }

        void Copy(Stream from, MemoryStream to)
        {
            var buffer = new byte[16384];
            int n;
            while ((n = from.Read(buffer, 0, buffer.Length)) > 0)
            {
                m_cancel.Token.ThrowIfCancellationRequested();
                to.Write(buffer, 0, n);
                Interlocked.Add(ref m_received, n);
                m_op.progress = downloadProgress;
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() { }
    }

    public class DownloadHandler
    {
        internal UnityWebRequest m_request;
        internal volatile byte[] m_data;

        internal DownloadHandler() { }

        /// <summary>The downloaded bytes; null until the download finished.</summary>
        public byte[] data => m_data;

        public string text => m_data == null ? null : Encoding.UTF8.GetString(m_data);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        AssetBundle m_bundle;

        /// <summary>The bundle read from the downloaded zip; null while downloading, after a failure or for other data.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (m_bundle is null && m_request.Succeeded) m_bundle = AssetBundle.FromZip(m_request.FileName(), m_data);
                return m_bundle;
            }
        }

        public static AssetBundle GetContent(UnityWebRequest www) { return ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle; }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_texture;

        public static Texture2D GetContent(UnityWebRequest www)
        {
            var handler = (DownloadHandlerTexture)www.downloadHandler;
            if (handler.m_texture is null && www.Succeeded)
            {
                var texture = new Texture2D(2, 2);
                if (texture.LoadImage(handler.m_data)) handler.m_texture = texture;
            }
            return handler.m_texture;
        }
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        AudioClip m_clip;

        public static AudioClip GetContent(UnityWebRequest www)
        {
            var handler = (DownloadHandlerAudioClip)www.downloadHandler;
            if (handler.m_clip is null && www.Succeeded)
                handler.m_clip = MakeClip(Path.GetFileNameWithoutExtension(www.FileName()), handler.m_data);
            return handler.m_clip;
        }

        // A WAV file gives its channels, rate and sample frames; any other data is taken as 16-bit mono at 44100 Hz.
        static AudioClip MakeClip(string name, byte[] bytes)
        {
            int channels = 1, frequency = 44100, samples = bytes.Length / 2;
            if (bytes.Length >= 12 && Encoding.ASCII.GetString(bytes, 0, 4) == "RIFF" && Encoding.ASCII.GetString(bytes, 8, 4) == "WAVE")
            {
                int blockAlign = 2;
                for (int pos = 12; pos + 8 <= bytes.Length;)
                {
                    string id = Encoding.ASCII.GetString(bytes, pos, 4);
                    int size = BitConverter.ToInt32(bytes, pos + 4);
                    if (id == "fmt " && pos + 24 <= bytes.Length)
                    {
                        channels = BitConverter.ToInt16(bytes, pos + 10);
                        frequency = BitConverter.ToInt32(bytes, pos + 12);
                        blockAlign = BitConverter.ToInt16(bytes, pos + 20);
                    }
                    else if (id == "data")
                    {
                        samples = Math.Min(size, bytes.Length - pos - 8) / Math.Max(1, blockAlign);
                        break;
                    }
                    pos += 8 + size + (size & 1);
                }
            }
            // The clip gets a length but no sample data in this stub, unlike Unity, which decodes
            // the downloaded audio into the clip.
            return AudioClip.Create(name, samples, channels, frequency, false);
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, new DownloadHandlerTexture()); }
    }

    public static class UnityWebRequestMultimedia
    {
        /// <summary>
        /// The audioType argument is ignored in this stub, so data is read only as WAV or raw
        /// bytes, unlike Unity, which decodes the download by the given type.
        /// </summary>
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) { return new UnityWebRequest(uri, new DownloadHandlerAudioClip()); }
    }
}
