// Stand-in for Unity's UnityEngine.Networking web requests: real HTTP through HttpClient on a background task, finished on the player's thread; file:// addresses read from disk.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Unlike Unity's UnityWebRequest, requests here have no upload handler, custom request headers
    /// or separate HTTP error flag; a status of 400 or more sets error but leaves isNetworkError
    /// false.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        private byte[] _body;
        private string _contentType;

        public string url { get; set; }
        public string method { get; set; } = "GET";
        /// <summary>Seconds; 0 means no limit.</summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string url)
        {
            return new UnityWebRequest(url) { downloadHandler = new DownloadHandler() };
        }

        public static UnityWebRequest Post(string url, WWWForm form)
        {
            return new UnityWebRequest(url)
            {
                method = "POST", downloadHandler = new DownloadHandler(), _body = form.data, _contentType = form.headers["Content-Type"]
            };
        }

        public static UnityWebRequest Post(string url, Dictionary<string, string> formFields)
        {
            var form = new WWWForm();
            foreach (var p in formFields)
            {
                form.AddField(p.Key, p.Value);
            }
            return Post(url, form);
        }

        /// <summary>
        /// A file:// address reads the file. Offline (Application.internetReachability) other addresses fail at once as a network error.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Sending the same request again starts another send here, while Unity throws.
            var op = new UnityWebRequestAsyncOperation(this);
            if (url.StartsWith("file://"))
            {
                string path = new Uri(url).LocalPath;
                byte[] bytes = File.Exists(path) ? File.ReadAllBytes(path) : null;
                Player.Post(() => Finish(op, 0, bytes, bytes == null ? "Cannot connect to destination host" : null, bytes == null));
                return op;
            }
            // Unity's requests do not consult internetReachability; here it alone decides this
            // failure.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Player.Post(() => Finish(op, 0, null, "Cannot resolve destination host", true));
                return op;
            }
            Task.Run(async () =>
            {
                long code = 0;
                byte[] bytes = null;
                string err = null;
                bool netError = false;
                try
                {
                    using var cts = new CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : Timeout.InfiniteTimeSpan);
                    using var msg = new HttpRequestMessage(new HttpMethod(method), url);
                    if (_body != null)
                    {
                        msg.Content = new ByteArrayContent(_body);
                        msg.Content.Headers.TryAddWithoutValidation("Content-Type", _contentType);
                    }
                    using var resp = await Client.SendAsync(msg, cts.Token);
                    code = (long)resp.StatusCode;
                    bytes = await resp.Content.ReadAsByteArrayAsync(cts.Token);
                    if (code >= 400)
                    {
                        err = $"HTTP/1.1 {code} {resp.ReasonPhrase}";
                    }
                }
                catch (OperationCanceledException)
                {
                    err = "Request timeout";
                    netError = true;
                }
                catch (Exception e)
                {
                    err = "Cannot connect to destination host: " + e.Message;
                    netError = true;
                }
                Player.Post(() => Finish(op, code, bytes, err, netError));
            });
            return op;
        }

        /// <summary>
        /// Releases the download handler with the request, as Unity does.
        /// </summary>
        public void Dispose()
        {
            downloadHandler = null;
        }

        private void Finish(UnityWebRequestAsyncOperation op, long code, byte[] bytes, string err, bool netError)
        {
            responseCode = code;
            error = err;
            isNetworkError = netError;
            downloadHandler?.Receive(bytes ?? Array.Empty<byte>());
            op.Complete();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);

        internal void Receive(byte[] bytes)
        {
            data = bytes;
        }
    }

    /// <summary>
    /// Keeps the bytes; a PNG's become a texture of its size (its pixels are not drawn), anything else a blank placeholder.
    /// </summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D _texture;

        /// <summary>
        /// The readable argument is ignored; in Unity it decides whether the texture's pixels stay
        /// readable on the CPU.
        /// </summary>
        public DownloadHandlerTexture(bool readable)
        {
        }

        public Texture2D texture => _texture ??= data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G'
            ? new Texture2D(BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20)))
            : new Texture2D(256, 256);
    }
}
