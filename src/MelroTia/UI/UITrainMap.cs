/*
 * Builds the train map screen on Start. Every train button whose scene differs from the current
 * one gets travel and town-select callbacks. The first such button is selected and registers the
 * cancel shortcut. The button for the current scene is disabled, and the matching metro spot is
 * recorded on the world map. Choosing a stop sets the spawn anchor and next scene, switches to the
 * scene-change state and records the destination's metro spot.
 */
using UnityEngine;
using MelroTia.Manager;

namespace MelroTia.UI
{
    public class UITrainMap : UIScreen
    {
        [SerializeField] private UISelectHomeMap selectHomeMap = null;
        [SerializeField] private UITrainButton[] UITrainButtons = null;
        [SerializeField] private UICommonShortcuts commonShortcuts = default;

        private void Start() 
        {
            Init();   
        }

        private void Init()
        {
            SceneType currentScene = SceneManager.get.currentScene;
            bool initSelection = false;

            foreach(UITrainButton train in UITrainButtons)
            {
                if(train.Scene != currentScene)
                {
                    train.Init(LoadStopScene, selectHomeMap.SelectTown);
                    // Only the first button that is not the current stop gets selected and
                    // registers the cancel shortcut, so the shortcut is added once.
                    if (!initSelection)
                    {
                        SetFirstSelected(train.gameObject);
                        initSelection = true;
                        // In keyboard/mouse mode OnEnter is also called on the selected button.
                        if(InputManager.get != null && InputManager.get.ControllerActive == false) {
                            train.OnEnter();
                        }
                        commonShortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, "_ui_shortcuts_cancel", OnCancel);
                    }
                    
                } 
                else
                {
                    train.Disable();
                    
                    // Reaching a station's own map marks its metro spot. Scenes other than these
                    // three add nothing.
                    if(currentScene == SceneType.Street_CityCenter)
                    {
                        DataManager.get.worldMap.AddMapSpot(EMapSpot.metro_center);
                    } 
                    else if(currentScene == SceneType.Street_CityHall)
                    {
                        DataManager.get.worldMap.AddMapSpot(EMapSpot.metro_hall);
                    }
                    else if(currentScene == SceneType.Street_CityPort)
                    {
                        DataManager.get.worldMap.AddMapSpot(EMapSpot.metro_port);
                    }
                }
            }
        }

        private void LoadStopScene(WalkPointName walkPointName)
        {
            // The spawn anchor and next scene are assigned before ChangeGameState switches to the
            // scene-change state.
            SpawnerManager.get.PreferredAnchor = walkPointName.ToString();
            GameStateChangeScene.nextScene = walkPointName.WalkPointScene;
            GameStateManager.get.ChangeGameState(nameof(GameStateChangeScene));
            if (walkPointName.WalkPointScene == SceneType.Street_CityCenter)
            {
                DataManager.get.worldMap.AddMapSpot(EMapSpot.metro_center);
            }
            else if (walkPointName.WalkPointScene == SceneType.Street_CityHall)
            {
                DataManager.get.worldMap.AddMapSpot(EMapSpot.metro_hall);
            }
            else if (walkPointName.WalkPointScene == SceneType.Street_CityPort)
            {
                DataManager.get.worldMap.AddMapSpot(EMapSpot.metro_port);
            }

        }

        /// <summary>
        /// Cancel returns to the idle state only in keyboard/mouse mode. With a controller it does
        /// nothing here.
        /// </summary>
        private void OnCancel()
        {
            if(InputManager.get != null && InputManager.get.ControllerActive == false) 
            { 
                GameStateManager.get.ChangeGameState(nameof(GameStateIdle));
            }
        }
    }
}
