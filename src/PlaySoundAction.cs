/*
 * Graph action that plays a sound by name after a time delay.
 */
using XNode;

[CreateNodeMenu("Actions/Audio/Play Sound")]
public class PlaySoundAction : ActionNode
{
	public string audioName;

	public float timeDelay;

	public override void ExecuteAction()
	{
		ManagerSingleton<SoundManager>.get.PlaySound(audioName, timeDelay);
	}
}
