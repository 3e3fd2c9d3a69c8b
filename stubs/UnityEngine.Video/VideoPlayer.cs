// Stand-in for the Unity engine: VideoPlayer. No video decoder is present, so preparing or playing reports an error.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public string url;
        public event EventHandler prepareCompleted;
        public event ErrorEventHandler errorReceived;

        public bool isPlaying => false;

        public void Prepare() => Fail();
        public void Play() => Fail();
        public void Stop() { }

        private void Fail()
        {
            errorReceived?.Invoke(this, "Cannot decode video " + (string.IsNullOrEmpty(url) ? name : url) + ": no video decoder in this runtime");
        }
    }
}
