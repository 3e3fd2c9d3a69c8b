/*
 * Names the kinds of character that can take part in the game world.
 */
    public enum CharacterType
    {
        Player,
        StoryNPC,
        RandomNPC,
        BrandDealer,
        Drone,
        TalentNPC
    }
