/*
 * Mounts the scooter vehicle. Entry is refused while the player has an item equipped. Otherwise it
 * sets scooterMountVariable to 1, spawns the scooter body and handlebar on hooks at the end of the
 * frame, and, if the scooter exam is active, hides the HUD and resets inputs. Exiting stops a
 * pending hook coroutine and sets the variable to 0. After an exam it also pauses or restores
 * input from the exam's attempt and checkpoint variables, and shows the HUD again.
 */
using UnityEngine;
using System.Collections;
using MelroTia;

[CreateAssetMenu(menuName = "Game States/Scooter")]
public class GameStateScooter : GameStateVehicleBase
{
    [SerializeField]
    private CysaniaConfig scooterExam;

    private bool isScooterExamCysania = false;

    private Coroutine placeHooksCoroutine;

    [SerializeField]
    private GlobalVars scooterMountVariable;

    protected override void OnReallyEnterImp()
    {
        // Utilizar scooter en estado de equipado, causa animación de vehículo mientras te mueves.
        // No se permite: se retira el vehículo y se vuelve al estado idle.
        if (PlayerManager.get.EquippedItem != null)
        {
            // Set before switching to idle; ignoreExit is read by the base class, not here.
            ignoreExit = true;
            PlayerManager.get.CharacterBase.ResetVehicle();
            GameStateManager.get.ChangeGameState("GameStateIdle");
            return;
        }
        else
        {
            base.OnReallyEnterImp();
        }

        DataManager.get.db.Variable.SetVariable(scooterMountVariable.ToString(), 1);
        isScooterExamCysania = false;
        // While the exam runs, inputs are removed and then restored, and the flag tells
        // OnReallyExitImp to apply the exam input rules.
        if (CysaniaManager.get.IsActiveCysania(scooterExam))
        {
            RemoveInputs();
            isScooterExamCysania = true;
            UIManager.get.HideHUD();
            InputManager.get.RestoreInputs();
        }
    }

    public override void OnSetupVehicle()
    {
        if (NorsatixController.Instance != null)
        {
            placeHooksCoroutine = NorsatixController.Instance.StartCoroutine(PlaceScooterHooks());
        }
    }

    private IEnumerator PlaceScooterHooks()
    {
        // Hooks are spawned only after the frame ends.
        yield return Yielder.EndOfFrame;

        PlayerManager.get.HooksManager.SpawnHook(PlayerManager.get.HooksManager.hook1, SpawnerManager.get.scooterPrefab);
        PlayerManager.get.HooksManager.SpawnHook(PlayerManager.get.HooksManager.hook2, SpawnerManager.get.scooterHandlebarPrefab);
    }

    protected override void OnReallyExitImp()
    {
        if(placeHooksCoroutine != null)
        {
            if (NorsatixController.Instance != null)
            {
                NorsatixController.Instance.StopCoroutine(placeHooksCoroutine);
            }
        }
        

        DataManager.get.db.Variable.SetVariable(scooterMountVariable.ToString(), 0);
        if (isScooterExamCysania)
        {
            // stop player input
            float attempts;
            if (scooterExam.logic.localVariables.TryGetValue("trys", out attempts))
            {
                // More than one recorded attempt pauses input; the checkpoint check below can
                // still restore it.
                if (attempts > 1)
                {
                    InputManager.get.PauseInputs();
                }
            }

            float goalCheckpoint, nextCheckpoint;
            if (scooterExam.logic.localVariables.TryGetValue("goalcheckpoint", out goalCheckpoint) && scooterExam.logic.localVariables.TryGetValue("nextcheckpoint", out nextCheckpoint))
            {
                // Reaching the goal restores input even if it was paused just above, so this check
                // must come second; next 5 and goal 5 restores.
                if (nextCheckpoint >= goalCheckpoint)
                {
                    InputManager.get.RestoreInputs();
                }
            }

            UIManager.get.ShowHUD();
        }
    }
}
