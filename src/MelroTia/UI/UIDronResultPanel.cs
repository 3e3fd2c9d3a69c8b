using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelroTia.UI
{
    // The end of a recording: the clips captured, their trends and the recording score; the player
    // keeps the project or discards it (the results state listens to both events).
    public class UIDronResultPanel : MonoBehaviour
    {
        [SerializeField] private UICommonClip _prefabClip;
        [SerializeField] private Transform _anchorClips;
        [SerializeField] private UICommonTrendingPanel _trendingPanel;
        [SerializeField] private TextMeshProUGUI _score;
        [SerializeField] private UICommonShortcuts _shortcuts;
        [SerializeField] private GameEvent onSaveProjectEvent;
        [SerializeField] private GameEvent onDiscardProjectEvent;

        private readonly List<UICommonClip> _clips = new List<UICommonClip>();

        public void InitPanel(UICaptureVideo parentScreen, VideoCreationData videoData)
        {
            foreach (UICommonClip clip in _clips)
            {
                Destroy(clip.gameObject);
            }
            _clips.Clear();
            if (videoData.clips != null)
            {
                foreach (DB.VideoClip clip in videoData.clips)
                {
                    UICommonClip uiClip = Instantiate(_prefabClip, _anchorClips);
                    uiClip.SetClip(clip);
                    _clips.Add(uiClip);
                }
            }
            if (_clips.Count > 0)
            {
                parentScreen.SetFirstSelected(_clips[0].gameObject, true);
            }
            _trendingPanel.ClearTrends();
            _trendingPanel.AddTrends(videoData.trends, false, 10, false);
            _score.text = videoData.video != null ? LocaleManager.formatNumber(videoData.video.score_recording) : string.Empty;

            _shortcuts.ClearAll();
            _shortcuts.ShowShortcut(InputManager.inputs.UI.Submit, "_ui_shortcuts_save", () => onSaveProjectEvent.Broadcast());
            _shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, "_ui_shortcuts_discard", () => onDiscardProjectEvent.Broadcast());
        }
    }
}
