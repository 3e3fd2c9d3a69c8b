/*
 * Destroys its object at initialization when the configured filter accepts the current scene, this
 * object and the current game time.
 */
using UnityEngine;
using MelroTia.Manager;

public class DestroyWithCondition : NorsatixInitializer
{
    [SerializeField]
    private CustomFilter _filters = default;

    protected override void InitImpl()
    {
        if (_filters.IsValid(ManagerSingleton<MelroTia.Manager.SceneManager>.get.currentScene, gameObject, ManagerSingleton<TimeManager>.get.Time))
            Destroy(this.gameObject);

    }
}
