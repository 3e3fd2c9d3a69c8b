using UnityEngine;

namespace UnlockableTrees
{
    // A bonus level of a screenplay node; its bonus counts for videos of that screenplay.
    [CreateAssetMenu(menuName = "ScreenplayTrees/Effect")]
    public class ScreenplayEffectData : BaseUnlockEffectData
    {
        [SerializeField] LocaleKey description;
        [SerializeField] int talentPointsCost;
        [SerializeField] Sprite icons;

        public string Description => description != null ? description.locale : string.Empty;
        public int TalentPointsCost => talentPointsCost;
        public Sprite Icons => icons;

        public override void Init(Object screenplay)
        {
            if (clonnedBonus == null && screenplay != null)
            {
                clonnedBonus = ManagerSingleton<DataManager>.get.ScreenplayTrees.CloneBonus(bonus);
                if (clonnedBonus != null)
                {
                    clonnedBonus.isSame += x => x.name == screenplay.name;
                }
            }
        }
    }
}
