/*
 * Flashes a zone image to show a correct or wrong hit and restores the original sprite after delay
 * seconds. Start caches that original sprite, so it must run before either flash. A correct hit
 * also plays the "show" animator trigger and shows an effect object until the restore.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStreamingPulsationZone : MonoBehaviour
{
    [SerializeField] Animator anim;
    [SerializeField] Sprite correctSprite;
    [SerializeField] Sprite wrongSprite;
    [SerializeField] Image zoneImage;
    [SerializeField] float delay;
    [SerializeField] GameObject goodFx;

    private Sprite baseSprite;


    private void Start()
    {
        // Cached once, so the restore goes back to whatever sprite the image had at start.
        baseSprite = zoneImage.sprite;
        goodFx.SetActive(false);
    }

    public void ShowCorrect()
    {
        goodFx.SetActive(true);
        anim.SetTrigger("show");
        zoneImage.sprite = correctSprite;
        StartCoroutine(Utils.DelayedFunction(() => {
            zoneImage.sprite = baseSprite;
            goodFx.SetActive(false);
        }, delay));

    }

    public void ShowIncorrect()
    {
        // A wrong hit only swaps the sprite; no animation or effect is used.
        zoneImage.sprite = wrongSprite;
        StartCoroutine(Utils.DelayedFunction(() => {
            zoneImage.sprite = baseSprite;
        }, delay));
    }
}
