/*
 * Moves to another scene. Input is reset, walking is stopped and a loading screen is shown; then
 * the player vanishes and the scene in the static nextScene is loaded, after delayExecution
 * seconds when that is positive.
 */
using UnityEngine;
using XNode;

[CreateAssetMenuAttribute(menuName = "Game States/Change Scene")]
    public class GameStateChangeScene : GameStateBase
    {
        /// <summary>
        /// These are static, so callers set them before switching to this state, and they keep
        /// their values between uses.
        /// </summary>
        public static SceneType nextScene;
        public static float delayExecution;
        
        public override void OnEnterImpl()
        {
            InputManager.get.RestoreInputs();
            InputManager.get.EnableActionMap(null);

            PlayerManager.get.DisableWalking();

            MelroTia.UI.UILoading.Get.Show(true, () => {
                PlayerManager.get.UnEquipItem();
                PlayerManager.get.HooksManager.DespawnHooks();
                PlayerManager.get.CharacterBase.ResetVehicle();
            });

            PlayerManager.get.playerVisibility.Vanish(true,
            () =>
            {
                if (delayExecution > 0f)
                    NorsatixController.Instance.StartCoroutine(Utils.DelayedFunction(() =>
                    {
                        LoadNextScene(nextScene);
                    }, delayExecution)
                    );
                else
                    LoadNextScene(nextScene);
            });
        }

        void LoadNextScene(SceneType scene)
        {
            // Memory records are cleared and unused assets unloaded before the new scene starts
            // loading.
            MelroTia.MemoryTracker.ClearRecords();
            AssetsManager.UnloadUnusedAssets();
            MelroTia.Manager.SceneManager.get.LoadScene(scene);
        }

        public override void OnExitImpl()
        {
            PlayerManager.get.playerVisibility.vanish = 0f;
        }

        public override void OnUpdateImpl()
        {

        }
    }
