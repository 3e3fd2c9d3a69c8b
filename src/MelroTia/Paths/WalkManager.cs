using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MelroTia.Manager;

namespace MelroTia.Paths
{
    // Where a story NPC is by its path calendars (it stands at its walk point when that scene is set up), who holds it still, and the
    // walks it is sent on.
    public class WalkManager : MonoBehaviour, IGameEventListener
    {
        private IStoryNPCWalkable _walkable;
        private readonly Dictionary<int, int> _locks = new Dictionary<int, int>();
        private WalkPointName _walkPoint;
        private int _walks;

        public bool IsLocked => _locks.Count > 0;

        // The NPC it walks; a prefab's (NPCManager.storyNPCs) answers through its own component.
        private IStoryNPCWalkable Walkable => _walkable ?? (_walkable = GetComponent<IStoryNPCWalkable>());

        public void Initialize(IStoryNPCWalkable walkable)
        {
            _walkable = walkable;
            _locks.Clear();
            _walkPoint = null;
            ManagerSingleton<SceneManager>.get?.changeSceneEvent?.AddListener(this);
        }

        private void Start()
        {
            StandAtWalkPoint();
        }

        private void OnDestroy()
        {
            ManagerSingleton<SceneManager>.get?.changeSceneEvent?.RemoveListener(this);
        }

        // A scene set up: the NPC nobody holds goes to its calendar's walk point when that point is in this scene, and out of sight
        // when it is in another.
        public void OnBroadcast(GameEventData data)
        {
            StandAtWalkPoint();
        }

        public string GetObjectName()
        {
            return name;
        }

        private void StandAtWalkPoint()
        {
            if (IsBusy() || ManagerSingleton<SceneManager>.get == null || GetScene() == SceneType.None)
            {
                return;
            }
            WalkPoint walkPoint = GetScene() == ManagerSingleton<SceneManager>.get.currentScene ? GetWalkpoint(GetCurrentWalkPointName()) : null;
            if (walkPoint != null)
            {
                Walkable.WarpToWalkpoint(walkPoint, true, () => Walkable.ShowNPC(true));
            }
            else
            {
                Walkable.HideNPC(true);
            }
        }

        public bool IsLockedExcept(int controllerId)
        {
            return _locks.Keys.Any(id => id != controllerId);
        }

        public void LockStoryNPC(int controllerId, int priority = 0)
        {
            _locks[controllerId] = priority;
        }

        public void UnlockStoryNPC(int controllerId, bool restorePosition = false)
        {
            if (_locks.Remove(controllerId) && restorePosition && !IsLocked)
            {
                _walkPoint = null;
                Walkable.RestorePositionAnchor();
            }
        }

        public void UnlockAll()
        {
            _locks.Clear();
            _walkPoint = null;
        }

        public bool IsWalking()
        {
            return _walks > 0;
        }

        public bool IsBusy()
        {
            return IsLocked || IsWalking();
        }

        public WalkPointName GetCurrentWalkPointName()
        {
            return _walkPoint ?? GetActiveCalendar()?.WalkPoint;
        }

        public SceneType GetScene()
        {
            WalkPointName walkPoint = GetCurrentWalkPointName();
            return walkPoint is null ? SceneType.None : walkPoint.WalkPointScene;
        }

        public bool IsInScene(SceneType scene)
        {
            return GetScene() == scene;
        }

        public WalkPoint GetWalkpoint(WalkPointName name)
        {
            if (name is null)
            {
                return null;
            }
            return ScenePaths.get != null ? ScenePaths.get.GetWalkPoint(name) : name.FindWalkPoint();
        }

        // Walks to final; from another scene the NPC enters at the first point of its path found here,
        // and a final point in another scene takes it out of sight.
        public void MoveNPC(int controllerId, WalkPointName start, WalkPointName final, Action onFinished = null)
        {
            if (!CanMove(controllerId))
            {
                onFinished?.Invoke();
                return;
            }
            _walkPoint = final;
            _walks++;
            Action done = () => { _walks--; onFinished?.Invoke(); };
            WalkPoint target = GetWalkpoint(final);
            if (target == null)
            {
                Walkable.HideNPC(false, done);
            }
            else if (GetWalkpoint(start) == null)
            {
                PathData path = ScenePaths.get != null ? ScenePaths.get.GetPath(start, final) : null;
                WalkPoint entry = path?.nodes.Select(n => GetWalkpoint(n.next)).FirstOrDefault(wp => wp != null) ?? target;
                Walkable.WarpToWalkpoint(entry, false, () => Walkable.ShowNPC(false, () => Walkable.ApplyWalkpoint(target, done, true)));
            }
            else
            {
                Walkable.ApplyWalkpoint(target, done, true);
            }
        }

        public void ForceMoveNPC(int controllerId, Vector3 destination, Quaternion rotation, Action onComplete)
        {
            AICharacterControl agent = Walkable.CharBase != null ? Walkable.CharBase.GetComponent<AICharacterControl>() : null;
            if (agent == null || !CanMove(controllerId))
            {
                onComplete?.Invoke();
                return;
            }
            _walks++;
            agent.SetTarget(destination, rotation, () => { _walks--; onComplete?.Invoke(); });
        }

        // Another controller holding a higher priority lock keeps the NPC where it is.
        private bool CanMove(int controllerId)
        {
            _locks.TryGetValue(controllerId, out int priority);
            return !_locks.Any(l => l.Key != controllerId && l.Value > priority);
        }

        public PathCalendar GetDefaultCalendar(bool isCollaborator = false)
        {
            return ActiveCalendars(isCollaborator).Select(c => c.DefaultCalendar).FirstOrDefault(c => c != null);
        }

        public PathCalendar GetActiveCalendar(bool isCollaborator = false, bool useDefault = true)
        {
            GameDateTime time = ManagerSingleton<TimeManager>.get.Time;
            foreach (StoryNPCPathCalendar calendars in ActiveCalendars(isCollaborator))
            {
                PathCalendar calendar = calendars.GetCurrentCalendar(time, Walkable.GetRelationLevel());
                if (calendar != null)
                {
                    return calendar;
                }
            }
            return useDefault ? GetDefaultCalendar(isCollaborator) : null;
        }

        private IEnumerable<StoryNPCPathCalendar> ActiveCalendars(bool isCollaborator)
        {
            GameDateTime time = ManagerSingleton<TimeManager>.get.Time;
            return Walkable.PathCalendars.Where(c => c != null && c.IsActiveCalendar(time, Walkable.GetRelationLevel(), isCollaborator, Walkable.IsLivingWithPlayer())).OrderByDescending(c => c.Priority);
        }
    }
}
