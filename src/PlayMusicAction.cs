/*
 * Graph action that plays a NamedAudio track, optionally from a random point.
 */
using XNode;

[CreateNodeMenu("Actions/Audio/Play Music")]
public class PlayMusicAction : ActionNode
{
	public NamedAudio musicClip;

	public bool startAtRandomPoint;

	public override void ExecuteAction()
	{
		ManagerSingleton<SoundManager>.get.PlayNamedAudio(musicClip, startAtRandomPoint);
	}
}
