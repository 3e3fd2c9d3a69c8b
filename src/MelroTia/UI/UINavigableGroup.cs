/*
 * Switches keyboard and gamepad navigation on or off for every Selectable beneath this object, and
 * restores each one's original navigation when it is turned back on. OnEnable and ActiveNavigation
 * call UpdateNavigation. It gathers child selectables, caching each one's navigation the first
 * time it is seen, and combines this group's Navigable flag with those of enclosing groups. If the
 * result is false, every item gets mode None; if true, each gets its cached navigation back.
 * CheckSavedItems drops cached entries whose object is gone or that no longer sit under this
 * group.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace MelroTia.UI
{

    public class UINavigableGroup : MonoBehaviour
    {
        private struct NavigableItem
        {
            public Selectable Selectable;
            /// <summary>
            /// Captured when the item is first cached and never refreshed, so the original settings
            /// survive being switched to None.
            /// </summary>
            public Navigation InitialNavigation;

            public NavigableItem(Selectable selectable)
            {
                Selectable = selectable;
                InitialNavigation = Selectable.navigation;
            }
        }

        [SerializeField] private bool _navigable;
        [SerializeField] private bool _ignoreParentGroups;

        public bool Navigable { get => _navigable; private set => _navigable = value; }
        public bool IgnoreParentGroups { get => _ignoreParentGroups; private set => _ignoreParentGroups = value; }

        private readonly List<NavigableItem> _items = new List<NavigableItem>();

        

        public void ActiveNavigation(bool isActiveNavigation) {
            Navigable = isActiveNavigation;
            UpdateNavigation();
        }       

        
        private void OnEnable()
        {
            UpdateNavigation();
        }


        

#region NAVIGATION
        

        private void UpdateNavigation()
        {
            List<Selectable> items = GetChildSelectables();
            bool navigable = Navigable;

            if (navigable && !IgnoreParentGroups)
            {
                // The array begins with this group itself and then goes outward. Navigation ends
                // up off if any group, up to and including the first one that ignores its parents,
                // is off.
                UINavigableGroup[] parentGroups = GetComponentsInParent<UINavigableGroup>();

                for (int i = 0; i < parentGroups.Length; i++)
                {
                    navigable &= parentGroups[i].Navigable;
                    if (!navigable || parentGroups[i].IgnoreParentGroups)
                        break;
                }
            }
            

            for (int i = 0; i < items.Count; i++)
            {
                if (navigable)
                    items[i].navigation = GetInitialNavigationFor(items[i]);
                else
                    items[i].navigation = new Navigation { mode = Navigation.Mode.None };
            }
        }

        private List<Selectable> GetChildSelectables()
        {
            CheckSavedItems();
            // Includes inactive children so their navigation is cached before they appear. Items
            // already cached keep the navigation they were first saved with.
            SaveSelectables(GetComponentsInChildren<Selectable>(true));

            List<Selectable> items = new List<Selectable>();

            for (int i = 0; i < _items.Count; i++)
            {
                items.Add(_items[i].Selectable);
            }

            return items;
        }

        private Navigation GetInitialNavigationFor(Selectable item)
        {
            if (item == null || item.gameObject == null)
                return Navigation.defaultNavigation;

            CheckSavedItems();
            return _items.Find(x => x.Selectable.GetInstanceID() == item.GetInstanceID()).InitialNavigation;
        }

#endregion
        private void SaveSelectables(params Selectable[] selectables)
        {
            if (selectables == null || selectables.Length == 0)
                return;

            CheckSavedItems();

            for (int i = 0; i < selectables.Length; i++)
            {
                if (selectables[i] != null && selectables[i].gameObject != null)
                {
                    if (!_items.Exists(x => x.Selectable.GetInstanceID() == selectables[i].GetInstanceID()))
                    {
                        _items.Add(new NavigableItem (selectables[i]));
                    }
                }
            }
        }

        private void CheckSavedItems()
        {
            // Walks backward so that RemoveAt does not skip the entry after a removed one.
            for (int i = _items.Count - 1; i >= 0; i--)
            {

                // Unity's == null is also true for destroyed objects, so destroyed selectables are
                // dropped here.
                if (_items[i].Selectable == null || _items[i].Selectable.gameObject == null)
                {
                    _items.RemoveAt(i);
                    continue;
                }
            }

            for (int i = _items.Count - 1; i >= 0; i--)
            {

                // A Selectable inside an inner group also counts for any outer group, so both
                // groups update it.
                UINavigableGroup[] parentGroups = _items[i].Selectable.GetComponentsInParent<UINavigableGroup>();
                bool belongsToThisGroup = false;

                for (int j = 0; j < parentGroups.Length; j++)
                {
                    if (parentGroups[j].GetInstanceID() == GetInstanceID())
                    {
                        belongsToThisGroup = true;
                        break;
                    }
                }

                if (!belongsToThisGroup)
                {
                    _items.RemoveAt(i);
                    continue;
                }
            }
        }
    }
}
