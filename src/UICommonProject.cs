/*
 * One project entry in a list, bound to a video record. Init loads the video's screenplay asset
 * from Resources for the icon and title, shows the new badge once, and wires the open button.
 * Entering the button always calls the focus callback, while click, exit and delete are wired only
 * when no controller is active. Each callback receives this entry, so the owner can tell entries
 * apart.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;
using TMPro;
using Random = UnityEngine.Random;


public class UICommonProject : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI title;
    [SerializeField]
    Image screenPlayIcon;
    [SerializeField]
    GameObject newProject;

    private Action<UICommonProject> focusProject;

    public DB.Video Video
    {
        get;
        private set;
    }

    [SerializeField]
    private UIButtonBase deleteButton_keyboard;
    [SerializeField]
    private UIButtonBase openButton;

    [SerializeField]
    private GlobalVars unlockDeleteProjects;

    private Action<UICommonProject> onOpen_keyboard;
    private Action<UICommonProject> onDelete_keyboard;
    private Action<UICommonProject> onExit_keyboard;

    public void Init(DB.Video video, Action<UICommonProject> focusProject,
        Action<UICommonProject> onOpen_keyboard, Action<UICommonProject> onDelete_keyboard, Action<UICommonProject> onExit_keyboard)
    {
        Video = video;
        Screenplay screenplay = Resources.Load<Screenplay>("Screenplays/" + video.screenplay);
        screenPlayIcon.sprite = screenplay.icon;
        title.text = screenplay.screenplayName.locale;
        this.focusProject = focusProject;
        newProject.SetActive(video.is_new);
        // The flag is cleared on the video object right after it is read, so a later Init with the
        // same object hides the badge.
        video.is_new = false;

        deleteButton_keyboard.gameObject.SetActive(false);
        // Listeners are replaced rather than added, so calling Init again does not stack handlers.
        openButton.onEnter.RemoveAllListeners();
        openButton.onEnter.AddListener(FocusProject);

        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
        {
            this.onOpen_keyboard = onOpen_keyboard;
            this.onDelete_keyboard = onDelete_keyboard;
            this.onExit_keyboard = onExit_keyboard;

            openButton.onClick.RemoveAllListeners();
            openButton.onClick.AddListener(OpenProject_keyboard);

            openButton.onExit.RemoveAllListeners();
            openButton.onExit.AddListener(Exit_keyboard);

            // The unlock variable defaults to 0 when unset, which keeps the delete button hidden;
            // it also stays hidden when no delete callback is given.
            int deleteProjects = ManagerSingleton<DataManager>.get.db.Variable.GetVariable(unlockDeleteProjects.ToString(), 0);
            if (onDelete_keyboard != null && deleteProjects != 0)
            {
                deleteButton_keyboard.gameObject.SetActive(true);

                deleteButton_keyboard.onClick.RemoveAllListeners();
                deleteButton_keyboard.onClick.AddListener(DeleteProject_keyboard);
            }
        }
    }

    private void Exit_keyboard()
    {
        onExit_keyboard?.Invoke(this);
    }

    private void OpenProject_keyboard()
    {
        onOpen_keyboard?.Invoke(this);
    }

    private void DeleteProject_keyboard()
    { 
        onDelete_keyboard?.Invoke(this); 
    }

    public void FocusProject()
    {
        focusProject?.Invoke(this);
    }
}
