using System;

#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

    public enum PresenceID
    {
        DefaultPresence,
        TubiEditor,
        shop,
        chat, 
        challenge,
        friendship_request,
        ending_small_loan,
        ending_company,
    }

    public interface IPresenceManager
    {
        /// <summary>
        /// Activate and set the state associated with the identifier presence.
        /// </summary>
        /// <param name="id"> Identifier presence.</param>
        /// <returns> if the action has been ok</returns>
        bool ActivatePresence(PresenceID id);

        /// <summary>
        /// Initialize Presence manager
        /// </summary>
        void Initialize(Action onComplete);
    }

