/*
 * Asset variant of the NPC mission logic, with no added behaviour.
 */
using System;
using UnityEngine;


[CreateAssetMenu(fileName = "TalentMissionLogic", menuName = "Logic/Talent Mission")]
[Serializable]
public class TalentMissionLogic : NPCMissionLogic
{

}
