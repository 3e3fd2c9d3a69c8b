using System;
using System.Linq;
using UnityEngine;
using XNode;

namespace MelroTia.HeartScenes
{
    [CreateAssetMenu(menuName = "Heart Scene/Graph")]
    public class HeartSceneGraph : NodeGraph
    {
        public bool DEBUG;
        public YoutuberID NPCHeartScene = YoutuberID.None;
        public SocialRelationLevel NPCHeartSceneRelationLevel;
        public Dron heartDron;
        public bool AdmitRandomNPCs;
        public bool canSkip;
        public bool happnsCanBeLoadedInHS;
        public bool stayAfterFinish;
        [GameStateName] public string exitGameState;
        public WalkPointName exitWalkPoint;
        public float delayExecution;

        [NonSerialized] public HeartSceneNodeStep currentStep;
        [NonSerialized] private HeartSceneDefinition _scene;

        // The scene of the NPC whose current relation level still waits for it.
        public bool IsActive()
        {
            return NPCHeartScene != YoutuberID.None && DataManager.get != null && DataManager.get.db.YoutuberHeartScene.IsHeartSceneActive(NPCHeartScene, NPCHeartSceneRelationLevel);
        }

        // Hands the graph to a new scene definition, which switches to the heart-scene state.
        public void PlayScene()
        {
            new GameObject(name).AddComponent<HeartSceneDefinition>().heartSceneGraph = this;
        }

        public void ShowScene(HeartSceneDefinition sceneController, Action onComplete)
        {
            _scene = sceneController;
            HeartSceneNodeEntry entry = nodes.OfType<HeartSceneNodeEntry>().FirstOrDefault();
            if (entry != null)
            {
                entry.ShowScene(sceneController, onComplete);
            }
            else
            {
                FinishScene();
                onComplete?.Invoke();
            }
        }

        // Frees the story NPCs the scene locked.
        public void FinishScene()
        {
            ShowLog("Scene finished");
            currentStep = null;
            if (_scene != null && _scene.usedCharsReferences != null)
            {
                foreach (CharacterBase character in _scene.usedCharsReferences.Values)
                {
                    StoryNPCController npc = character != null ? character.GetComponent<StoryNPCController>() : null;
                    if (npc != null)
                    {
                        npc.UnlockStoryNPC(GetInstanceID(), true);
                    }
                }
            }
        }

        public void ShowLog(string message)
        {
            if (DEBUG)
            {
                Debug.Log("<color=yellow>" + name + ": " + message + "</color>", this);
            }
        }
    }
}
