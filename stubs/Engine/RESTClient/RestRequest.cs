// Stand-in for the RESTClient package (Unity3dAzure RESTClient: http/RestRequest, IRestResponse,
// Method): a request over UnityWebRequest whose response is read once the request is done.
using System;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace RESTClient
{
    public enum Method { GET, POST, PATCH, DELETE, PUT }

    public interface IRestResponse<T>
    {
        bool IsError { get; }
        string ErrorMessage { get; }
        HttpStatusCode StatusCode { get; }
        string Content { get; }
    }

    class RestResponse<T> : IRestResponse<T>
    {
        public bool IsError { get; set; }
        public string ErrorMessage { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Content { get; set; }
    }

    public class RestRequest
    {
        public UnityWebRequest Request { get; private set; }

        public RestRequest(string url, Method method)
        {
            Request = new UnityWebRequest(url, method.ToString());
            Request.downloadHandler = new DownloadHandlerBuffer();
        }

        public void AddHeader(string key, string value)
        {
            Request.SetRequestHeader(key, value);
        }

        public void AddBody(string text, string contentType = "text/plain; charset=UTF-8")
        {
            Request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(text));
            Request.uploadHandler.contentType = contentType;
        }

        /// <summary>Reports the finished request to callback (network failure or HTTP status 400+ is an error).</summary>
        public IRestResponse<T> GetText<T>(Action<IRestResponse<T>> callback = null)
        {
            var response = new RestResponse<T>
            {
                StatusCode = (HttpStatusCode)Request.responseCode,
                Content = Request.downloadHandler != null ? Request.downloadHandler.text : null
            };
            if (Request.isNetworkError)
            {
                response.IsError = true;
                response.ErrorMessage = "Request error: " + Request.error;
            }
            else if (Request.isHttpError)
            {
                response.IsError = true;
                response.ErrorMessage = "Request failed: " + Request.error;
            }
            callback?.Invoke(response);
            return response;
        }
    }
}
