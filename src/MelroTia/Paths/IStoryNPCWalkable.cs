/*
 * Declares what a story NPC exposes for path-based movement: identity, character, walk manager,
 * path calendars, relation level, and whether it lives with the player. It also declares methods
 * to walk, warp, lock, move, show and hide it, most with optional completion callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace MelroTia.Paths
{
    public interface IStoryNPCWalkable
    {
        bool IsActiveDebug { get; }
        YoutuberID YoutuberId { get; }
        CharacterBase CharBase { get; }
        WalkManager Walk { get; }
        List<StoryNPCPathCalendar> PathCalendars { get; }

        SocialRelationLevel GetRelationLevel();
        bool IsLivingWithPlayer();
        void ApplyWalkpoint(WalkPoint wp, Action onFinished = null, bool force = false);

        void WarpToWalkpoint(WalkPoint wp, bool applyAnchorPosition, Action onFinished = null);
        void WarpToPosition(Vector3 position, Quaternion rotation, Action onFinished = null);
        void RestorePositionAnchor(Action onFinished = null);
        /// <summary>
        /// Lock and unlock both take a controller id, but only locking takes a priority, which
        /// defaults to zero.
        /// </summary>
        void LockStoryNPC(int controllerId, int priority = 0);
        void UnlockStoryNPC(int controllerId, bool restorePosition, bool clearForcedDialogue);

        void MoveNPC(int controllerId, WalkPointName start, WalkPointName final, Action<YoutuberID> onFinished = null);

        void ShowNPC(bool immediately, Action onFinished = null);
        void HideNPC(bool immediately, Action onFinished = null);
    }
}
