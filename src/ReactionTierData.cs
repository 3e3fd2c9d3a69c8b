/*
 * Asset that gives a card tier its pin count, title and value colors, and background image.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ReactionTier", menuName = "ReactionsGameTest/ReactionTier")]
public class ReactionTierData : ScriptableObject
{
  public ReactionTier tier;
  public int pins;
  public Color colorTitle;
  public Color colorValue;
  public Sprite backgroundImage;
}
