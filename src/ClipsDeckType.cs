/*
 * Names the clip decks by difficulty (easy, normal, hard) within tiers 1 to 3, with None as the
 * default.
 */
    public enum ClipsDeckType
    {
        None,
        easy_tier1,
        normal_tier1,
        hard_tier1,
        easy_tier2,
        normal_tier2,
        hard_tier2,
        easy_tier3,
        normal_tier3,
        hard_tier3
    }
