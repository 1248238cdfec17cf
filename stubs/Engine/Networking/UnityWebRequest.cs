// Stand-in for the Unity engine: UnityWebRequest, over HttpClient. The request runs in the background;
// its result (and isDone) appears at the start of a later frame, as in Unity.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        [Obsolete("Use SendWebRequest")]
        public AsyncOperation Send() => SendWebRequest();

        public AsyncOperation SendWebRequest()
        {
            var op = new AsyncOperation();
            Task.Run(() => Run(op));
            return op;
        }

        async Task Run(AsyncOperation op)
        {
            long code = 0;
            string err = null;
            byte[] body = null;
            try
            {
                var msg = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler?.data != null)
                {
                    msg.Content = new ByteArrayContent(uploadHandler.data);
                    msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType ?? "application/octet-stream");
                }
                foreach (var h in headers)
                {
                    if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase) && msg.Content != null)
                    {
                        msg.Content.Headers.Remove(h.Key);
                        msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else
                    {
                        msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                using HttpResponseMessage response = await client.SendAsync(msg);
                code = (long)response.StatusCode;
                body = await response.Content.ReadAsByteArrayAsync();
                if (code >= 400)
                {
                    err = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                err = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
            }
            Runtime.Post(() =>
            {
                responseCode = code;
                error = err;
                isNetworkError = code == 0;
                isHttpError = code >= 400;
                if (downloadHandler != null)
                {
                    downloadHandler.data = body;
                }
                isDone = true;
                op.Complete();
            });
        }

        /// <summary>
        /// Dispose does nothing in this stub, whereas Unity's releases the request's native
        /// resources and, by default, its handlers.
        /// </summary>
        public void Dispose() { }
    }
}
