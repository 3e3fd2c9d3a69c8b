/*
 * Carries one change set: a status-changed flag plus follower and view deltas.
 */
namespace DB
{
    public struct VideoDataChanges
    {
        public bool statusChanged;
        public int followersDelta;
        public int viewsDelta;

        /// <summary>
        /// Copies all three fields, because a struct constructor must assign every field before it
        /// returns.
        /// </summary>
        public VideoDataChanges(VideoDataChanges other)
        {
            followersDelta = other.followersDelta;
            viewsDelta = other.viewsDelta;
            statusChanged  = other.statusChanged;
        }
    }
}
