/*
 * Reaction card asset with its emoji scores, tier, poses, unlock rules and clip tuning, plus an
 * optional effect that is looked up lazily by effectID.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "MiniGame/Reaction")]
public class Reaction : ScriptableObject
{
  [SerializeField] public Sprite icon;
  [SerializeField] public LocaleKey reactionName;
  [SerializeField] public CardAvailability availability;
  [SerializeField] public TrendName TrendName;
  [SerializeField] public int unlockSubs;
  [SerializeField] public List<Screenplay> screenplaysValid;
  [SerializeField] public ReactionType reactionType;
  [SerializeField] public ReactionTierData reactionTier;
  [SerializeField] public EmojiAmount[] emojis;
  public AnimationDefinition playerPose;
  public AnimationDefinition targetPos;

  [Tooltip("Default amount of pins for the VideoClip")]
  public int pinsAmount = 0;
  [Tooltip("Quality points for the VideoClip")]
  public int qualityPoints;
  [Tooltip("Lucky factor to add extra pins")]
  public float luckyFactor = 0;
  [Tooltip("Chain factor to add extra points")]
  public float chainFactor = 0;
  [Tooltip("Youtuber that gives the card when mission")]
  public YoutuberID youtuberGiver;

  [Tooltip("Friendship mission name that unlocks the card")]
  public string missionName = "";

  public bool isTalentReaction = false;
  public int effectID;

  /// <summary>
  /// Cache for the effect that is fetched from the database on the first read.
  /// </summary>
  private ReactionEffect rEffect;
  /// <summary>
  /// An effectID of 0 or below always gives null. Otherwise the first non-null lookup is cached, so
  /// changing effectID later still returns the old effect. A null lookup is retried on every read.
  /// </summary>
  public ReactionEffect effect
  {
    get
    {
      if (effectID > 0)
      {
        if (rEffect == null)
        {
          rEffect = ManagerSingleton<DataManager>.get.db.ReactionEffects.GetEffect(effectID);
        }
        return rEffect;
      }
      return null;
    }
  }

}
