namespace MelroTia.Dialogues
{
    public static class DialogueActor
    {
        public const YoutuberID None = YoutuberID.None;
    }
}
