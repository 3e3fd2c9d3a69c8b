/*
 * Names the kinds of challenge, with None as the default value.
 */
namespace UEngineNavMesh
{
    public enum ChallengeType
    {
        None,
        Photo,
        PhotoTrend,
        BuyItems,
        RecordVideo,
        RecordVideoTrend,
        UploadVideo,
        UploadVideoTrend,
        TalkWith,
        Gift
    }
}
