/*
 * Panel that pages through a list of video URLs, with one dot per video. It plays each video and
 * shows a localized title, description and main title chosen by the page index. Init builds the
 * dots only on its first call, resets to the first page and registers D-pad shortcuts, which
 * OnDisable removes. The next and previous buttons, the mouse-hover flag and the shortcuts all
 * move one shared index. Going past the last video closes the panel and puts the shortcut bar back
 * in its saved position.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Video;
using MelroTia;
using MelroTia.UI;

public class UIMainMenuVersionUpdatePanel : MonoBehaviour
{
    [SerializeField]
    private UIMainMenu _uIMainMenu;

    private List<VersionUpdateDotButton> _dotButtons;

    [SerializeField]
    private GameObject _nextButton;

    [SerializeField]
    private GameObject _previousButton;

    [SerializeField]
    private VideoPlayer _videoPlayer;

    [SerializeField]
    private VersionUpdateDotButton _dotButton;

    [SerializeField]
    private Transform _dotsButtonAnchor;

    [SerializeField]
    private TextMeshProUGUI _videoTitleText;

    /// <summary>
    /// The page index is appended to each base key to pick the text for the current page.
    /// </summary>
    private string _videoTitleBaseKey = "_ui_whatsnew_title_video_";

    [SerializeField]
    private TextMeshProUGUI _videoDescriptionText;

    private string _videoDescriptionBaseKey = "_ui_whatsnew_description_video_";

    [SerializeField]
    private TextMeshProUGUI _mainTitleText;


    private string _mainTitleBaseKey = "_ui_whatsnew_main_title_";

    [SerializeField]
    private UICommonShortcuts _shortcuts;

    [SerializeField]
    private Transform _closeButtonPosition;

    [SerializeField]
    private float _timeToShowShortcuts;

    private List<string> videoList;

    /// <summary>
    /// Current page index into both _dotButtons and videoList, which have equal counts after the
    /// first Init.
    /// </summary>
    private short _dotButtonCounter;

    private bool _opened = false;
    public void Init(List<string> videos)
    {
        // A null list leaves the panel untouched; an empty list reaches ClosePanel below.
        if (videos == null)
            return;
        
        RefreshSelectable();

        // The shortcut bar position is saved before the bar moves beside the close button, so
        // ClosePanel can put it back.
        _prevShortcutsPos = _shortcuts.transform.position;
        _shortcuts.transform.position = _closeButtonPosition.position;
        StartCoroutine(cShowShortcuts());
        
        // The dots and videoList are fixed on the first Init; later calls ignore the videos
        // argument.
        if (!_opened)
        {
            _dotButtons = new List<VersionUpdateDotButton>();
            videoList = videos;
            for (int i = 0; i < videoList.Count; i++)
            {
                var dotButton = Instantiate(_dotButton, _dotsButtonAnchor);
                _dotButtons.Add(dotButton);
            }
            _opened = true;
        }

        if (_dotButtons != null && _dotButtons.Count > 0)
        {
            // Deselect uses the old index before it is reset, so reopening after page 3 clears
            // that dot and highlights the first.
            _dotButtons[_dotButtonCounter].Deselected();
            _dotButtons[0].Selected();
        }

        _dotButtonCounter = 0;
        _previousButton.SetActive(false);


        // With an empty list, ClosePanel runs at once and deactivates the panel.
        if (videoList == null || (videoList != null && videoList.Count == 0))
        {
            ClosePanel();
        }
        else
        {
            _videoPlayer.url = videoList[0];
            _videoPlayer.Play();
            
            _videoTitleText.text = LocaleManager.getLiteral(_videoTitleBaseKey + "0");
            _videoDescriptionText.text = LocaleManager.getLiteral(_videoDescriptionBaseKey + "0");
            _mainTitleText.text = LocaleManager.getLiteral(_mainTitleBaseKey + "0");
        }

        if (InputManager.get != null)
        {
            InputManager.get.RegisterInputAction(InputManager.inputs.UI.DpadRight, OnShortCutRight);
            InputManager.get.RegisterInputAction(InputManager.inputs.UI.DPadLeft, OnShortCutLeft);
        }
    }

    private void OnDisable()
    {
        // The handle is set by RefreshSelectable, which Init calls.
        StopCoroutine(_refreshButtonCoroutine);
        if (InputManager.get == null) return;
        InputManager.get.RemoveInputAction(InputManager.inputs.UI.DpadRight, OnShortCutRight);
        InputManager.get.RemoveInputAction(InputManager.inputs.UI.DPadLeft, OnShortCutLeft);
    }

    IEnumerator cShowShortcuts()
    {
        // The shortcut bar appears after _timeToShowShortcuts, showing only the close shortcut.
        yield return new WaitForSeconds(_timeToShowShortcuts);
        ShowShortcuts();
    }

    void ShowShortcuts()
    {
        if (!_shortcuts.gameObject.activeSelf)
        {
            _shortcuts.gameObject.SetActive(true);
        }

        _shortcuts.ClearAll();
        _shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, "_common_close_window", ClosePanel);
    }

    protected void OnShortCutRight(InputAction.CallbackContext context)
    {
        OnNextButtonClick(true);
    }

    protected void OnShortCutLeft(InputAction.CallbackContext context)
    {
        // The left shortcut acts only while the previous button is shown, that is, not on page 0.
        if (_previousButton.activeSelf)
            OnPreviousButtonClick(true);
    }


    Coroutine _refreshButtonCoroutine;

    public void RefreshSelectable()
    {
        _refreshButtonCoroutine = StartCoroutine(Utils.DelayedFunction(() => {
            _uIMainMenu.SetFirstSelected(_nextButton);
        }));
    }

    public void OnNextButtonClick(bool fromShortCut = false)
    {
        // Clicks are ignored when no controller is active and the mouse is not over a button,
        // unless they come from a shortcut.
        if (InputManager.get != null && !InputManager.get.ControllerActive && !mouseOnButton && !fromShortCut )
            return;

        if (_dotButtons == null)
            return;



        // On the last page, Next closes the panel instead of advancing. For example, with 3
        // videos, index 2 closes it.
        if (_dotButtonCounter >= _dotButtons.Count - 1)
        {
            ClosePanel();
            return;
        }
        _dotButtons[_dotButtonCounter].Deselected();
        // Leaving page 0 is the only point where the previous button needs to appear.
        if (_dotButtonCounter == 0)
        {
            _previousButton.SetActive(true);
        }
        _dotButtonCounter++;
        _dotButtons[_dotButtonCounter].Selected();

        _videoPlayer.url = videoList[_dotButtonCounter];
        _videoPlayer.Play();
        UpdateTexts();
    }


    public void OnPreviousButtonClick(bool fromShortCut = false)
    {

        if (InputManager.get != null && !InputManager.get.ControllerActive && !mouseOnButton && !fromShortCut )
            return;

        if (_dotButtons == null)
            return;


        _dotButtons[_dotButtonCounter].Deselected();
        _dotButtonCounter--;
        _dotButtons[_dotButtonCounter].Selected();

        if (_dotButtonCounter == 0)
        {
            _previousButton.SetActive(false);
        }

        _videoPlayer.url = videoList[_dotButtonCounter];
        _videoPlayer.Play();
        UpdateTexts();

        // Focus goes back to the next button twice: through RefreshSelectable, and again 0.1
        // seconds later through cSelectButton.
        RefreshSelectable();
        StartCoroutine(cSelectButton());
    }

    private void UpdateTexts()
    {
        _videoTitleText.text = LocaleManager.getLiteral(_videoTitleBaseKey + _dotButtonCounter.ToString());
        _videoDescriptionText.text = LocaleManager.getLiteral(_videoDescriptionBaseKey + _dotButtonCounter.ToString());
        _mainTitleText.text = LocaleManager.getLiteral(_mainTitleBaseKey + _dotButtonCounter.ToString());
    }

    IEnumerator cSelectButton()
    {
        yield return Yielder.Seconds(0.1f, "UIMainMenuVersionUpdatePanel");
        UIManager.get.EventSystem.SetSelectedGameObject(_nextButton.gameObject);
    }

    bool mouseOnButton;

    public void OnEnterButton()
    {
        if (InputManager.get != null && InputManager.get.ControllerActive)
            return;

        mouseOnButton = true;
    }

    public void OnExitButton()
    {
        if (InputManager.get != null && InputManager.get.ControllerActive)
            return;

        mouseOnButton = false;
    }

    public void NewButtonEntered(GameObject button)
    {
        if (_dotButtons == null)
            return;
        
        // Hovering the last dot activates the next button.
        if(button == _dotButtons[_dotButtons.Count - 1].gameObject)
        {
            _nextButton.SetActive(true);
        }
    }

    private Vector3 _prevShortcutsPos;

    private void ClosePanel()
    {
        // Restores the position saved in Init and clears the shortcuts before hiding the panel,
        // which triggers OnDisable.
        _shortcuts.transform.position = _prevShortcutsPos;
        _uIMainMenu.FocusMainButtons();
        _shortcuts.ClearAll();
        gameObject.SetActive(false);
    }
}
