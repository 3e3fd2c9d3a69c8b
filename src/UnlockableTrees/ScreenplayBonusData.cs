using System;
using System.Linq;
using UnityEngine;

namespace UnlockableTrees
{
    // What a bonus changes and by how much: value * multiplier + addition.
    [CreateAssetMenu(menuName = "ScreenplayTrees/Bonus")]
    public class ScreenplayBonusData : ScriptableObject
    {
        public enum Type { Trends, Engagement, Money, Clips, Subs, Views, Emojis, ExtraVideoStarsAudio, MinStars, TimeReductionVideoEdit }

        [SerializeField] Type type;
        [SerializeField] float multValue = 1f;
        [SerializeField] float sumValue;
        // Trends the bonus counts for; none means every trend.
        [SerializeField] TrendName[] trends = new TrendName[0];

        [NonSerialized] public Func<UnityEngine.Object, bool> isSame;
        [NonSerialized] public bool active;

        public Type BonusDataType => type;

        public bool IsSame(UnityEngine.Object target)
        {
            return target != null && isSame != null && isSame.GetInvocationList().Any(f => ((Func<UnityEngine.Object, bool>)f)(target));
        }

        public bool IsBonusActive()
        {
            return active;
        }

        public bool IsSameWithTrends(TrendName trend)
        {
            return trends == null || trends.Length == 0 || Array.IndexOf(trends, trend) >= 0;
        }

        public float GetMultValue()
        {
            return multValue;
        }

        public float GetSumValue()
        {
            return sumValue;
        }

        public float ApplyBonus(float value)
        {
            return value * multValue + sumValue;
        }

        public float ApplyBonusNegative(float value)
        {
            return Mathf.Max(0f, value / multValue - sumValue);
        }
    }
}
