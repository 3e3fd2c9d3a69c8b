using System;
using UnityEngine;

namespace UnlockableTrees
{
    // An effect of a tree node: its own copy of a bonus, registered when set up and active once applied.
    public abstract class BaseUnlockEffectData : ScriptableObject
    {
        [SerializeField] LocaleKey title;
        [SerializeField] protected ScreenplayBonusData bonus;
        [NonSerialized] protected ScreenplayBonusData clonnedBonus;

        public string Title => title != null ? title.locale : string.Empty;

        public virtual void Init(UnityEngine.Object arg)
        {
            if (clonnedBonus == null)
            {
                clonnedBonus = ManagerSingleton<DataManager>.get.WorkbenchTrees.CloneBonus(bonus);
            }
        }

        public virtual void Apply()
        {
            if (clonnedBonus != null)
            {
                clonnedBonus.active = true;
            }
        }
    }
}
