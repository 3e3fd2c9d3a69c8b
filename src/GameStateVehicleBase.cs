/*
 * Base state for riding a vehicle, used only in outdoor scenes. Entering anywhere else resets the
 * vehicle and switches to GameStateIdle; outdoors it records itself in lastVehicle and continues
 * with the base entry. Setup waits for the character to initialize and runs through a coroutine
 * that exit can cancel. It applies the speed multiplier and animation, calls the subclass's
 * OnSetupVehicle and starts the vehicle sound. Exit either keeps the vehicle for a few next states
 * or removes it.
 */
using UnityEngine;

using MelroTia.Manager;

public abstract class GameStateVehicleBase : GameStateIdleBase
{
    /// <summary>
    /// Set on every outdoor entry and never cleared here, so it holds the last vehicle state
    /// entered.
    /// </summary>
    public static GameStateVehicleBase lastVehicle = null;

    [SerializeField] float m_MoveSpeedMultiplier = 1f;
    [SerializeField] string vehicleSound = string.Empty;
    [SerializeField] string vehicleAnimation = string.Empty;
    public string VechicleAnimation => vehicleAnimation;

    [SerializeField]
    private TrendName trend;
    public TrendName Trend => trend;

    protected bool ignoreExit = false; // if true no on exit code called

    private Coroutine setupCoroutine;

    public override void OnEnterImpl()
    {
        if (ManagerSingleton<MelroTia.Manager.SceneManager>.get.sceneConfig.sceneStyle != SceneStyle.Outdoor)
        {
            // Marks this entry so OnExitImpl skips the base exit, the sound stop, the handler
            // removal and OnReallyExitImp, since base.OnEnterImpl never ran.
            ignoreExit = true;
            ManagerSingleton<PlayerManager>.get.CharacterBase.ResetVehicle();
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
        }
        else
        {
			ignoreExit = false;
            lastVehicle = this;
            base.OnEnterImpl();
        }
    }

    protected override void OnReallyEnterImp()
    {
        ManagerSingleton<PlayerManager>.get.UnEquipItem();

        if(ManagerSingleton<PlayerManager>.get.CharacterBase.Initialized)
        {
            OnSetup();
        }
        else
        {
            // If the character isn't ready, OnSetup runs from its onInitialized event; OnExitImpl
            // unsubscribes it.
            ManagerSingleton<PlayerManager>.get.CharacterBase.onInitialized += OnSetup;
        }

        if (ManagerSingleton<UIManager>.get != null && ManagerSingleton<UIManager>.get.uiHUD != null)
            ManagerSingleton<UIManager>.get.uiHUD.ShowUnequipVehicle(true);
    }

    public override void OnUpdateImpl()
    {
        base.OnUpdateImpl();
        // The speed ratio r = currentSpeed / 0.08 gives volume Lerp(0, 1, r) and pitch 1 + 9·r²,
        // both capped at r = 1. For example, speed 0.04 gives volume 0.5 and pitch 3.25.
        ManagerSingleton<PlayerManager>.get.CharacterBase.soundManager.setSoundVolumeAndPitch(vehicleSound,
                                                                                UnityEngine.Mathf.Lerp(0.0f, 1.0f, ManagerSingleton<PlayerManager>.get.ThirdPersonCharacter.currentSpeed / 0.08f),
                                                                                UnityEngine.Mathf.Lerp(1.0f, 10.0f, UnityEngine.Mathf.Pow(UnityEngine.Mathf.Clamp01(ManagerSingleton<PlayerManager>.get.ThirdPersonCharacter.currentSpeed / 0.08f), 2f)));
    }

    public override void OnReallyUnequip()
    {
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
    }

    public override void OnExitImpl()
    {
        // The unequip button stays visible when moving into storage, one of the states that keeps
        // the vehicle.
        if (ManagerSingleton<UIManager>.get != null && ManagerSingleton<UIManager>.get.uiHUD != null && !(ManagerSingleton<GameStateManager>.get.NextState is GameStateUIStorage))
            ManagerSingleton<UIManager>.get.uiHUD.ShowUnequipVehicle(false);

        // A setup still waiting in its coroutine is cancelled so it can't mount the vehicle after
        // the state is left.
        if(setupCoroutine != null)
        {
            NorsatixController.Instance.StopCoroutine(setupCoroutine);
            setupCoroutine = null;
        }

        if (ignoreExit)
        {
            return;
        }
        
        base.OnExitImpl();
        GameStateBase nextState = ManagerSingleton<GameStateManager>.get.NextState;
        if(nextState != null)
        {
            // Storage, photo, mobile and scene-change states keep the vehicle and only reset its
            // speed. Any other next state despawns the hooks and removes the vehicle.
            if (nextState is GameStateUIStorage || nextState is GameStateTakePhoto || nextState.name == "GameStateUIMobile" || nextState is GameStateChangeScene)
            {
                ManagerSingleton<PlayerManager>.get.CharacterBase.ResetVehicleSpeed();
            }
            else
            {
                ManagerSingleton<PlayerManager>.get.HooksManager.DespawnHooks();
                ManagerSingleton<PlayerManager>.get.CharacterBase.ResetVehicle();
            }
            StopScooterSound();
        }

        ManagerSingleton<PlayerManager>.get.CharacterBase.onInitialized -= OnSetup;

        OnReallyExitImp();
    }

    private void PlayScooterSound()
    {
        ManagerSingleton<PlayerManager>.get.CharacterBase.soundManager.playSound(vehicleSound);
        
    }

    private void StopScooterSound()
    {
        ManagerSingleton<PlayerManager>.get.CharacterBase.soundManager.stopSound(vehicleSound);
    }

    private void OnSetup()
    {
        setupCoroutine = NorsatixController.Instance.StartCoroutine(Utils.DelayedFunction(() =>
        {
            // Cleared first so that OnExitImpl won't try to stop a coroutine that has already run.
            setupCoroutine = null;
            ManagerSingleton<PlayerManager>.get.RestoreFromPosAnchorToWalking(() =>
            {
                ManagerSingleton<PlayerManager>.get.CharacterBase.SetVehicle(m_MoveSpeedMultiplier, vehicleAnimation);
                OnSetupVehicle();
                // When the controller exists, the sound starts 1/30 of a second after the vehicle
                // is set; otherwise it starts at once.
                if (NorsatixController.Instance != null)
                    NorsatixController.Instance.StartCoroutine(Utils.DelayedFunction(PlayScooterSound, 1.0f / 30.0f));
                else
                    PlayScooterSound();
            });
        }, 0f));
    }

    public abstract void OnSetupVehicle();

    protected abstract void OnReallyExitImp();
}
