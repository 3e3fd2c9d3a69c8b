/*
 * Shows one clip frame as a video thumbnail with an overlay and reports the ids chosen, presumably
 * for the video being built.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIVideoMiniature : MonoBehaviour
{
    DB.VideoClip clip;

    [SerializeField] public Image clipSprite;
    [SerializeField] public Image miniatureOverlay;

    public void CreateMiniature(DB.VideoClip _clip, int index)
    {
        clip = _clip;
        // While the hacked-miniatures effect is on, the shared hacked sprite replaces the clip
        // frame and no frame is loaded.
        if (ManagerSingleton<DataManager>.instance.hackerEffects.currentHackerEffect == HackerEffect.HackedMiniatures)
        {
            clipSprite.sprite = ManagerSingleton<IconsManager>.instance.hackedMiniature;
        }
        else
        {
            clip.GetSpriteAsync(0, (sprite) => { clipSprite.sprite = sprite; });
        }

        miniatureOverlay.sprite = ManagerSingleton<IconsManager>.instance.GetOverlay(index);
    }

    public string GetMiniatureID()
    {
        // Always refers to frame 0, the frame the thumbnail is loaded from.
        return clip.GetTextureId(0);
    }

    public string GetOverlayID()
    {
        // Removes Unity's "(Clone)" suffix, so an instantiated overlay reports the name of its
        // source.
        return miniatureOverlay.sprite.name.Replace("(Clone)","");
    }
}
