/*
 * Offers the bag upgrade dialogue and removes itself once no upgrade is left.
 */
using UnityEngine;
using MelroTia.Dialogues;

public class InteractiveBagUpgrader : NorsatixInitializer, IGameEventListener
{
    public GenericEvent EveryUpgradeBought;
    public DialogueGraph UpgradeDialog;


    public void UpgradeBag()
    {
        GameStateDialogue.LaunchDialogue(UpgradeDialog, YoutuberID.Edgar, true, null, true);
    }

    public void OnBroadcast(GameEventData data)
    {
        if (data.GetEvent() == EveryUpgradeBought)
        {
            // Any broadcast of EveryUpgradeBought destroys the object, and OnDestroy then
            // unsubscribes.
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        EveryUpgradeBought.RemoveListener(this);
    }

    public string GetObjectName()
    {
        return "InteractiveBagUpgrader";
    }

    protected override void InitImpl()
    {
        EveryUpgradeBought.AddListener(this);
        BagLevel curLevel = ManagerSingleton<DataManager>.I.inventory.GetCurrentBagConfig();
        var bagLevels = ManagerSingleton<DataManager>.I.inventory.GetBagConfigs();
        // Assumes the bag config list is not empty and that its last entry is the largest. At or
        // above that slot count, the upgrader is destroyed at once.
        if (curLevel.numSlots >= bagLevels[bagLevels.Count - 1].numSlots)
        {
            Destroy(gameObject);
        }
    }
}
