/*
 * Event card asset that changes emoji amounts through EmojiAmountOp entries, with a minimum
 * subscriber count, a screenplay level range and a list of valid screenplays.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "MiniGame/ReactionEvent")]
public class ReactionEvent : ScriptableObject
{
  public Sprite icon;
  public LocaleKey reactionName;
  public AnimationDefinition playerPose;
  public List<EmojiAmountOp> emojies;
  public ReactionType reactionType;
  public ReactionEventFlag eventFlag;
  public int minSubs;
  public int screenplayLevelMin;
  public int screenplayLevelMax;
  [SerializeField] public List<Screenplay> screenplaysValid;
}
