using System.Collections.Generic;
using UnityEngine;
using DB;

namespace MelroTia.UI
{
    // The social feed: the posts and private messages published so far, newest first; showing
    // them marks them viewed.
    public class UIUSocial : UIScreen
    {
        [SerializeField] private UIUSocialPostBox _prefabPost;
        [SerializeField] private Transform _anchor;
        [SerializeField] private UICommonShortcuts _shortcuts;

        private readonly List<UIUSocialPostBox> _posts = new List<UIUSocialPostBox>();

        protected override void OnEnable()
        {
            base.OnEnable();
            foreach (UIUSocialPostBox box in _posts)
            {
                Destroy(box.gameObject);
            }
            _posts.Clear();
            float now = ManagerSingleton<TimeManager>.get.Time.Value;
            foreach (USocialPostDB post in ManagerSingleton<DataManager>.get.db.USocialPostDB.FillData(
                p => p.publish_date <= now, (a, b) => b.publish_date.CompareTo(a.publish_date)))
            {
                UIUSocialPostBox box = Instantiate(_prefabPost, _anchor);
                box.Init(post);
                _posts.Add(box);
                post.viewed = true;
            }
            if (_posts.Count > 0)
            {
                SetFirstSelected(_posts[0].gameObject);
            }
            _shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, "_ui_shortcuts_back", OnDoCancelAction);
        }
    }
}
