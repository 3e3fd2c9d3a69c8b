/*
 * Runs one step of a heart scene and chains to the next. Show gathers the distinct character nodes
 * wired into characters, starts each with PlayCharacter and counts those that ask the step to
 * wait. CharacterComplete counts them down, and when none remain, or none waited, ShowCustomStep
 * runs with Finish as its callback. Finish ends each character's animation and broadcasts
 * eventEnd, then either increments currentScene and shows the next Step, or finishes the graph and
 * calls the stored onComplete. Subclasses change only ShowCustomStep, which must call its callback
 * for the scene to move on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XNode;
using MelroTia.Dialogues;

namespace MelroTia.HeartScenes
{
	[Node.CreateNodeMenu("Heart Scene/Step")]
    [Node.NodeWidth(300)]
    [Node.NodeTint("#0066ff")]
	public class HeartSceneNodeStep : HeartSceneNodeFlow
    {
        [SerializeField] public CameraType defaultCamera = CameraType.ActionCam;

        [Input(connectionType = ConnectionType.Override, backingValue = ShowBackingValue.Never)]
        public HeartSceneNodeFlow prev;

        [Output(ShowBackingValue.Never, ConnectionType.Override)]
        public HeartSceneNodeStep next;

        [Input(connectionType = ConnectionType.Multiple, backingValue = ShowBackingValue.Never, 
            typeConstraint = XNode.Node.TypeConstraint.InheritedInverse)]
        public HeartSceneNodeCharacter characters;

        [SerializeField]
        public bool useAnotherCamera;

        public GameEvent eventEnd;

        public string audioName;
        public float timeDelay;

        /// <summary>
        /// Number of characters still running; reset on each Show and decremented by
        /// CharacterComplete.
        /// </summary>
        int numPauseRequestsActive;
        private Action onComplete;
        private HeartSceneNodeCharacter[] charactersList;

        protected HeartSceneDefinition sceneController;

        /// <summary>
        /// The base step has nothing of its own to show, so it continues at once.
        /// </summary>
        protected virtual void ShowCustomStep(Action _onComplete)
        {
            _onComplete?.Invoke();
        }

        public void Show(HeartSceneDefinition _sceneController, Action _onComplete)
        {
            (graph as HeartSceneGraph).currentStep = this;
            (graph as HeartSceneGraph).ShowLog("Scene Show (" + name + ")");

            if (useAnotherCamera)
            {
                CameraManager.instance.EnableCamera(defaultCamera, ManagerSingleton<PlayerManager>.instance.Player.transform, ManagerSingleton<PlayerManager>.instance.Player.transform);
            }

            List<HeartSceneNodeCharacter> listActives = new List<HeartSceneNodeCharacter>();

            charactersList = GetInputValues("characters", default(HeartSceneNodeCharacter[]));

            sceneController = _sceneController;
            this.onComplete = _onComplete;

            // A step without characters goes straight to its custom part.
            if (charactersList == null || charactersList.Length == 0)
            {
                ShowCustomStep(Finish);
            }
            else
            {
                (graph as HeartSceneGraph).ShowLog("=====>>> Scene CharactersList (" + name + ") " + charactersList.Length);

                // listActives drops duplicates, so a character node wired twice is played once.
                // Only nodes whose PlayCharacter returns true are waited for; for example, three
                // wired nodes where one returns false leave a count of 2.
                numPauseRequestsActive = 0;
                foreach (HeartSceneNodeCharacter chardata in charactersList)
                {
                    (graph as HeartSceneGraph).ShowLog("Scene CharactersList Node (" + name + ") " + chardata.name);
                    if (!listActives.Contains(chardata))
                    {
                        listActives.Add(chardata);
                        if (chardata.PlayCharacter(sceneController, CharacterComplete))
                        {
                            numPauseRequestsActive++;
                            (graph as HeartSceneGraph).ShowLog("Scene CharactersList NEW CHAR (" + name + ") " + chardata.name + " ACTIVES=" + numPauseRequestsActive);
                        }
                    }
                }

                if (numPauseRequestsActive == 0)
                {
                    ShowCustomStep(Finish);
                }
            }

            // The sound starts after the characters and the custom step have been started, with
            // timeDelay passed to PlaySound.
            if (!string.IsNullOrEmpty(audioName))
            {
                ManagerSingleton<SoundManager>.instance.PlaySound(audioName, timeDelay);             
            }
        }

        void CharacterComplete(HeartSceneNodeCharacter chardatacomplete)
        {
            // Completions that arrive after the count has reached zero only log an error, so the
            // custom step cannot run twice from here.
            if (numPauseRequestsActive > 0)
            {
                numPauseRequestsActive--;
                (graph as HeartSceneGraph).ShowLog("Scene CharComplete (" + name + ", ACTIVES = " + numPauseRequestsActive + ") " + chardatacomplete.name);

                if (numPauseRequestsActive <= 0)
                {
                    (graph as HeartSceneGraph).ShowLog("Show Custom Step");
                    ShowCustomStep(Finish);
                }
            }
            else
            {
                Debug.LogError(name + " has been already completed so no step will be called");
            }
        }

        void Finish()
        {
            (graph as HeartSceneGraph).ShowLog("SceneFinish (" + name + ")");

            // charactersList comes from the latest Show, and FinishAnim is called on every entry,
            // duplicates included.
            if (charactersList != null)
            {
                foreach (var chardata in charactersList)
                {
                    chardata.FinishAnim();
                }
            }

            if (eventEnd != null)
            {
                eventEnd.Broadcast();
            }

            NodePort outport = GetOutputPort("next");
            if (outport != null && outport.Connection != null && outport.Connection.node != null)
            {
                // A node on next that is not a Step ends the graph the same way as having no link
                // at all.
                HeartSceneNodeStep currstep = outport.Connection.node as HeartSceneNodeStep;
                if (currstep != null)
                {
                    // currentScene counts the steps passed. Random NPC nodes in later steps read
                    // it to decide whether to hide the character while placing it.
                    sceneController.currentScene++;
                    currstep.Show(sceneController, onComplete);
                }
                else
                {
                    (graph as HeartSceneGraph).FinishScene();
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                }
            }
            else
            {
                (graph as HeartSceneGraph).FinishScene();
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }
	}
}
