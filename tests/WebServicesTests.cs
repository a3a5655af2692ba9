/*
 * Runs the web-service and asset-bundle code against a local HttpListener that serves in-memory
 * byte arrays by path, answers 404 for anything else and counts every request. The constructor
 * picks a free loopback port and starts the listener on a background loop. It also registers a
 * WebEnvironment whose API and CDN URLs both point at that listener. Each test registers files
 * with Serve, starts a download, then calls Pump to step engine frames until a condition holds,
 * and then checks results, callbacks, the Debug log and the request count. Zip, Png and Wav build
 * small valid payloads in memory, and Dispose closes the listener, which ends the serve loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Quadanor.Core.Bridge;
using Quadanor.Core.BundleBuilder;
using Quadanor.Core.WebServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class WebServicesTests : EngineTest
    {
        readonly HttpListener m_server = new HttpListener();
        /// <summary>
        /// Maps a request path without its leading slash to the response body; it is locked because
        /// tests and callbacks add entries while the serve loop reads it.
        /// </summary>
        readonly Dictionary<string, byte[]> m_files = new Dictionary<string, byte[]>();
        readonly string m_url;
        /// <summary>
        /// Incremented with Interlocked on the listener thread and read by tests on the engine
        /// thread; 404 responses count too.
        /// </summary>
        int m_requests;

        public WebServicesTests()
        {
            // Binding to port 0 lets the OS choose a free port; the probe is stopped at once so
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            m_url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            m_server.Prefixes.Add(m_url);
            m_server.Start();
            Task.Run(Serve);
            var env = ScriptableObject.CreateInstance<WebEnvironment>();
            env.ApiUrl = env.CdnUrl = m_url;
            // Registered under this name so code that loads the WebEnvironment resource sends its
            // API and CDN requests to the local server.
            Resources.Register("WebEnvironment", env);
            // Cleared so Log only holds messages from the test that follows.
            Debug.Messages.Clear();
        }

        public override void Dispose()
        {
            // Closing makes the pending GetContextAsync throw, which the serve loop treats as its
            // signal to return.
            m_server.Close();
            base.Dispose();
        }

        async Task Serve()
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = await m_server.GetContextAsync(); }
                catch (ObjectDisposedException) { return; }
                catch (HttpListenerException) { return; }
                Interlocked.Increment(ref m_requests);
                // The URL path "/cards" becomes the key "cards"; an unknown key gets status 404
                // and an empty body.
                lock (m_files)
                    if (m_files.TryGetValue(c.Request.Url.AbsolutePath.Substring(1), out byte[] body))
                        c.Response.OutputStream.Write(body);
                    else
                        c.Response.StatusCode = 404;
                // Closing the response completes it for the client.
                c.Response.Close();
            }
        }

        void Serve(string path, byte[] body) { lock (m_files) m_files[path] = body; }

        /// <summary>
        /// Sleeping 1 ms per frame gives the network threads time to progress, so the default 3000
        /// frames span at least about 3 seconds; it returns RunUntil's result, which the tests
        /// assert.
        /// </summary>
        static bool Pump(Func<bool> done, int frames = 3000)
        {
            return Engine.RunUntil(() => { Thread.Sleep(1); return done(); }, frames);
        }

        /// <summary>
        /// A snapshot of the logged message texts at the time of reading.
        /// </summary>
        static List<string> Log => Debug.Messages.Select(m => m.message).ToList();

        /// <summary>
        /// Arguments alternate entry name and UTF-8 text, so Zip("A.txt", "a", "B.txt", "b") gives
        /// two entries. The archive is disposed before ToArray so its central directory is written,
        /// and leaveOpen keeps the stream available for that read.
        /// </summary>
        static byte[] Zip(params string[] namesAndTexts)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                for (int i = 0; i < namesAndTexts.Length; i += 2)
                    using (Stream s = zip.CreateEntry(namesAndTexts[i]).Open())
                        s.Write(Encoding.UTF8.GetBytes(namesAndTexts[i + 1]));
            return ms.ToArray();
        }

        /// <summary>
        /// Builds a 2 by 1 pixel, 8-bit RGB PNG: the signature, IHDR, one zlib-compressed IDAT and
        /// IEND.
        /// </summary>
        static byte[] Png()
        {
            var png = new BinaryWriter(new MemoryStream());
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            // Each chunk is a big-endian length, then type and data, then a CRC-32 over type and
            // data, computed bitwise with the reflected polynomial that PNG uses.
            void Chunk(string type, byte[] data)
            {
                byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
                uint crc = ~0u;
                foreach (byte b in typed)
                {
                    crc ^= b;
                    // For each bit, shift right and XOR in the polynomial only when the low bit
                    // was 1; (0u - bit) turns that bit into an all-ones or all-zero mask.
                    for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (0u - (crc & 1)));
                }
                png.Write(BigEndian((uint)data.Length));
                png.Write(typed);
                png.Write(BigEndian(~crc));
            }
            // IHDR fields: width 2, height 1, bit depth 8, color type 2 (RGB), then compression,
            // filter and interlace, all 0.
            Chunk("IHDR", BigEndian(2).Concat(BigEndian(1)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            var pixels = new MemoryStream();
            // The single scanline is one filter byte plus 3 bytes for each of the 2 pixels, 7
            // bytes in all; PNG expects the zlib wrapper, which ZLibStream adds.
            using (var z = new ZLibStream(pixels, CompressionLevel.Optimal, true)) z.Write(new byte[] { 0, 255, 0, 0, 0, 0, 255 });
            Chunk("IDAT", pixels.ToArray());
            Chunk("IEND", new byte[0]);
            return ((MemoryStream)png.BaseStream).ToArray();
        }

        /// <summary>
        /// Reverses the bytes from BitConverter, turning little-endian output into the big-endian
        /// order PNG stores.
        /// </summary>
        static byte[] BigEndian(uint v) { return BitConverter.GetBytes(v).Reverse().ToArray(); }

        /// <summary>
        /// Builds a silent mono 16-bit PCM WAV at 8000 Hz where frames is the sample count, so data
        /// is frames * 2 bytes and the RIFF size is 36 header bytes plus that; Wav(800) gives 1600
        /// data bytes, or 0.1 seconds.
        /// </summary>
        static byte[] Wav(int frames)
        {
            var w = new BinaryWriter(new MemoryStream());
            w.Write("RIFF"u8); w.Write(36 + frames * 2); w.Write("WAVEfmt "u8); w.Write(16);
            // Format 1 (PCM), 1 channel, 8000 Hz, byte rate 16000 = 8000 * 2, block align 2, 16
            // bits per sample.
            w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            w.Write("data"u8); w.Write(frames * 2); w.Write(new byte[frames * 2]);
            return ((MemoryStream)w.BaseStream).ToArray();
        }

        [Fact]
        public void BundleIsDownloadedOnceCachedUnloadedOrNullOnFailure()
        {
            Serve("cards", Zip("Cards/Ace.txt", "ace"));
            var got = new List<AssetBundle>();
            AssetBundleManager.GetAssetBundle("cards", 3, (name, bundle) => got.Add(bundle));
            Assert.True(Pump(() => got.Count == 1));
            // The bundle's asset names come back lowercased.
            Assert.Equal(new[] { "cards/ace.txt" }, got[0].GetAllAssetNames());

            // A second request for a loaded bundle is answered from the cache: the same object
            // comes back and the request count stays at one.
            AssetBundleManager.GetAssetBundle("cards", 3, (name, bundle) => got.Add(bundle));
            Assert.Same(got[0], got[1]);
            Assert.Equal(1, m_requests);

            // Unloading with true destroys the bundle, so the earlier reference compares equal to
            // null and the next request downloads again.
            AssetBundleManager.Unload("cards", 3, true);
            Assert.True(got[0] == null);
            AssetBundleManager.GetAssetBundle("cards", 3, (name, bundle) => got.Add(bundle));
            Assert.True(Pump(() => got.Count == 3));
            Assert.Equal(2, m_requests);
            Assert.Equal("ace", got[2].LoadAsset<TextAsset>("Ace").text);

            // A 404 reaches the callback as null and is the third request.
            AssetBundleManager.GetAssetBundle("missing", 1, (name, bundle) => got.Add(bundle));
            Assert.True(Pump(() => got.Count == 4));
            Assert.Null(got[3]);

            Serve("deck", Zip("Card.txt", "ace"));
            // Two requests issued before the first finishes share a single download: both get the
            // same bundle, and only the fourth request is made.
            AssetBundleManager.GetAssetBundle("deck", 1, (name, bundle) => got.Add(bundle));
            AssetBundleManager.GetAssetBundle("deck", 1, (name, bundle) => got.Add(bundle));
            Assert.True(Pump(() => got.Count == 6));
            Assert.NotNull(got[4]);
            Assert.Same(got[4], got[5]);
            Assert.Equal(4, m_requests);

            // The failed request for "late" must not stay cached: its callback serves the file and
            // asks again, and that nested request delivers a real bundle. The outer callback adds
            // nothing, so the count of 7 comes only from the nested one.
            AssetBundleManager.GetAssetBundle("late", 1, (name, bundle) =>
            {
                Serve("late", Zip("Card.txt", "ace"));
                AssetBundleManager.GetAssetBundle("late", 1, (n, b) => got.Add(b));
            });
            Assert.True(Pump(() => got.Count == 7));
            Assert.NotNull(got[6]);
        }

        [Fact]
        public void BundleDemosReadAssetsAndScenesFromBundles()
        {
            Serve("quadanor.riddlord.demo.scene", Zip("Scenes/Demo.unity", ""));
            Serve("quadanor.riddlord.demo.test", Zip("env.asset", "{\"$class\":\"Quadanor.Core.WebServices.WebEnvironment\",\"CdnUrl\":\"http://cdn.test/\"}"));
            // Pressing Space starts the demo; as the asserts show, it logs the WebEnvironment
            // loaded from the test bundle and switches to the Demo scene from the scene bundle.
            new GameObject("Demo").AddComponent<BundleBuilderDemo>();
            Input.PressKey(KeyCode.Space);
            Assert.True(Pump(() => Log.Contains("Test scriptable: http://cdn.test/") && SceneManager.GetActiveScene().name == "Demo"));
            Assert.Contains("Asset 1: env.asset", Log);

            // The bundle is written to StreamingAssets under a folder named after
            // Application.version, and Application.dataPath is pointed at DataPath, where the
            // verification component finds the bundle by BundleID.
            string folder = Path.Combine(DataPath, "StreamingAssets", Application.version);
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "com.q.verify"), Zip("Assets/Verify.unity", ""));
            Application.dataPath = DataPath;
            // Created inactive so BundleID is set before the component's enable-time code runs.
            var go = Inactive("Verification");
            go.AddComponent<BuildMachineBundleVerification>().BundleID = "com.q.verify";
            go.SetActive(true);
            Assert.True(Pump(() => SceneManager.GetActiveScene().name == "Verify"));
        }

        [Fact]
        public void BundleDownloadManagerLoadsTheBundleAndReportsProgress()
        {
            Serve("deck", Zip("Card.txt", "ace"));
            BundleDownloadManager manager = Bridge.GetInstance();
            Engine.Frame();
            // The private urlAssetBundle field is set by reflection to point the manager at the
            // local "deck" file.
            typeof(BundleDownloadManager).GetField("urlAssetBundle", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, m_url + "deck");
            // -1 is the reading before any download starts.
            Assert.Equal(-1, manager.Progress);

            manager.StartDownload();
            Assert.True(Pump(() => manager.IsDone));
            // After completion Progress reads 100 once and then -1 on the next read.
            Assert.Equal(100, manager.Progress);
            Assert.Equal(-1, manager.Progress);
            // Fetching an asset also leaves IsDone false afterwards.
            Assert.Equal("ace", manager.GetAsset<TextAsset>("Card").text);
            Assert.False(manager.IsDone);
        }

        [Fact]
        public void ContentLoaderGivesBundleScenesTexturesAndAudio()
        {
            Serve("menu", Zip("Card.txt", "ace", "Assets/Menu.unity", ""));
            Serve("a.png", Png());
            Serve("a.wav", Wav(800));
            var loader = new ContentLoader();
            // Each download is started by a Download call and then driven by the AsyncOperation
            // that RunProcess returns.
            loader.DownloadAsset(m_url + "menu");
            AsyncOperation op = loader.RunProcess();
            Assert.True(Pump(() => op.isDone));
            Assert.Equal(1f, loader.Progress);
            // Without a type argument, GetAsset gives the bundle's scene path.
            Assert.Equal("Assets/Menu.unity", loader.GetAsset());
            Assert.Equal("ace", loader.GetAsset<TextAsset>().text);

            Assert.True(loader.DownloadComponent<Texture2D>(m_url + "a.png"));
            op = loader.RunProcess();
            Assert.True(Pump(() => op.isDone));
            // The sizes match the payloads: Png is 2 by 1, and Wav(800) has 800 samples at 8000
            // Hz.
            Assert.Equal((2, 1), (loader.GetTexture.width, loader.GetTexture.height));

            Assert.True(loader.DownloadComponent<AudioClip>(m_url + "a.wav"));
            op = loader.RunProcess();
            Assert.True(Pump(() => op.isDone));
            Assert.Equal((800, 8000), (loader.GetAudioClip.samples, loader.GetAudioClip.frequency));
        }

        [Fact]
        public void SLoadBundleLogsAssetsFirstAssetAndScenePath()
        {
            Serve("deck", Zip("A_Card.png", "", "MaterialA.mat", "", "Deck.asset", "{\"$class\":\"soDeck\"}", "Assets/Table.unity", ""));
            Serve("board", Zip("Board.prefab", ""));
            // Adding the component starts a load of its own, which fails and logs an exception
            // beginning "Cannot connect to destination host".
            var loader = new GameObject("Loader").AddComponent<SLoadBundle>();
            Assert.True(Pump(() => Debug.Messages.Any(m => m.type == LogType.Exception)));
            Assert.Contains(Log, m => m.StartsWith("Cannot connect to destination host"));

            // Runs a private coroutine with the local URL and version 1, then pumps until the
            // expected message is logged.
            void Run(string routine, string file, string logged)
            {
                MethodInfo m = typeof(SLoadBundle).GetMethod(routine, BindingFlags.NonPublic | BindingFlags.Instance);
                loader.StartCoroutine((IEnumerator)m.Invoke(loader, new object[] { m_url + file, 1 }));
                Assert.True(Pump(() => Log.Contains(logged)));
            }
            Run("LoadingAsset", "deck", "Deck");
            // LoadingAsset logs each asset name without its extension, in the order the entries
            // were zipped.
            Assert.Equal(new[] { "A_Card", "MaterialA", "Deck" }, Log.TakeLast(3));
            Run("LoadingScene", "deck", "Assets/Table.unity");
            // LoadingBundleAsset logs the loaded object itself, hence the type suffix.
            Run("LoadingBundleAsset", "board", "Board (UnityEngine.GameObject)");
        }

        [Fact]
        public void TextAndAppDataReachEachCallbackOnce()
        {
            // The non-ASCII text checks that the body is decoded as UTF-8.
            Serve("greeting.txt", Encoding.UTF8.GetBytes("Grüße ✓"));
            Serve("GetAppData", Encoding.UTF8.GetBytes("{}"));
            var calls = new List<string>();
            // Two requests for the same file: only the second callback is expected to run, so
            // "replaced" must never appear.
            TextHandler.Request("greeting.txt", (name, text) => calls.Add("replaced"), null);
            TextHandler.Request("greeting.txt", (name, text) => calls.Add(name + ": " + text), null);
            ApiWrapper.RequestAppData(r => calls.Add("a " + r.GetType().Name));
            ApiWrapper.RequestAppData(r => calls.Add("b " + r.GetType().Name));
            Assert.True(Pump(() => m_requests == 4 && calls.Count == 3));
            // Extra frames give any late or duplicate callback a chance to fire before the results
            // are compared.
            Pump(() => false, 50);

            // Completion order is not fixed, so the results are compared sorted.
            Assert.Equal(new[] { "a AppDataResponse", "b AppDataResponse", "greeting.txt: Grüße ✓" }, calls.OrderBy(c => c, StringComparer.Ordinal));

            // A request made inside a callback finishes after the one already issued, so "c" comes
            // before "retry".
            ApiWrapper.RequestAppData(r => ApiWrapper.RequestAppData(r2 => calls.Add("retry")));
            ApiWrapper.RequestAppData(r => calls.Add("c"));
            Assert.True(Pump(() => calls.Count == 5));
            Assert.Equal(new[] { "c", "retry" }, calls.Skip(3));
        }

        [Fact]
        public void WebServicesDemoReportsTheUnreachableHost()
        {
            // The demo targets a host that cannot be resolved, so it fails with code 0 and nothing
            // reaches the local server.
            var go = Inactive("WebServicesDemo");
            go.AddComponent<WebServicesDemo>();
            go.SetActive(true);
            Assert.True(Pump(() => Log.Any(m => m.StartsWith("Name: Pepe"))));
            Assert.Contains("Cannot resolve destination host", Log);
            Assert.Contains(Log, m => m.StartsWith("Name: Pepe. Statud: Failed.") && m.EndsWith("Code: 0. DownBytes: 0"));
            Assert.Equal(0, m_requests);
        }
    }
}
