// Stand-in for the Unity engine: UnityWebRequest, over HttpClient. The request runs in the background;
// its result (and isDone) appears at the start of a later frame, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbCREATE = "CREATE";
        public const string kHttpVerbDELETE = "DELETE";

        static readonly HttpClient client = new HttpClient();
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> responseHeaders;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public Result result { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        public float downloadProgress => isDone ? 1f : 0f;
        public float uploadProgress => isDone ? 1f : 0f;
        public bool chunkedTransfer { get; set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest Put(string uri, string bodyData) => new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(bodyData)));

        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData)));
            r.uploadHandler.contentType = contentType;
            return r;
        }

        public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;
        public string GetRequestHeader(string name) => requestHeaders.TryGetValue(name, out string v) ? v : null;
        public string GetResponseHeader(string name) => responseHeaders != null && responseHeaders.TryGetValue(name, out string v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => responseHeaders;

        [Obsolete("Use SendWebRequest")]
        public AsyncOperation Send() => SendWebRequest();

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            Task.Run(() => Run(op));
            return op;
        }

        async Task Run(UnityWebRequestAsyncOperation op)
        {
            long code = 0;
            string err = null;
            byte[] body = null;
            Result res;
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                var msg = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler?.data != null)
                {
                    msg.Content = new ByteArrayContent(uploadHandler.data);
                    msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType ?? "application/octet-stream");
                }
                foreach (var h in requestHeaders)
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
                using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancel.Token);
                if (timeout > 0)
                {
                    cts.CancelAfter(TimeSpan.FromSeconds(timeout));
                }
                using HttpResponseMessage response = await client.SendAsync(msg, cts.Token);
                code = (long)response.StatusCode;
                body = await response.Content.ReadAsByteArrayAsync();
                foreach (var h in response.Headers.Concat(response.Content.Headers))
                {
                    headers[h.Key] = string.Join(", ", h.Value);
                }
                res = code >= 400 ? Result.ProtocolError : Result.Success;
                if (code >= 400)
                {
                    err = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException)
            {
                res = Result.ConnectionError;
                err = cancel.IsCancellationRequested ? "Request aborted" : "Request timeout";
            }
            catch (Exception e)
            {
                res = Result.ConnectionError;
                err = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
            }
            Runtime.Post(() =>
            {
                responseCode = code;
                error = err;
                result = res;
                responseHeaders = headers;
                if (downloadHandler != null)
                {
                    downloadHandler.data = body;
                    downloadHandler.isDone = true;
                }
                isDone = true;
                op.Complete();
            });
        }

        public void Abort() => cancel.Cancel();
        public void Dispose() { }
    }
}
