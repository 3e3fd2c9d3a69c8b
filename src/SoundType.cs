// Sounds the code plays by name through SoundManager.PlaySound.
public enum SoundType
{
    onSelectableClick
}
