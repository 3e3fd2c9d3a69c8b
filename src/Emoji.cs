/*
 * Asset for one emoji type: its sprites, localized name, color and a wild-card flag.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "MiniGame/Emoji")]
public class Emoji : ScriptableObject
{
  [SerializeField] public Sprite icon;
  [SerializeField] public Sprite iconMask;
  [SerializeField] public Sprite iconBackground;
  [SerializeField] public LocaleKey emojiName;
  [SerializeField] public Color color;
  [SerializeField] public bool isWildCard;
}
