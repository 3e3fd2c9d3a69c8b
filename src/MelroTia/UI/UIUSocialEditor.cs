/*
 * Runs the screen where a newly taken social post is captioned and then either published or
 * discarded. Start resolves the post's current caption and loads its image, date and tagged
 * trends. LoadPhotoPanel then waits one second and calls ShowShortcuts(1), which opens the
 * description panel. After a further 0.15 seconds, ShowShortcuts(2) registers the Cancel and
 * Publish shortcuts and wires the description button. Cancel deletes the post, its trend rows and
 * its image and returns to the idle state, while Publish runs SaveEdition, which applies trend,
 * NPC and engagement effects, broadcasts the published-post event and moves to the social feed
 * state.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using DB;
using TMPro;

namespace MelroTia.UI {
public class UIUSocialEditor : UIScreen 
{
    [Header("Data")]
    [SerializeField] private UIUSocialData _socialData = null;

    [Header("Filters")]
    [SerializeField] private Image _postImage = null;
    [SerializeField] private GameObject _panelFilter = null;
    [SerializeField] private UIUSocialEditorFilter _filterPrefab = null;

    [Header("Description")]
    [SerializeField] private GameObject _panelDescription = null;
    [SerializeField] private TMP_InputField _inputField = null;

    [Header("Shortcuts")]
    [SerializeField] private UICommonShortcuts _shortcuts = null;

    [Header("Buttons")]
    [SerializeField] private UIButtonBase descriptionButton;
    [SerializeField] private UICommonTrendingPanel trendPanel;
    [SerializeField] private TextMeshProUGUI photoDate;

    [SerializeField] private Animator UIAnimator = null;
    /// <summary>
    /// Optional helper on the input field; when present, its IsUsing flag blocks Cancel and Publish
    /// just as a focused field does.
    /// </summary>
    private UIInputHandle _inputHandle = null;
    /// <summary>
    /// True only while the phase 2 shortcuts are registered; HideShortcuts checks it so that it
    /// does nothing when nothing was shown.
    /// </summary>
    private bool _isListeningShortcuts = false;
    private bool _isActiveInputField = false;
    /// <summary>
    /// Caption resolved from the post in Start; OnEndEditDescription replaces it only with
    /// non-blank input.
    /// </summary>
    private string _description = null;
    /// <summary>
    /// Trend rows tagged on the post, loaded once in Start and reused by SaveEdition.
    /// </summary>
    private List<USocialTrend> trends = null;
    /// <summary>
    /// Set on disable and not cleared anywhere in this class; while it is set, SaveEdition returns
    /// without publishing.
    /// </summary>
    private bool exiting = false;
    /// <summary>
    /// Remembers across a disable/enable cycle whether the publish shortcuts were showing, so
    /// OnEnable can restore them.
    /// </summary>
    private bool _resumeShortcuts = false;

    #region Initialization

    private void Awake()
    {
        if (_inputField != null)
        {
            _inputHandle = _inputField.GetComponent<UIInputHandle>();
        }
    }

    private void Start()
    {
        // Picks the getLiteral overload by the highest parameter present, so param1 and param2 set
        // with param3 null uses the two-argument form; lower parameters are passed as they are,
        // even if null.
        if (_socialData.SelectedPost.text == null)
        {
            _description = string.Empty;
        }
        else
        {
            if (_socialData.SelectedPost.param3 != null)
            {
                _description = LocaleManager.getLiteral(_socialData.SelectedPost.text, _socialData.SelectedPost.param1, _socialData.SelectedPost.param2, _socialData.SelectedPost.param3);
            }
            else if (_socialData.SelectedPost.param2 != null)
            {
                _description = LocaleManager.getLiteral(_socialData.SelectedPost.text, _socialData.SelectedPost.param1, _socialData.SelectedPost.param2);
            }
            else if (_socialData.SelectedPost.param1 != null)
            {
                _description = LocaleManager.getLiteral(_socialData.SelectedPost.text, _socialData.SelectedPost.param1);
            }
            else
            {
                _description = LocaleManager.getLiteral(_socialData.SelectedPost.text);
            }
        }
        // Cleared first so no earlier sprite shows while the image loads; the callback marks the
        // loaded sprite as owned so OnDestroy frees it.
        _postImage.sprite = null;
        _socialData.SelectedPost.LoadPostImage(delegate(Sprite sprite){
            _postImage.sprite = sprite;
            _updatedSprite = true;
        });
        GameDateTime d = new GameDateTime(_socialData.SelectedPost.publish_date);
        photoDate.text = d.GetfullDateString();
        // Loads the trend rows linked to this post's id and adds each one to the trend panel.
        trends = ManagerSingleton<DataManager>.get.db.USocialTrend.FillByPost(_socialData.SelectedPost.id);
        
        for (int i = 0; i < trends.Count; i++)
        {
            trendPanel.AddTrend(trends[i].trend, false, 11);
        }
        // Starts the timed panel sequence that ends with the publish shortcuts active.
        LoadPhotoPanel();
    }    
    protected override void OnEnable()
    {
        base.OnEnable();
        // Restores the publish shortcuts only if they were active when the screen was disabled;
        // the flag is consumed so this happens once.
        if (_resumeShortcuts)
        {
            _resumeShortcuts = false;
            ShowShortcuts(2);
        }
    }

    protected override void OnDisable()
    {
        exiting = true;

        base.OnDisable();

        // Captured before HideShortcuts resets _isListeningShortcuts to false; reading it
        // afterwards would always give false.
        _resumeShortcuts = _isListeningShortcuts;
        HideShortcuts();
    }

    /// <summary>
    /// True once LoadPostImage's callback has delivered a sprite; only then is the sprite destroyed
    /// along with this screen.
    /// </summary>
    private bool _updatedSprite = false;
    private void OnDestroy()
    {
        if (_updatedSprite && _postImage != null && _postImage.sprite != null)
        {
            Destroy(_postImage.sprite);
        }
    }

    /// <summary>
    /// Deletes the post image and drops the selection; does nothing when there is no data or no
    /// selected post.
    /// </summary>
    private void DeleteSelectedPost()
    {
        if (_socialData != null)
        {
            if (_socialData.SelectedPost != null)
            {
                _socialData.SelectedPost.DeletePostImage();
                _socialData.SelectedPost = null;
            }
        }
    }

    private void OnCancel()
    {
        // While the caption is being typed, Cancel only moves selection back to the description
        // button instead of discarding the post.
        if(_inputField.isFocused || (_inputHandle != null && _inputHandle.IsUsing))
        {
            SetFirstSelected(descriptionButton.gameObject);
        }
        else
        {
            // Trend rows are matched by the selected post's id, so both deletes must run before
            // DeleteSelectedPost sets SelectedPost to null.
            ManagerSingleton<DataManager>.get.db.USocialPostDB.Delete(_socialData.SelectedPost);
            ManagerSingleton<DataManager>.get.db.USocialTrend.DeleteData((USocialTrend ut) => { return ut.post == _socialData.SelectedPost.id; });
            DeleteSelectedPost();

            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
        }
    }

    //Shortcuts

    private void ShowShortcuts(int phase)
    {
        // Clears the current selection before each phase so no control stays selected while the
        // shortcuts change.
        SetFirstSelected(null);

        if(phase == 1)
        {
            // Phase 1 registers no shortcuts itself; LoadPanelDescription calls back with phase 2
            // after its delay.
            LoadPanelDescription();
        }
        else if(phase == 2)
        {
            _shortcuts.ShowShortcut(InputManager.inputs.UI.Cancel, "_ui_shortcuts_cancel", OnCancel);
            _shortcuts.ShowShortcut(GePublishInput(), "_ui_shortcuts_publish", SaveEdition);
            _isListeningShortcuts = true;
        }
        else
        {
            Debug.LogWarning(new NotImplementedException("Phase = " + phase));
        }
        
    }

    private void HideShortcuts()
    {
        // Returns at once when phase 2 never ran, so repeated calls are harmless.
        if(!_isListeningShortcuts) { return; }

        _isListeningShortcuts = false;
        _shortcuts.HideShortcut(InputManager.inputs.UI.Cancel);
        _shortcuts.HideShortcut(InputManager.inputs.UI.TapClick);
        // The publish action may itself be TapClick or AlternateButton1, depending on the
        // controller, so both are hidden along with Submit.
        _shortcuts.HideShortcut(GePublishInput());
        _shortcuts.HideShortcut(InputManager.inputs.UI.Submit);
    }

    //~Shortcuts

    #endregion

    #region Panels

    private int _activePanel = 1; //Needs to be 1 because it mimics the "Next" from the animation state before

    #region Photo Panel
    private void LoadPhotoPanel()
    {
        // Removes all shortcuts, then after one second advances to phase 1, which opens the
        // description panel.
        _shortcuts.ClearAll();
        Wait(1f, delegate
        {
            ShowShortcuts(1);
        });
    }

    #endregion

    #region Description Panel
    private void LoadPanelDescription()
    {
        _shortcuts.ClearAll();
        // Fires the animator's Next trigger; the input wiring happens 0.15 seconds later inside
        // the Wait callback.
        UIAnimator.SetTrigger("Next");
        Wait(0.15f, delegate
        {
            ShowShortcuts(2);
            // Listeners are removed before being added, so re-entering this phase does not stack
            // duplicate click handlers.
            descriptionButton.onClick.RemoveAllListeners();
            descriptionButton.onClick.AddListener(delegate
            {
                if (_inputHandle != null)
                {
                    // The helper's callback copies any non-blank returned text into the field and
                    // reselects the description button; blank text leaves the field unchanged.
                    _inputHandle.Init((string text)=>
                    {
                        if(!string.IsNullOrEmpty(text) && !string.IsNullOrWhiteSpace(text))
                        {
                            _inputField.text = text;
                        }
                        SetFirstSelected(descriptionButton.gameObject);
                    });
                }
                // Whether or not the helper exists, the click is then forwarded to the input field
                // itself.
                Utils.ItemClick(_inputField.gameObject);
            });
            _inputField.onEndEdit.RemoveAllListeners();
            _inputField.onEndEdit.AddListener(DescriptionEditEnd);

            SetFirstSelected(descriptionButton.gameObject);
        });
    }
    #endregion

    #region Filter Panel
    private void LoadAvaibleFilters()
    {
        Debug.LogWarning(new NotImplementedException());
        
    }

    private void UnloadAvailableFilters()
    {
        Debug.LogWarning(new NotImplementedException());
    }

    private void LoadSelectedFilter()
    {
        Debug.LogWarning(new NotImplementedException());
    }
    #endregion

    #endregion

    #region Description Input and Save

    private void DescriptionEditEnd(string descriptiontext)
    {
        // The trim runs in a coroutine rather than inline; it removes only trailing newlines, so
        // "hi\n\n" becomes "hi" while inner newlines stay.
        StartCoroutine(Utils.DelayedFunction(delegate
        {
            if (!string.IsNullOrEmpty(_inputField.text))
            {
                _inputField.text = _inputField.text.TrimEnd('\n');
            }
        }, 0));
        // Selection returns to the description button immediately, before the deferred trim runs.
        SetFirstSelected(descriptionButton.gameObject);
    }

    private void DeactiveDescriptionInputField()
    {
        // Acts only when the field is flagged active; the flag is cleared first, so a second call
        // does nothing.
        if(!_isActiveInputField) { return; }
        _isActiveInputField = false;

        _inputField.DeactivateInputField();
        SetFirstSelected(null);

        _inputField.onEndEdit.RemoveListener(OnEndEditDescription);
    }

    private void OnEndEditDescription(string content)
    {
        DeactiveDescriptionInputField();

        // Blank or whitespace-only content keeps the previous caption, and the field is then reset
        // to whichever caption is kept, so entering "   " restores the earlier text.
        if (!string.IsNullOrEmpty(content) && !string.IsNullOrWhiteSpace(content))
        {
            _description = content;
        }

        _inputField.text = _description;
    }

    private void SaveEdition()
    {
        // Publishing is ignored after the screen has been disabled or while the caption is still
        // being edited.
        if(exiting || _inputField.isFocused || (_inputHandle != null && _inputHandle.IsUsing))
        {
            return;
        }

        List<TrendName> trendNames = new List<TrendName>();
        bool postInGalaxyDisco = false;

        if (trends != null)
        {
            USocialPostDBDAO.EvaluatePostTrends(_socialData.SelectedPost);
            // Collects the trend names for the published-post event payload.
            trends.ForEach(delegate (USocialTrend trend) {
                trendNames.Add(trend.trend);
            });

            // For each trend with stored data, this records the photo use under the post's image
            // name, adds capturable trends to today's list, flags Galaxy Disco and, for people
            // trends, applies a tag interaction to the matching NPC; trends with no data are
            // skipped.
            trends.ForEach(delegate (USocialTrend trend) {
                TrendData trendData = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(trend.trend);
                if (trendData != null)
                {
                    trendData.UsedTrendPhoto("usocial", "image_" + _socialData.SelectedPost.id);
                    if (trendData.capturable) //Veficamos se já usou essa trend hoje
                    {
                        ManagerSingleton<DataManager>.get.trends.AddDailyTrend(trend.trend);
                    }
                    if (trendData.trend == TrendName.GalaxyDisco) //Verificamos se adicionou um Post na festa Galaxy Disco
                    {
                        postInGalaxyDisco = true;
                    }
                    if (trendData.type == TrendType.People) //Verificamos se eh uma pessoa e adicionamos o NPC
                    {
                        YoutuberID npc = ManagerSingleton<NPCManager>.get.GetYoutuberIDByTrendName(trendData.trend);
                        if (npc != YoutuberID.None)
                        {
                            Youtuber npcData = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(npc);
                            if (npcData != null)
                            {
                                npcData.ApplySocialInteraction(SocialInteraction.TagOnSnapLife);
                                AnalyticsTracker.TrackEvent(AnalyticsCategoty.NPC, "Photo", npc.ToString(), 1);
                            }
                        }
                    }
                    // Disposes each looked-up TrendData once its effects are applied.
                    trendData.Dispose();
                }
            });
        }

        // Commits the typed caption into _description, keeping the old one for blank input, then
        // stores it as the post text with the format parameters cleared.
        OnEndEditDescription(_inputField.text);
        _socialData.SelectedPost.text = _description;
        _socialData.SelectedPost.param1 = null;
        _socialData.SelectedPost.param2 = null;
        _socialData.SelectedPost.param3 = null;

        // Likes are generated before the event data is built, so the payload's Likes value
        // includes them.
        USocialPostDBDAO.GeneratePostLikes(_socialData.SelectedPost);

        USocialPost data = new USocialPost {
            Author = YoutuberID.you,
            Trends = trendNames.ToArray(),
            Likes = _socialData.SelectedPost.likes
        };

        // The event data is assigned before Broadcast so that listeners read this post.
        ManagerSingleton<DataManager>.get.PostPublishedEvent.data = new USocialPostPublishedEventData(data, _socialData.SelectedPost);
        ManagerSingleton<DataManager>.get.PostPublishedEvent.Broadcast();

        USocialPostDBDAO.MarkUsedTrendToday(_socialData.SelectedPost);
        // A Galaxy Disco post scales the engagement action by the PartyGuy badge value; every
        // other post uses a multiplier of 1.
        if(postInGalaxyDisco)
        {   
            float multiplier = ManagerSingleton<DataManager>.get.db.Badges.GetBadgeValue(BadgeType.PartyGuy,1);
            ManagerSingleton<DataManager>.get.subs.RegisterAction(EngagementAction.InstaLifePost, multiplier);
        }
        else
        {
            ManagerSingleton<DataManager>.get.subs.RegisterAction(EngagementAction.InstaLifePost, 1);
        }
        
        ManagerSingleton<DataManager>.get.db.USocialPostDB.RemoveLeftOverPost();

        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIUSocial");
        AnalyticsTracker.TrackEvent(AnalyticsCategoty.Features, "Youtuber", "Photo", 1);
    }

    #endregion

    #region General Functions

    /// <summary>
    /// Runs the action once the current frame has ended.
    /// </summary>
    private void Wait(Action onAction)
    {
        Wait(0f, onAction);
    }

    private void Wait(float duration, Action onAction)
    {
        StartCoroutine(Waiting(duration, onAction));
    }

    private IEnumerator Waiting(float duration, Action onAction)
    {
        // A zero or negative duration waits only until the end of the frame; otherwise it yields
        // Yielder.Seconds for the given duration, and a null action is skipped.
        if (duration <= 0f)
        {
            yield return Yielder.EndOfFrame;
        }
        else
        {
            yield return Yielder.Seconds(duration, "UIUSocialEditor");
        }

        if(onAction != null)
        {
            onAction.Invoke();
        }
    }

    private InputAction GePublishInput()
    {
        // Returns TapClick when the input manager exists and no controller is active; with a
        // controller, or with no manager, it returns AlternateButton1.
        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
        {
            return InputManager.inputs.UI.TapClick;
        }

        return InputManager.inputs.UI.AlternateButton1;
    }

    #endregion
}
}
