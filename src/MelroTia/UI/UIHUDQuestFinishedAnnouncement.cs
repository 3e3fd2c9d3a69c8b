/*
 * Shows a quest-finished banner with the localized mission type, the tag-stripped title, and, for
 * ChallengeLogic missions, the ticket reward. A DOTween sequence reveals the object at 0.5 s and
 * calls onView at 2.5 s if it is still active. At 5 s it calls onCompleted and hides itself.
 * Active is true while a run is in progress. Starting again or disabling kills any running
 * sequence, so callbacks from a replaced run never fire.
 */
using DG.Tweening;
using TMPro;
using MelroTia.Manager;
using UnityEngine;

namespace MelroTia.UI{
public class UIHUDQuestFinishedAnnouncement : UIHUDQuestsAnnouncement
{
    [SerializeField]
    private TextMeshProUGUI _textMissionType;
    [SerializeField]
    private TextMeshProUGUI _textMissionTitle;
	[SerializeField]
	private GameObject _tubiticketsText;
	[SerializeField]
	private TextMeshProUGUI _tubiticketsEarned;
    private RectTransform _transform;
    private Vector2 _defaultPosition;
    private DG.Tweening.Sequence _sequence;

    public override void StartAnnouncement(DB.Notification notification, MissionLogic logic, DB.MissionState state, System.Action onView, System.Action onCompleted)
    {
		Active = true;

		if (_sequence != null) 
		{
			_sequence.Kill ();
			_sequence = null;
		}

		// Without mission logic, both callbacks run immediately so whoever is waiting on them is
		// not stalled.
		if (logic == null)
		{
			Active = false;

			gameObject.SetActive(false);
			onView?.Invoke();
			onCompleted?.Invoke();
            return;
		}

		// Builds the locale key from "_ui_quest_" plus the lowercased mission type name.
		_textMissionType.text = LocaleManager.getLiteral("_ui_quest_" + logic.missionType.ToString().ToLower());
		_textMissionTitle.text = LocaleManager.StripTags(notification.text);

		// IsAssignableFrom also accepts subclasses of ChallengeLogic.
		if (typeof(ChallengeLogic).IsAssignableFrom (logic.GetType ())) 
		{
			_tubiticketsText.SetActive(true);
			_tubiticketsEarned.text = LocaleManager.formatMoney (((ChallengeLogic)(logic)).GetTubiTicketsReward (), 0);
		}
        else {
            if(_tubiticketsText != null)
			    _tubiticketsText.SetActive (false);
        }

        _sequence =
            DG.Tweening.DOTween.Sequence () 
		.AppendInterval(0.5f)
		.AppendCallback(() => {
			// If the parent is inactive, calling OnDisable kills this sequence from inside its own
			// callback. Then neither onView nor onCompleted is called for this run.
			if(this.transform.parent.gameObject.activeInHierarchy)
			this.gameObject.SetActive(true);
            else
                OnDisable();
        })
		.AppendInterval(1.5f)
		.AppendCallback(() => {
            return;
		})
		.AppendInterval(0.5f)
		.AppendCallback(() => {
			 if(this.gameObject.activeInHierarchy)
				onView?.Invoke();
		})
		.AppendInterval(2.5f)
		.OnComplete(() => {
        	onCompleted?.Invoke();
        	this.gameObject.SetActive(false);
			Active = false;
		});
    }

    /// <summary>
    /// Starts hidden; StartAnnouncement activates it through the sequence.
    /// </summary>
    void Awake()
    {
        _transform = GetComponent<RectTransform>();
        _defaultPosition = _transform.anchoredPosition;
        gameObject.SetActive(false);
    }

	public override void Hide(){
		gameObject.SetActive(false);
		Active = false;
	}

    /// <summary>
    /// Killing the sequence here stops any later callback from firing once hidden, and Hide resets
    /// Active.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        if (_sequence != null)
        {
            _sequence.Kill();
            _sequence = null;
        }

        Hide();
    }
}

}
