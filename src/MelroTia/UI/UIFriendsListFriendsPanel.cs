/*
 * Holds an array of NPC info templates set in the inspector, with no behaviour of its own.
 */
using DB;
using UnityEngine;

namespace MelroTia.UI
{
    public class UIFriendsListFriendsPanel : MonoBehaviour
    {
        [SerializeField]
        UITemplateInfoNPC[] m_friendsList;
    }
}
