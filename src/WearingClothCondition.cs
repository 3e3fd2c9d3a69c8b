/*
 * Fires truePort when any part the player has equipped matches either of two item IDs, and
 * falsePort otherwise.
 */
using UnityEngine;
using XNode;

[Node.NodeWidth(300)]
[Node.CreateNodeMenu("Condition/Player/Wearing Dressing")]
public class WearingClothCondition : SentenceNode
{
    public ItemID maleCloth;
    public ItemID femaleCloth;
    public SentencePort truePort;
    public SentencePort falsePort;

    protected override void Execute()
    {
        var maleClothID = GetInputValue<ItemID>(nameof(maleCloth), maleCloth);
        var femaleClothID = GetInputValue<ItemID>(nameof(femaleCloth), femaleCloth);

        // When both IDs are missing there is nothing to match, so the flow goes straight to
        // falsePort.
        if(maleClothID == null && femaleClothID == null)
        {
            ExecutePort(GetOutputPort(nameof(falsePort)));
            return;
        }

        // When only one ID is set, it is copied into the other, so a single ID is enough to run
        // the check.
        if(maleClothID != null && femaleClothID == null)
        {
            femaleClothID = maleClothID;
        }

        if(femaleClothID != null && maleClothID == null)
        {
            maleClothID = femaleClothID;
        }

        // Without a player manager or customizer, the loop is skipped and falsePort fires.
        if (ManagerSingleton<PlayerManager>.get != null && ManagerSingleton<PlayerManager>.get.PlayerCustomizer != null)
        {
            foreach (var item in ManagerSingleton<PlayerManager>.get.PlayerCustomizer.EquippedParts)
            {
                if (item.Value != null)
                {
                    // The first equipped part that matches either ID ends the search; parts whose
                    // value is null are skipped.
                    if (maleClothID == item.Value.ID || femaleClothID == item.Value.ID)
                    {
                        ExecutePort(GetOutputPort(nameof(truePort)));
                        return;
                    }
                }
            }
        }
        ExecutePort(GetOutputPort(nameof(falsePort)));
    }
}
