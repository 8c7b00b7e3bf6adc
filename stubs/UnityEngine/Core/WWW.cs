// Stand-in for the Unity engine (UnityEngine.WWW): file:// read at once, http(s):// fetched by HttpClient; waited on as a yield instruction.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<byte[]> task;
        byte[] data;
        string err;
        bool finished;

        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile) { data = File.ReadAllBytes(uri.LocalPath); finished = true; }
                else if (uri.Scheme == "http" || uri.Scheme == "https")
                    task = postData == null ? http.GetByteArrayAsync(uri)
                        : Task.Run(async () => await (await http.PostAsync(uri, new ByteArrayContent(postData))).EnsureSuccessStatusCode().Content.ReadAsByteArrayAsync());
                else { err = "Unsupported URL"; finished = true; }
            }
            catch (Exception e) { err = e.Message; finished = true; }
        }

        void Poll()
        {
            if (finished || task == null || !task.IsCompleted) return;
            finished = true;
            if (task.IsCompletedSuccessfully) data = task.Result;
            else err = task.Exception?.GetBaseException().Message ?? "Request cancelled";
        }

        public string url { get; }
        public bool isDone { get { Poll(); return finished; } }
        /// <summary>
        /// Progress here is only 0 or 1, while Unity reports fractional download progress.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public override bool keepWaiting => !isDone;
        public string error { get { Poll(); return err; } }
        public byte[] bytes { get { Poll(); return data ?? new byte[0]; } }
        public string text
        {
            get
            {
                var b = bytes;
                bool bom = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF;
                return bom ? Encoding.UTF8.GetString(b, 3, b.Length - 3) : Encoding.UTF8.GetString(b);
            }
        }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public AssetBundle assetBundle => AssetBundle.LoadFromMemory(bytes);
        public void LoadImageIntoTexture(Texture2D tex) => tex?.LoadImage(bytes);
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
        /// <summary>
        /// Empty here, while Unity's Dispose aborts the request and frees its resources.
        /// </summary>
        public void Dispose() { }
    }
}
