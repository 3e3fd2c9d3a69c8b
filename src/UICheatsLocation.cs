/*
 * Shows where a story NPC currently is and offers to teleport the player there. Initialize looks
 * up the NPC by youtuber id and sets the label and button once. CurrentWalkpoint resolves the
 * location anew on every read, so the teleport uses the location at click time rather than the one
 * shown at setup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MelroTia.Paths;


public class UICheatsLocation : MonoBehaviour
{
    [SerializeField] private Button _buttonTeleport;
    [SerializeField] private TextMeshProUGUI _textLocation;

    private StoryNPCController _npc;
    public WalkPointName CurrentWalkpoint
    {
        get
        {
            if (_npc == null)
            {
                return null;
            }
            // The anchor's walk point takes precedence. Without one, the NPC's active path
            // calendar is used, chosen by whether the youtuber is a collaborator. The result can
            // still be null.
            WalkPointName walk = null;
            if (_npc.CharBase.currentPositionAnchor != null && _npc.CharBase.currentPositionAnchor.WalkPoint != null)
            {
                walk = _npc.CharBase.currentPositionAnchor.WalkPoint.wpName;
            }
            else
            {
                bool isCollaborator = ManagerSingleton<DataManager>.I.db.Youtuber.IsCollaborator(_npc.YoutuberId);
                PathCalendar calendar = _npc.Walk.GetActiveCalendar(isCollaborator);
                if (calendar != null)
                {
                    walk = calendar.WalkPoint;
                }
            }
            return walk;
        }
    }
    
    public void Initialize(YoutuberID id)
    {
        _npc = ManagerSingleton<NPCManager>.I.GetStoryNPCByID(id);
        WalkPointName walk = CurrentWalkpoint;
        // Teleport is allowed only for a walk point with a non-empty name and a scene other than
        // None.
        _buttonTeleport.interactable = walk != null && !String.IsNullOrEmpty(walk.ToString()) && walk.WalkPointScene != SceneType.None;
        if (_buttonTeleport.interactable)
        {
            // The label removes the scene name and a leading underscore from the walk point name.
            // For example, a walk point "Park_Bench" in scene "Park" becomes "Bench", shown as
            // "Park > Bench".
            string text = walk.ToString().Replace(walk.WalkPointScene.ToString(), string.Empty);
            if (text.StartsWith("_"))
            {
                text = text.Substring(1, text.Length - 1);
            }
            _textLocation.text = walk.WalkPointScene.ToString() + " > " + text;
        }
        else
        {
            _textLocation.text = "No found";
            // Each failing call moves the text colour halfway from its current colour toward red,
            // so repeated calls deepen the tint.
            _textLocation.color = Color.Lerp(_textLocation.color, Color.red, 0.5f);
        }
    }

    void OnEnable()
    {
        _buttonTeleport.onClick.AddListener(OnTeleport);
    }
    void OnDisable()
    {
        _buttonTeleport.onClick.RemoveListener(OnTeleport);
    }

    private void OnTeleport()
    {
        Debug.Log("OnTeleport( " + (_npc != null ? _npc.YoutuberId.ToString() : "null") + " )");
        WalkPointName walk = CurrentWalkpoint;
        if (walk == null)
        {
            return;
        }
        // Unlike the setup panel's teleport, this one names the walk point as the preferred anchor
        // and keeps the current state name as the initial state.
        ManagerSingleton<SpawnerManager>.I.PreferredAnchor = walk.ToString(); 
        GameStateChangeScene.nextScene = walk.WalkPointScene;
        GameStateChangeScene.delayExecution = 0;
        ManagerSingleton<GameStateManager>.I.SetInitialGameState(ManagerSingleton<GameStateManager>.I.currentState.name);
        ManagerSingleton<GameStateManager>.I.ChangeGameState(GameState.GameStateChangeScene);
    }
}
