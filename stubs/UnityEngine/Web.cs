// Stand-in for the Unity engine: WWW (a real HTTP request, its host replaced by UNITY_WWW_HOST so no outside host is
// ever called), and Ping, Network and the Android bridge, which answer "not available" here.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Task _request;
        private byte[] _bytes = new byte[0];
        private string _error;
        private volatile bool _isDone;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>();
            _request = Send(LocalUrl(url), postData, headers);
        }

        // The URL with its host replaced by the UNITY_WWW_HOST setting (default 127.0.0.1); a local file path stays.
        internal static string LocalUrl(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https")) return url;
            var host = Environment.GetEnvironmentVariable("UNITY_WWW_HOST");
            var builder = new UriBuilder(uri) { Host = string.IsNullOrEmpty(host) ? "127.0.0.1" : host };
            return builder.Uri.ToString();
        }

        private async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri;
                if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile)
                {
                    _bytes = await System.IO.File.ReadAllBytesAsync(uri.LocalPath);
                    return;
                }
                using (var message = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url))
                {
                    if (postData != null)
                    {
                        message.Content = new ByteArrayContent(postData);
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    if (headers != null)
                    {
                        foreach (var h in headers)
                        {
                            if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                            {
                                message.Content.Headers.Remove(h.Key);
                                message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                        }
                    }
                    using (var response = await _client.SendAsync(message))
                    {
                        _bytes = await response.Content.ReadAsByteArrayAsync();
                        foreach (var h in response.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                        foreach (var h in response.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                        if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                _error = e.GetBaseException().Message;
            }
            finally
            {
                _isDone = true;
            }
        }

        public string url { get; private set; }
        public bool isDone { get { return _isDone; } }
        /// <summary>
        /// Progress jumps from 0 straight to 1 here, while Unity's WWW reports the fraction
        /// downloaded so far.
        /// </summary>
        public float progress { get { return _isDone ? 1f : 0f; } }
        public string error { get { return _isDone ? _error : null; } }
        public byte[] bytes { get { return _isDone ? _bytes : new byte[0]; } }
        public string text { get { return _isDone ? Encoding.UTF8.GetString(_bytes) : ""; } }
        public string data { get { return text; } }
        public Dictionary<string, string> responseHeaders { get; private set; }
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        /// <summary>
        /// Gives a fresh 2x2 texture named after the URL whatever was downloaded, while Unity's WWW
        /// decodes the response bytes as an image.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(2, 2) { name = url }; } }
        public AudioClip audioClip { get { return new AudioClip { name = url }; } }
        public AssetBundle assetBundle { get { return _isDone && _error == null ? AssetBundle.Named(url) : null; } }

        public override bool keepWaiting { get { return !_isDone; } }

        /// <summary>
        /// Leaves the texture unchanged, while Unity's WWW loads the downloaded image into it.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D tex) { }

        public void Dispose() { }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }

        /// <summary>
        /// No cache here: version and crc are ignored and every call downloads anew, unlike Unity,
        /// which keeps the asset bundle cached by version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }
    }

    // ICMP ping is not available here: it finishes at once with no time (-1), as a failed ping does.
    public sealed class Ping
    {
        public Ping(string address) { ip = address; }

        public string ip { get; private set; }
        public bool isDone { get { return true; } }
        public int time { get { return -1; } }
        public void DestroyPing() { }
    }

    public struct NetworkPlayer
    {
        /// <summary>
        /// Always the loopback address here, while Unity reports the machine's own address.
        /// </summary>
        public string ipAddress { get { return "127.0.0.1"; } }
    }

    public static class Network
    {
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
    }

    // The Android bridge: no Java here, every call answers the type's default.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }

        protected string ClassName { get; private set; }

        public void Call(string methodName, params object[] args) { }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
