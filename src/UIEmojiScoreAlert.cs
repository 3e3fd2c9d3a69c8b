/*
 * Draws a colored square alert icon whose side grows with a score's share of a total. SetScore
 * sets the size at once, while ChangeToScore tweens it with DOTween. Both paths store currentSize,
 * so the next tween starts from the size last requested.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIEmojiScoreAlert : MonoBehaviour
{
    [SerializeField] private Image iconAlert;
    [SerializeField] private Color hiddenColor;
    [SerializeField] private Color goodColor;
    [SerializeField] private Color badColor;
    [SerializeField] private float MinAlertSize;
    [SerializeField] private float MaxAlertSize;
    [SerializeField] private float MaxScore;

    private RectTransform iconAlertTransform;
    private float currentSize;

    void Awake()
    {
        iconAlertTransform = (RectTransform)iconAlert.transform;
    }

    public void Setup()
    {
        iconAlert.enabled = false;
        // The transform is cached again because Setup can run before Awake has run on an object
        // that is still inactive.
        iconAlertTransform = (RectTransform)iconAlert.transform;
        iconAlert.color = hiddenColor;
    }

    public void SetScore(int score, bool hidden = false, float totalEmojiScore = 0, float currentEmojiScore = 0)
    {
        if (hidden) {
            this.iconAlert.color = hiddenColor;
        }else if (score < 0) {
            this.iconAlert.color = badColor;
        } else {
            this.iconAlert.color = goodColor; ;
        }

        // Only the magnitude sets the size, and the sign only picks the color. SetAlertSize
        // re-enables the icon, so a zero score has to be disabled afterwards.
        currentSize = GetSizeForScore(Mathf.Abs(score), totalEmojiScore);
        SetAlertSize(currentSize);

        if (score == 0) {
            this.iconAlert.enabled = false;
        }
    }

    public void ChangeToScore(int score, float time, bool isGood, float totalEmojiScore = 0, float currentEmojiScore = 0) {

        if (isGood) {
            this.iconAlert.color = goodColor;
        } else {
            this.iconAlert.color = badColor; ;
        }
        float startValue = currentSize;
        // currentSize takes the target at once, so a second call made before this tween finishes
        // starts from that target rather than from the size on screen.
        currentSize = GetSizeForScore(score, totalEmojiScore);
        float destinationValue = currentSize;
        DOTween.To(
            () => startValue,
            x => SetAlertSize(x),
            destinationValue,
            time
        ).OnComplete(() => {
            if (score == 0) {
                this.iconAlert.enabled = false;
            }
        });
    }

    private float GetSizeForScore(int score, float totalEmojiScore) {
        // The ratio is clamped to 0..1 and then passed to MathHelpers.SetRange with MinAlertSize
        // and MaxAlertSize; a total of zero or less yields MinAlertSize.
        if (totalEmojiScore > 0) {
            return MathHelpers.SetRange(Mathf.Clamp(score / totalEmojiScore, 0f, 1f), 0f, 1f, MinAlertSize, MaxAlertSize);
        } else {
            return MinAlertSize;
        }
    }

    private void SetAlertSize(float size) {
        iconAlertTransform.sizeDelta = new Vector2(size, size);
        this.iconAlert.enabled = true;
    }
}
