using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DB;
using MelroTia.Dialogues;
using MelroTia.SavedataSystem.Internal;

namespace MelroTia.UI
{
    // Photo mode: shows the trends in frame, lets the player pose, dance or look at the camera, and
    // takes the photo: it becomes a post of the player with those trends, opened in the social editor.
    // A quick capture is taken at once; otherwise the player shoots with the shortcut.
    public class UIPhoto : UIScreen
    {
        [SerializeField] private DialogueEmotion[] _poses;
        [SerializeField] private UICommonTrendingPanel _trendsPanel;
        [SerializeField] private UICommonShortcuts _shortcuts;
        [SerializeField] private GameObject _info;
        [SerializeField] private UIUSocialData _socialData;
        [SerializeField] private Vector2Int _photoSize = new Vector2Int(1024, 1024);
        [SerializeField] private float _trendsRefreshSeconds = 1f;

        public event Action<Dances> OnDancing;
        public event Action<DialogueEmotion> OnPosing;
        public event Action<List<TrendName>> OnTrendsUpdated;

        public DialogueEmotion[] Poses => _poses;

        private UIPhotoData _data;
        private List<TrendName> _trends = new List<TrendName>();
        private int _pose = -1;
        private int _dance = -1;
        private float _nextTrendsUpdate;
        private bool _taking;

        public void TakePhoto(UIPhotoData data)
        {
            _data = data;
            _taking = false;
            if (data.Mode == PhotoMode.QuickCapture)
            {
                UpdateTrends();
                StartCoroutine(cCapture());
            }
        }

        public void ShowUIInfo()
        {
            _info.SetActive(true);
            _shortcuts.ShowShortcut(InputManager.inputs.UI.Submit, "_ui_shortcuts_photo", () => StartCoroutine(cCapture()));
            _shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton1, "_ui_shortcuts_pose", NextPose);
            _shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton2, "_ui_shortcuts_dance", NextDance);
            _shortcuts.ShowShortcut(InputManager.inputs.UI.Sort, "_ui_shortcuts_look_camera", () => ManagerSingleton<PlayerManager>.get.ToggleLookAtCam());
        }

        // The trends in frame: those of the place around the player and of the youtubers the photo is for.
        public void UpdateTrends()
        {
            List<TrendName> trends = ManagerSingleton<DataManager>.get.trends.GetSceneTrends(ManagerSingleton<PlayerManager>.get.Player.transform.position);
            if (_data != null)
            {
                foreach (YoutuberID youtuber in _data.Youtubers)
                {
                    TrendData trend = ManagerSingleton<DataManager>.get.db.TrendData.GetByCharacter(youtuber);
                    if (trend != null && !trends.Contains(trend.trend))
                    {
                        trends.Add(trend.trend);
                    }
                }
            }
            _trends = trends;
            _trendsPanel.UpdateTrends(_trends, false, 10, false);
            OnTrendsUpdated?.Invoke(_trends);
        }

        private void Update()
        {
            if (_data != null && !_taking && Time.unscaledTime >= _nextTrendsUpdate)
            {
                _nextTrendsUpdate = Time.unscaledTime + _trendsRefreshSeconds;
                UpdateTrends();
            }
        }

        private void NextPose()
        {
            CharacterBase player = ManagerSingleton<PlayerManager>.get.CharacterBase;
            if (_pose >= 0)
            {
                _poses[_pose].CancelEmotion(player);
            }
            _pose = _pose + 1 < _poses.Length ? _pose + 1 : -1;
            DialogueEmotion pose = _pose >= 0 ? _poses[_pose] : null;
            if (pose != null)
            {
                pose.PlayEmotion(player);
            }
            OnPosing?.Invoke(pose);
        }

        private void NextDance()
        {
            DAO db = ManagerSingleton<DataManager>.get.db;
            List<DancesUnlocked> dances = db.DancesUnlocked.Fill();
            CharacterBase player = ManagerSingleton<PlayerManager>.get.CharacterBase;
            _dance = _dance + 1 < dances.Count ? _dance + 1 : -1;
            Dances dance = _dance >= 0 ? db.Dances.GetByID(dances[_dance].dance_id) : null;
            if (dance != null)
            {
                player.PlayDance(dance);
            }
            else
            {
                player.StopDance();
            }
            OnDancing?.Invoke(dance);
        }

        private IEnumerator cCapture()
        {
            if (_taking)
            {
                yield break;
            }
            _taking = true;
            _info.SetActive(false);
            _shortcuts.ClearAll();
            yield return Yielder.EndOfFrame;

            Camera camera = CameraManager.get.GetMainCamera();
            RenderTexture rt = new RenderTexture(_photoSize.x, _photoSize.y, 32);
            Texture2D photo = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
            camera.targetTexture = rt;
            camera.Render();
            RenderTexture.active = rt;
            photo.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
            photo.Apply();
            camera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);

            DAO db = ManagerSingleton<DataManager>.get.db;
            USocialPostDB post = new USocialPostDB
            {
                youtuber = YoutuberID.you,
                content_type = USocialContent.Selfie,
                publish_date = ManagerSingleton<TimeManager>.get.Time.Value,
                viewed = true
            };
            db.USocialPostDB.Save(post);
            foreach (TrendName trend in _trends)
            {
                db.USocialTrend.Save(new USocialTrend { post = post.id, trend = trend }, true);
            }
            SaveGamedataManagerBase.get.SaveTexture(GameManager.GameId, USocialPostDB.TextureFolder, post.ImageId, photo);
            _socialData.SelectedPost = post;
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIUSocialEditor");
        }
    }
}
