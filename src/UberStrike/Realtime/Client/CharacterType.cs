/*
 * Names the kinds of character that can take part in the game world.
 */
namespace UberStrike.Realtime.Client
{
    public enum CharacterType
    {
        Player,
        StoryNPC,
        RandomNPC,
        BrandDealer,
        Drone,
        TalentNPC
    }
}
