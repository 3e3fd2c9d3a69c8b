/*
 * Holds the state a talking screen shows and wraps a DialogueGraph. StartDialogue restarts the
 * graph and SelectStep advances it by option index. Both then run LoadDialogue, which copies the
 * NPC name, the first question text and the answer texts into ChatName, Message and Answers.
 * Without a graph, the data falls back to the Answers stored on the asset. Camera focus, the icon
 * and participant emotions are read from the graph's available chat nodes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.Dialogues;
using DB;
using UnityEngine.Events;
using System;
using MelroTia.HeartScenes;

[CreateAssetMenu(menuName = "UI/Data/Talking dialog")]
public class UITalkingData : UIGenericData
{
    [HideInInspector] public string ChatName = string.Empty;
    [HideInInspector] public string Message = string.Empty;
    /// <summary>
    /// Answers rebuilt by LoadDialogue carry only text, with a null OnAction.
    /// </summary>
    [HideInInspector] public Answer[] Answers = new Answer[0];
    [HideInInspector] public DialogueGraph DialogueGraph;
    [HideInInspector] public CharacterBase CharacterBaseForNone;

    [HideInInspector] public bool focusBothCharacters = true;
    /// <summary>
    /// One-shot: GetDialogueIcon returns it once and then clears it.
    /// </summary>
    [HideInInspector] public Sprite forceDialogueIcon;
    public bool CancelPlayerEmotion;

    public void StartDialogue()
    {
        if (DialogueGraph == null)
            return;

        DialogueGraph.Restart();
        LoadDialogue();
    }

    public void EndDialogue()
    {
        if (DialogueGraph != null)
        {
            DialogueGraph.EndDialogue();
        }
    }

    public bool HasAnswers()
    {
        var answers = GetAvailableAnswers();
        return answers != null && answers.Length > 0;
    }

    /// <summary>
    /// Counts as finished when the option leads to no further nodes, or when there is no graph at
    /// all.
    /// </summary>
    public bool HasFinished(int optionIndex = 0)
    {
        if (DialogueGraph == null)
            return true;

        return DialogueGraph.PeekOption(optionIndex).Count <= 0;
    }

    /// <summary>
    /// Returns the emotions of the first available node that has them, or null if none does.
    /// </summary>
    public DialogueParticipantEmotion[] GetParticipantsEmotions()
    {
        if (DialogueGraph == null)
            return null;

        foreach (var node in DialogueGraph.AvailableChats)
        {
            if (node.ParticipantsEmotions != null)
            {
                return node.ParticipantsEmotions;
            }
        }
        return null;
    }

    /// <summary>
    /// Enables the action camera with the player's transform, and adds the speaker's transform when
    /// focusBothCharacters is set and the speaker resolves. It does nothing when a heart scene step
    /// uses another camera: with no current step, any step node with useAnotherCamera blocks it;
    /// otherwise only the current step's flag counts.
    /// </summary>
    public void SetInteractiveCam()
    {
        if (DialogueGraph == null)
            return;

        GameStateHeartScene heartScene = ManagerSingleton<GameStateManager>.get.currentState as GameStateHeartScene;
        if (heartScene != null)
        {
            var heartSceneGraph = heartScene.heartSceneDefinition.heartSceneGraph;
            if(heartSceneGraph.currentStep == null)
            {
                for (int i=0; i<heartSceneGraph.nodes.Count; i++)
                {
                    if (typeof(HeartSceneNodeStep).IsAssignableFrom(heartSceneGraph.nodes[i].GetType()) && ((HeartSceneNodeStep)heartSceneGraph.nodes[i]).useAnotherCamera)
                        return;
                }
            }
            else if (heartSceneGraph.currentStep.useAnotherCamera)
            {
                return;
            }
        }

        foreach (var node in DialogueGraph.AvailableChats)
        {
            var question = node as DialogueChatQuestion;
            // Only questions with a speaker count, and only while the current camera is not
            // already ActionCam.
            if (question != null && question.GetSpeaker() != DialogueActor.None && CameraManager.get.currentCamera != CameraType.ActionCam)
            {
                var speaker = ReferencesManager.GetCharacter(question.GetSpeaker(), true);
                if (focusBothCharacters && speaker != null)
                {
                    CameraManager.get.EnableCamera(CameraType.ActionCam, PlayerManager.get.Player.transform, PlayerManager.get.Player.transform, speaker.transform);
                }
                else if (PlayerManager.get != null && PlayerManager.get.Player != null)
                {
                    CameraManager.get.EnableCamera(CameraType.ActionCam, PlayerManager.get.Player.transform, PlayerManager.get.Player.transform, null);
                }
            }
        }
    }

    /// <summary>
    /// Prefers the forced icon, then the icon of the first available question built with m_icon;
    /// returns null when there is no graph or no question.
    /// </summary>
    public Sprite GetDialogueIcon(Image m_icon)
    {
        if (forceDialogueIcon != null)
        {
            var sprite = forceDialogueIcon;
            forceDialogueIcon = null;
            return sprite;
        }
        if (DialogueGraph == null)
            return null;

        foreach (var node in DialogueGraph.AvailableChats)
        {
            var question = node as DialogueChatQuestion;
            if (question != null)
            {
                return question.GetIcon(m_icon);
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the chosen option's actions, or an empty array without a graph. It then reloads the
    /// fields so the screen reads the next node.
    /// </summary>
    public DialogueAction[] SelectStep(int index, bool skipActions = false)
    {
        if (DialogueGraph == null)
            return new DialogueAction[0];

        var actions = DialogueGraph.SelectOption(index, skipActions);
        LoadDialogue();
        return actions;
    }

    /// <summary>
    /// Called only after LoadDialogue has checked the graph; returns an empty string when no
    /// question is available.
    /// </summary>
    private string GetAvailableQuestion()
    {
        foreach (var node in DialogueGraph.AvailableChats)
        {
            if (node is DialogueChatQuestion)
            {
                return node.Text;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns answer texts in graph order, or without a graph the texts from Answers. When there
    /// are none it returns an empty array, not null.
    /// </summary>
    private string[] GetAvailableAnswers()
    {
        if (DialogueGraph != null)
        {
            List<string> texts = new List<string>();
            foreach (var node in DialogueGraph.AvailableChats)
            {
                if (node is DialogueChatAnswer)
                {
                    texts.Add(node.Text);
                }
            }
            return texts.ToArray();
        }
        else
        {
            if (Answers != null && Answers.Length > 0)
            {
                List<string> texts = new List<string>();
                for (int i = 0; i < Answers.Length; ++i)
                {
                    texts.Add(Answers[i].Text);
                }
                return texts.ToArray();
            }
        }
        return new string[0];
    }

    private void LoadDialogue()
    {
        if (DialogueGraph == null)
        {
            EndDialogue();
            return;
        }

        ChatName = DialogueGraph.NpcLocale;
        Message = GetAvailableQuestion();

        // Answers is replaced with one entry per text, so two answer nodes give a two-entry array.
        var answers = GetAvailableAnswers();
        Answers = new Answer[answers.Length];
        for (int i = 0; i < answers.Length; i++)
        {
            Answers[i] = new Answer(answers[i], null);
        }
    }

    public override void LoadGameData(DAO db) { }
}

/// <summary>
/// Pairs an answer text with an optional callback; Unity serializes only the text, since it does
/// not serialize delegates.
/// </summary>
[Serializable]
public struct Answer
{
    public string Text;
    public Action OnAction;

    public Answer(string text, Action onAction)
    {
        Text = text;
        OnAction = onAction;
    }
}
