/*
 * Puts the icon for a given youtuber into the avatar image.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class UIWorldMapAvatarBox : MonoBehaviour
{
    public Image m_playerAvatar;

    public void ConfigureNPCIconInside(YoutuberID npc)
    {
        ManagerSingleton<IconsManager>.instance.GetYoutuberIcon(npc, m_playerAvatar);
    }
}
