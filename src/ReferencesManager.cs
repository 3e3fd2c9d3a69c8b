/*
 * Stores GameObjects under string keys in a static dictionary shared by all callers, and resolves
 * a character's CharacterBase from a youtuber id through the player, spawner and NPC managers.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReferencesManager {

    private static readonly Dictionary<string, GameObject> _referenceList = new Dictionary<string, GameObject>();

    /// <summary>
    /// Registering an existing key replaces its object instead of throwing.
    /// </summary>
    public static void RegisterObject(string key, GameObject gameObject) {

        if (_referenceList.ContainsKey(key)) { // update entry
            _referenceList[key] = gameObject;
        } else { // new entry
            _referenceList.Add(key, gameObject);
        }
    }

    public static GameObject GetObject(string key) {

        if (_referenceList == null) { // the application quitted already
            return null;
        }

        // Unknown keys give null.
        return _referenceList.ContainsKey(key) ? _referenceList[key] : null;
    }

    /// <summary>
    /// The player id uses the player manager and Drone uses the spawner's drone; any other id tries
    /// story NPCs first, then talent NPCs. onlyInScene filters story NPCs only, and a story NPC
    /// outside the current scene gives null without falling back to talent NPCs.
    /// </summary>
    public static CharacterBase GetCharacter(YoutuberID youtuberID, bool onlyInScene = true)
    {
        CharacterBase testComponent = null;
        if (youtuberID == YoutuberID.you)
        {
            if (ManagerSingleton<PlayerManager>.get != null)
            {
                testComponent = ManagerSingleton<PlayerManager>.get.CharacterBase;
            }
        }
        else if (youtuberID == YoutuberID.Drone)
        {
            if (ManagerSingleton<SpawnerManager>.get.Dron != null)
            {
                testComponent = ManagerSingleton<SpawnerManager>.get.Dron.GetComponent<CharacterBase>();
            }
        }
        else
        {
            StoryNPCController storyNPC = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(youtuberID);
            if (storyNPC != null)
            {
                if(!onlyInScene || storyNPC.IsInscene(ManagerSingleton<MelroTia.Manager.SceneManager>.get.currentScene))
                {
                    testComponent = storyNPC.GetComponent<CharacterBase>();
                }
            }
            else
            {
                TalentNPCController talentNPC = ManagerSingleton<NPCManager>.get.GetTalentNPCByID(youtuberID, false);
                if(talentNPC != null)
                {
                    testComponent = talentNPC.GetComponent<CharacterBase>();
                }
            }
        }
        return testComponent;
    }
}
