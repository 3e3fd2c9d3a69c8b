// Stand-in for the Unity engine: UnityEngine.Networking. Nothing is sent anywhere: every request ends, on the next frame, with a connection error.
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

        public static UnityWebRequest Post(string uri, WWWForm formData) =>
            new UnityWebRequest { url = uri };

        public UnityWebRequestAsyncOperation SendWebRequest() =>
            AsyncOperation.Queue(new UnityWebRequestAsyncOperation { webRequest = this }, op =>
            {
                result = Result.ConnectionError;
                error = "Cannot connect to destination host";
                return true;
            });
        public void Dispose() { }
    }
}
