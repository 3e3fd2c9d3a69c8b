/*
 * Runs the video editor's timeline, a row of clip widgets parented into fixed slots whose order is
 * the order of the video. Adding, removing and swapping clips each rebuild the links between
 * neighbouring clips. They then recompute each clip's score and the total score and play up or
 * down feedback at the end of the frame. A swap animates both widgets, then exchanges their
 * editor_index values and list positions. DiscardMovements repeats such swaps until a moved clip
 * is back at the index saved by RecordMovements. Connection runs left to right: the first clip is
 * connected, and each later clip is connected only if the one before it is and their link string
 * holds a '1'.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UIEditorVideoTimelinePanel : MonoBehaviour
    {
        /// <summary>
        /// Position in this list is the timeline position: after RelocateInstances the widget at
        /// index i sits under m_clipsSlots[i], and neighbours, connection and scores are all read
        /// in this order.
        /// </summary>
        private readonly List<UIEditorVideoClip> _clipInstances = new List<UIEditorVideoClip>();

        #region Render points - Editor score

        [SerializeField] private TextMeshProUGUI _renderPoints;
        [SerializeField] private Color32 _colorNormal;
        [SerializeField] private Color32 _colorRed;

        [SerializeField] private Animator _animScore;
        [SerializeField] private GameObject _effectScore;
        [SerializeField] private GameObject _videoConectedBonus;
        [SerializeField] private TextMeshProUGUI _textVideoScore;
        [SerializeField] private Slider _sliderVideoScore;

        /// <summary>
        /// Score of the last feedback shown; starts at 0 and decides whether the next change plays
        /// the Up or the Down animation.
        /// </summary>
        private int oldVideoScore;
        #endregion

        #region Clips

        /// <summary>
        /// One parent transform per timeline position, in left-to-right order.
        /// </summary>
        [SerializeField] private Transform[] m_clipsSlots;

        #endregion

        private UIEditorVideo _uiController;
        /// <summary>
        /// Editor index saved by RecordMovements; DiscardMovements moves the clip back to it and
        /// then sets it to 0 again.
        /// </summary>
        private int _recordedClipIndex;

        public List<UIEditorVideoClip> ClipInstances => _clipInstances;

        Coroutine clipScoreFeedbackCoroutine;

        /// <summary>
        /// Copy of a widget's local position, rotation and scale, taken before a swap so each
        /// widget can get its own pose back under its new slot.
        /// </summary>
        class TransformData
        {
            public Vector3 Position;
            public Quaternion Rotation;
            public Vector3 Scale;

            public TransformData(Transform t)
            {
                Position = t.localPosition;
                Rotation = t.localRotation;
                Scale = t.localScale;
            }
        }

        #region CLIPS TOOLS

        /// <summary>
        /// Keeps the controller that the other methods read video data and selection from, and
        /// empties the timeline and the score bar.
        /// </summary>
        public void Initialize(UIEditorVideo controller)
        {
            _uiController = controller;
            _sliderVideoScore.value = 0;
            _videoConectedBonus.SetActive(false);

            ClearClips();
            ResetLinks(0);
        }

        /// <summary>
        /// Nothing happens if the clip has no widget in the timeline; otherwise the whole timeline
        /// is relinked and rescored, because one changed clip can change its neighbours' links and
        /// every later clip's connection.
        /// </summary>
        public void UpdateUIClip(DB.VideoClip clip)
        {
            UIEditorVideoClip uIEditorClip = GetUIClip(clip);
            if (uIEditorClip != null)
            {
                uIEditorClip.UICommonVideoClip.SetClip(clip);
                UpdateScore(true);
                UpdateRenderPoints();
                uIEditorClip.ShowActiveEffect(VideoEffectUtility.HasAnyEffect(clip));
            }
        }

        /// <summary>
        /// Shows remaining over total, for example "3/10" in the normal colour; at 0 or below the
        /// text turns red.
        /// </summary>
        public void UpdateRenderPoints()
        {
            if (_renderPoints != null)
            {
                int renderPoints = _uiController.VideoData.RemainingRenderPoints;
                int totalRenderPoints = _uiController.VideoData.TotalRenderPoints;
                _renderPoints.text = LocaleManager.formatNumber(renderPoints) + "/" + LocaleManager.formatNumber(totalRenderPoints);

                if (renderPoints > 0)
                {
                    _renderPoints.color = _colorNormal;
                }
                else
                {
                    _renderPoints.color = _colorRed;
                }
            }
        }

        /// <summary>
        /// Because a clip is connected only when the clip before it is, a connected last clip means
        /// the whole chain is connected; an empty timeline returns false.
        /// </summary>
        public bool IsConnected()
        {
            return _clipInstances.Count >= 1 && _clipInstances[_clipInstances.Count - 1].IsConnected;
        }

        /// <summary>
        /// Returns a new list in timeline order, one entry per widget.
        /// </summary>
        public List<DB.VideoClip> GetVideoClips()
        {
            List<DB.VideoClip> clips = new List<DB.VideoClip>();
            _clipInstances.ForEach(x => clips.Add(x.VideoClip));
            return clips;
        }

        /// <summary>
        /// Pass false to keep the current links and connection flags, as ActiveMovement does while
        /// a clip is lifted; otherwise links are rebuilt before scoring.
        /// </summary>
        public void UpdateScore(bool updateLinks)
        {
            if (updateLinks) UpdateLinks();

            bool isVideoConnected = IsConnected();
            List<DB.VideoClip> clips = GetVideoClips();

            int videoScore = DB.Video.GetVideoScore(clips, isVideoConnected);
            for (int i = 0; i < _clipInstances.Count; i++)
            {
                _clipInstances[i].UICommonVideoClip.SetScore(DB.Video.GetClipScore(clips, i));
            }

            _videoConectedBonus.SetActive(isVideoConnected);
            // The slider gets the score before clamping; the text shows it clamped to 0 through
            // the editor maximum.
            _sliderVideoScore.value = _uiController.VideoData.Video.GetScoreRangeEditor(videoScore);
            videoScore = Mathf.Clamp(videoScore, 0, _uiController.VideoData.Video.GetScoreRangeEditorMax());
            _textVideoScore.text = LocaleManager.formatNumber(videoScore);

            if (videoScore >= 0)
            {
                _effectScore.SetActive(true);
            }
            else
            {
                _effectScore.SetActive(false);
            }

            // Stops feedback that is still waiting for the end of the frame, so several updates in
            // one frame compare only the latest score with oldVideoScore.
            if (clipScoreFeedbackCoroutine != null)
            {
                StopCoroutine(clipScoreFeedbackCoroutine);
            }

            clipScoreFeedbackCoroutine = StartCoroutine(ApplyScoreChangedFeecback(videoScore));
        }


        private const string animationScoreUp = "Up";
        private const string animationScoreDown = "Down";
        private const string soundScoreUp = "editor_score_suma";
        private const string soundScoreDown = "editor_score_resta";

        /// <summary>
        /// Waits for the end of the frame, then plays the animation and sound for the direction of
        /// the change and stores the new score; an equal score plays nothing and keeps the old
        /// value.
        /// </summary>
        IEnumerator ApplyScoreChangedFeecback(int videoScore)
        {
            yield return new WaitForEndOfFrame();

            if (videoScore > oldVideoScore)
            {
                _animScore.Play(animationScoreUp, -1, 0.0f);
                SoundManager.instance.PlaySound(soundScoreUp, 0, 1);
                oldVideoScore = videoScore;
            }
            else if (videoScore < oldVideoScore)
            {
                _animScore.Play(animationScoreDown, -1, 0.0f);
                SoundManager.instance.PlaySound(soundScoreDown, 0, 1);

                oldVideoScore = videoScore;

            }
        }

        public int GetNumClips()
        {
            return _clipInstances.Count;
        }

        /// <summary>
        /// A clip whose id is already in the timeline is ignored. The new widget takes the slot at
        /// the current count, clamped to the last slot, and the clip gets that index: with 2 clips
        /// in place it goes to slot 2 with editor index 2.
        /// </summary>
        public void AddClip(DB.VideoClip clip, UIEditorVideoClip prefab)
        {
            //Already exits
            if (_clipInstances.Exists(x => x.VideoClip != null && x.VideoClip.id == clip.id))
                return;

            int targetIndex = Mathf.Clamp(_clipInstances.Count, 0, m_clipsSlots.Length - 1);
            clip.UseInEdition(true, targetIndex);

            Action<UIEditorVideoClip> onSelectClip = OnSelectClip;
            Action<UIEditorVideoClip> onClipFocus = _uiController.OnClipFocus;

            UIEditorVideoClip newEditorClip = Instantiate(prefab, m_clipsSlots[targetIndex]);
            newEditorClip.Initialize(targetIndex, clip, onSelectClip, onClipFocus, inTimeline: true, showRenderCost: false);
            _clipInstances.Add(newEditorClip);

            UpdateScore(true);
        }

        /// <summary>
        /// When no controller is active (mouse or keyboard), clicking a clip also starts moving it
        /// before it is selected.
        /// </summary>
        void OnSelectClip(UIEditorVideoClip editorClip)
        {
            if (InputManager.instance != null && !InputManager.instance.ControllerActive) _uiController.OnMoveActiveClip();

            _uiController.SelectClip(editorClip);
        }

        /// <summary>
        /// Destroys the widgets holding this clip and drops them and any widget without a clip from
        /// the list. It then reparents the rest to slots 0 to n-1, so the gap closes, and rescores.
        /// </summary>
        public void RemoveClip(DB.VideoClip clip)
        {
            clip.UseInEdition(false);

            _clipInstances.ForEach(x =>
            {
                if (x.VideoClip != null && x.VideoClip.id == clip.id &&
                    x.gameObject != null) Destroy(x.gameObject);
            });

            _clipInstances.RemoveAll(x => x.VideoClip == null || x.VideoClip.id == clip.id);

            RelocateInstances();
            UpdateScore(true);
        }

        /// <summary>
        /// Returns null if the clip is not in the timeline; otherwise the widget also becomes the
        /// first selected object for navigation.
        /// </summary>
        public UIEditorVideoClip SelectClip(DB.VideoClip clip)
        {
            UIEditorVideoClip uIEditorClip = GetUIClip(clip);
            if (uIEditorClip != null)
            {
                _uiController.SetFirstSelected(uIEditorClip.gameObject);
            }
            return uIEditorClip;
        }

        public UIEditorVideoClip GetUIClip(DB.VideoClip clip)
        {
            if (clip == null) return null;

            foreach (var item in _clipInstances)
            {
                if (item.VideoClip != null && item.VideoClip.id == clip.id)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Null when the timeline is empty.
        /// </summary>
        public DB.VideoClip FirstVideoClip
        {
            get
            {
                if (_clipInstances.Count <= 0) return null;

                return _clipInstances[0].VideoClip;
            }
        }

        #endregion

        /// <summary>
        /// With no clip the recorded index is 0.
        /// </summary>
        public void RecordMovements(DB.VideoClip clip = null)
        {
            _recordedClipIndex = clip != null ? clip.editor_index : 0;
        }

        /// <summary>
        /// Moves one position per call: each SwitchClips calls this method again when its animation
        /// ends, until the clip reaches the recorded index. Then the clip is dropped, the record is
        /// reset and onComplete runs. Example: recorded 1, current 3 swaps with the left clip twice
        /// (3 to 2, 2 to 1), then drops. This needs SwitchClips to update editor_index.
        /// </summary>
        public void DiscardMovements(DB.VideoClip clip, Action onComplete = null)
        {
            int currentIndex = clip.editor_index;
            DB.VideoClip innerClip = null;

            if (_recordedClipIndex < currentIndex)
            {
                innerClip = GetLeftClip(clip);
            }
            else if (_recordedClipIndex > currentIndex)
            {
                innerClip = GetRightClip(clip);
            }

            if (innerClip != null)
            {
                SwitchClips(clip, innerClip, () => DiscardMovements(clip, onComplete));
            }
            else
            {
                ActiveMovement(clip, false, () =>
                {
                    _recordedClipIndex = 0;
                    onComplete?.Invoke();
                });
            }
        }

        /// <summary>
        /// If either clip is null or absent, onFinished still runs at once, so chains such as
        /// DiscardMovements go on to their end.
        /// </summary>
        public void SwitchClips(DB.VideoClip a, DB.VideoClip b, Action onFinished = null)
        {
            //Check if we can switch the clips
            if (a == null || b == null ||
                    !_clipInstances.Exists(x => x.VideoClip.id == a.id) ||
                    !_clipInstances.Exists(x => x.VideoClip.id == b.id))
            {
                onFinished?.Invoke();
                return;
            }

            int indexA = _clipInstances.FindIndex(x => x.VideoClip.id == a.id);
            int indexB = _clipInstances.FindIndex(x => x.VideoClip.id == b.id);

            // Poses are copied before either widget starts to move.
            TransformData dataA = new TransformData(_clipInstances[indexA].transform);
            TransformData dataB = new TransformData(_clipInstances[indexB].transform);

            // Each widget animates toward the other; the swap of data, list and parents runs only
            // in the second widget's completion callback.
            _clipInstances[indexA].MoveTo(_clipInstances[indexB]);
            _clipInstances[indexB].MoveTo(_clipInstances[indexA], () =>
            {
                int aux = a.editor_index;
                a.editor_index = b.editor_index;
                b.editor_index = aux;

                // After the list swap, RelocateInstances reparents both widgets to their new
                // slots. Then each widget gets back its own pre-move local pose: the one now at
                // indexA was B, so it takes dataB.
                UIEditorVideoClip clipAux = _clipInstances[indexA];
                _clipInstances[indexA] = _clipInstances[indexB];
                _clipInstances[indexB] = clipAux;

                RelocateInstances();

                RestoreLocalTransformData(indexA, dataB);
                RestoreLocalTransformData(indexB, dataA);

                UpdateScore(true);
                onFinished?.Invoke();
            });
        }

        /// <summary>
        /// If the clip has no widget, the timeline is still rescored and onFinished runs. Lifting a
        /// clip (active true) clears its links and the facing links of both neighbours. When the
        /// widget's movement ends, links are rebuilt only on a drop.
        /// </summary>
        public void ActiveMovement(DB.VideoClip videoClip, bool active, Action onFinished)
        {
            UIEditorVideoClip clip = GetUIClip(videoClip);
            if (clip == null)
            {
                UpdateScore(true);
                onFinished?.Invoke();
                return;
            }

            if (active)
            {
                clip.ResetLinks();

                DB.VideoClip leftClip = GetLeftClip(clip.VideoClip);
                UIEditorVideoClip leftUIEditorClip = GetUIClip(leftClip);
                if (leftUIEditorClip != null) leftUIEditorClip.ResetRightLinks();

                DB.VideoClip rightClip = GetRightClip(clip.VideoClip);
                UIEditorVideoClip rightUIEditorClip = GetUIClip(rightClip);
                if (rightUIEditorClip != null) rightUIEditorClip.ResetLeftLinks();
            }

            clip.ActiveMovement(active, () =>
            {
                UpdateScore(!active);
                SoundManager.instance.PlaySound("editor_add_clip", 0, 1);
                onFinished?.Invoke();
            });
        }

        /// <summary>
        /// Returns null when the clip is not in the timeline or is the first one.
        /// </summary>
        public DB.VideoClip GetLeftClip(DB.VideoClip clip)
        {
            Predicate<UIEditorVideoClip> predicate = x => x.VideoClip.id == clip.id;

            if (!_clipInstances.Exists(predicate)) return null;

            int index = _clipInstances.FindIndex(predicate);

            if (index <= 0) return null;

            return _clipInstances[index - 1].VideoClip;
        }

        /// <summary>
        /// Returns null when the clip is not in the timeline or is the last one.
        /// </summary>
        public DB.VideoClip GetRightClip(DB.VideoClip clip)
        {
            Predicate<UIEditorVideoClip> predicate = x => x.VideoClip.id == clip.id;

            if (!_clipInstances.Exists(predicate)) return null;

            int index = _clipInstances.FindIndex(predicate);

            if (_clipInstances.Count - 1 <= index) return null;

            return _clipInstances[index + 1].VideoClip;
        }

        #region LINKS

        /// <summary>
        /// Links each neighbouring pair from left to right, so a pair's connection is known before
        /// the next pair is checked. The outer sides of the first and last clip get "000". A single
        /// clip has no pairs and is set connected on its own; an empty list changes nothing.
        /// </summary>
        void UpdateLinks()
        {
            for (int i = 0; i < _clipInstances.Count - 1; i++)
            {
                UpdateLinks(_clipInstances[i], _clipInstances[i + 1], i);
            }

            if (_clipInstances.Count == 1)
            {
                _clipInstances[0].IsConnected = true;
            }

            //Start and end of links
            if (_clipInstances.Count >= 1)
            {
                _clipInstances[0].SetLeftLinks("000");
                _clipInstances[_clipInstances.Count - 1].SetRightLinks("000");
            }
        }

        /// <summary>
        /// The link string comes from the left clip's outgoing and the right clip's incoming
        /// connections. Example: with a connected left clip, "010" connects the right clip and
        /// "000" does not, and every clip after a "000" link also stays unconnected.
        /// </summary>
        void UpdateLinks(UIEditorVideoClip prev, UIEditorVideoClip next, int index)
        {
            DB.VideoClip prevClip = prev.VideoClip;
            DB.VideoClip nextClip = next.VideoClip;

            string link = DB.VideoClipDAO.GetConnections(prevClip.connections_out, nextClip.connections_in);
            prev.SetRightLinks(link);
            next.SetLeftLinks(link);

            if (index == 0)
            {
                prev.IsConnected = true;
            }

            next.IsConnected = prev.IsConnected ? link.IndexOf('1') != -1 : false;
        }

        /// <summary>
        /// Resets every widget except the last one.
        /// </summary>
        void ResetLinks(int startIndex = 0)
        {
            for (int i = 0; i < _clipInstances.Count - 1; i++)
            {
                _clipInstances[i].ResetLinks(startIndex);
            }
        }

        #endregion

        #region CLIPS TOOLS

        void ClearClips()
        {
            _clipInstances.ForEach(x =>
            {
                if (x != null && x.gameObject != null) Destroy(x.gameObject);
            });

            _clipInstances.Clear();
        }



        /// <summary>
        /// Reparenting with worldPositionStays false would change nothing of the local pose, but
        /// the pose is saved and set again so each widget keeps its local values, and any animated
        /// offset, under its new slot.
        /// </summary>
        void RelocateInstances()
        {
            for (int i = 0; i < _clipInstances.Count; i++)
            {
                Vector3 pos = _clipInstances[i].transform.localPosition;
                Quaternion rot = _clipInstances[i].transform.localRotation;
                Vector3 scale = _clipInstances[i].transform.localScale;
                _clipInstances[i].transform.SetParent(m_clipsSlots[i], false);
                _clipInstances[i].transform.localPosition = pos;
                _clipInstances[i].transform.localRotation = rot;
                _clipInstances[i].transform.localScale = scale;
            }
        }

        void RestoreLocalTransformData(int clipIndex, TransformData data)
        {
            _clipInstances[clipIndex].transform.localPosition = data.Position;
            _clipInstances[clipIndex].transform.localRotation = data.Rotation;
            _clipInstances[clipIndex].transform.localScale = data.Scale;
        }
        #endregion
    }
}
