/*
 * Names the kinds of challenge, with None as the default value.
 */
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
