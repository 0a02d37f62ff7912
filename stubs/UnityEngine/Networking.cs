// Stand-in for the Unity engine's web requests (UnityEngine.Networking), written for this project:
// a request is sent through HttpClient, and its certificate handler decides https certificates.
using System;
using System.Net.Http;
using System.Net.Security;

namespace UnityEngine.Networking
{
    public class CertificateHandler
    {
        protected internal virtual bool ValidateCertificate(byte[] certificateData)
        {
            return false;
        }
    }

    public class UploadHandlerRaw
    {
        internal readonly byte[] data;

        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandlerBuffer
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
            isDone = true;
        }
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Unity's enum also has InProgress and DataProcessingError; a request here only ends in
        /// one of these three.
        /// </summary>
        public enum Result { Success, ConnectionError, ProtocolError }

        public UploadHandlerRaw uploadHandler;
        public DownloadHandlerBuffer downloadHandler;
        public CertificateHandler certificateHandler;
        public Result result { get; private set; }
        public string error { get; private set; }
        readonly HttpRequestMessage message;

        public UnityWebRequest(string url, string method)
        {
            message = new HttpRequestMessage(new HttpMethod(method), url);
        }

        public void SetRequestHeader(string name, string value)
        {
            if (!message.Headers.TryAddWithoutValidation(name, value))
                contentType = value;
        }

        string contentType = "application/json";

        /// <summary>
        /// Runs the whole request before it returns, so the operation is done by the next frame.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var handler = new HttpClientHandler();
            handler.ServerCertificateCustomValidationCallback = (m, certificate, chain, errors) =>
                certificateHandler != null ? certificateHandler.ValidateCertificate(certificate.RawData) : errors == SslPolicyErrors.None;
            using var client = new HttpClient(handler);
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
                message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            try
            {
                using HttpResponseMessage response = client.Send(message);
                if (downloadHandler != null)
                    downloadHandler.text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                if (result != Result.Success)
                    error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (HttpRequestException e)
            {
                // A refused certificate or a failed connection lands here with the inner
                // exception's message, not the fixed error texts Unity gives.
                result = Result.ConnectionError;
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose()
        {
            message.Dispose();
        }
    }
}
