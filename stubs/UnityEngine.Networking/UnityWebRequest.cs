// Stand-in for the Unity engine: UnityEngine.Networking. Nothing is sent anywhere (the host sees each request as it goes): every request ends,
// on the next frame, with a connection error.
using System;
namespace UnityEngine.Networking
{
    public class CertificateHandler : IDisposable
    {
        protected virtual bool ValidateCertificate(byte[] certificateData) => false;
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public string url { get; set; }
        public CertificateHandler certificateHandler { get; set; }
        public Result result { get; private set; }
        public string error { get; private set; }

        public UploadHandler uploadHandler { get; set; }

        public static UnityWebRequest Post(string uri, WWWForm formData) =>
            new UnityWebRequest { url = uri, uploadHandler = new UploadHandler { data = formData.data } };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            EngineHost.Sent(this);
            return AsyncOperation.Queue(new UnityWebRequestAsyncOperation { webRequest = this }, op =>
            {
                result = Result.ConnectionError;
                error = "Cannot connect to destination host";
                return true;
            });
        }
        public void Dispose() { }
    }

    // The body a request uploads.
    public class UploadHandler
    {
        public byte[] data { get; internal set; }
    }
}
