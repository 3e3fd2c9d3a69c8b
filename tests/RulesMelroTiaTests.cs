using UnityEngine;
using Xunit;
using static Play;

// Rules of the MelroTia scripts, through the booted game: a story NPC approached for a talk.
public class RulesMelroTiaTests : BootFixture
{
    // Talking to a story NPC first walks the player to the talking distance on the player's own side of the NPC: forward when
    // far, backwards when too close; then the player gets the controls back.
    [Fact]
    public void StoryNPCApproachStaysOnThePlayersSide()
    {
        Assert.NotEqual(1, Run(30));
        StoryNPCController blair = NPCManager.get.GetStoryNPCByID(YoutuberID.Blair);
        ThirdPersonCharacter character = PlayerManager.get.ThirdPersonCharacter;
        character.playerOutOfBoundsEvent = ScriptableObject.CreateInstance<NavmeshAgentEvent>(); // as the player prefab holds it
        var interactor = blair.GetComponent<MelroTia.StoryNPCInteractor>(); // the story NPC prefab's
        Vector3 npc = blair.transform.position;
        foreach (float start in new[] { 3f, 0.2f })
        {
            character.NavMeshAgent.Warp(npc + new Vector3(start, 0f, 0f));
            bool done = false;
            interactor.StartInteraction(blair, () => done = true);
            Frames(120);
            Assert.Equal(npc.x + interactor._desiredDistance, character.NavMeshAgent.nextPosition.x, 2);
            Frames(240);
            Assert.True(done);
            Assert.True(InputManager.inputs.Walking.enabled);
        }
    }
}
