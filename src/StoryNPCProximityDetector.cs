/*
 * Makes an NPC turn its head toward the player while the player is inside its trigger, and for
 * some street NPCs shows a subscriber-engagement icon. Setup runs from Start and classifies the
 * parent by name prefix. Story NPCs load their Youtuber record. Generated NPCs always look and
 * show no icon. All others look with a chance that grows with channel level. OnTriggerEnter sets
 * the IK look target after several checks can stop it, and OnTriggerExit clears the target and
 * hides the icon.
 */
using DB;
using UnityEngine;

/// <summary>
/// Look towards the player when it's in front of it, if the NPC is not talking to somebody else.
/// </summary>
public class StoryNPCProximityDetector : MonoBehaviour
{
    private IkControl ik;
    private bool isStoryNPC;

    private bool lookPlayer;
    private bool showIcon;

    private Youtuber youtuber;
    private Sprite iconSprite;
    private UIWorldTooltipsIconNoBackground tooltipIcon;
    private RandomCharacterController characterController;
    private CharacterBase characterBase;

    void Start()
    {
        Setup();
    }

    public void Setup()
    {
        // If no IkControl is found, both trigger handlers do nothing.
        ik = transform.parent.GetComponentInChildren<IkControl>();
        isStoryNPC = transform.parent.name.StartsWith("StoryNPC_");

        if(!isStoryNPC)
        {
            if (transform.parent.name.StartsWith("GeneratedNPC"))
            {
                lookPlayer = true;
                showIcon = false;
                return;
            }

            // Probability depending on team growth
            float acceptProb = Mathf.Lerp(0, 100.0f, (int)ManagerSingleton<DataManager>.Instance.utubeChannel.youtuber_level / 4.0f);

            // acceptProb = Lerp(0, 100, level / 4), and Mathf.Lerp clamps t. Level 2 gives 50
            // percent, and level 4 or above gives 100 percent.
            if (Random.Range(0, 100.0f) <= acceptProb)
            {
                lookPlayer = true;

                // Always try to get subs from everyone (not only from projects)
                characterController = transform.parent.GetComponentInChildren<RandomCharacterController>();

                if (characterController != null)
                {
                    if (characterController.IsStreetRandom)
                    {
                        // Only street-random characters get the icon. Others may look without
                        // showing one, since showIcon keeps its default false.
                        showIcon = true;
                    }
                }
            }
            else
            {
                lookPlayer = false;
            }
        }
        else
        {
            characterBase = transform.parent.GetComponent<CharacterBase>();
            StoryNPCController _controller = transform.parent.GetComponent<StoryNPCController>();

            if (_controller != null)
            {
                // youtuber stays null without a controller or record, which later skips the
                // relation check and the detection event.
                youtuber = ManagerSingleton<DataManager>.Instance.db.Youtuber.GetByID(_controller.youtuberID);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (isStoryNPC)
        {
            StoryNPCController _storyNPCController = transform.parent.GetComponent<StoryNPCController>();
            if(_storyNPCController != null && !_storyNPCController.isNPCInteractable)
            {
                return;
            }

            // The detection event is raised before the relation check, so an NPC still at Unknown
            // relation raises it but does not look at the player.
            if(youtuber != null)
            {
                //Try to speak with every story npc inside the streets if available
                ManagerSingleton<NPCManager>.Instance.RaiseOnEnterStoryNPCDetectionRadius(youtuber.id);

                if (youtuber.relation_level <= SocialRelationLevel.Unknown)
                {
                    return;
                }
            }

            // An anchor animation flagged ignoreLookAt blocks the look. The same check is made
            // through the controller for other NPCs.
            characterBase = transform.parent.GetComponent<CharacterBase>();
            if (characterBase != null && characterBase.currentPositionAnchor != null
                && characterBase.currentPositionAnchor.animation != null
                && characterBase.currentPositionAnchor.animation.ignoreLookAt)
            {
                return;
            }
        }
        else
        {
            if (!lookPlayer)
            {
                return;
            }

            if (characterController != null && characterController.charBase != null && characterController.charBase.currentPositionAnchor != null
                && characterController.charBase.currentPositionAnchor.animation != null
                && characterController.charBase.currentPositionAnchor.animation.ignoreLookAt)
            {
                return;
            }
        }

        // Only a collider tagged Player counts. The player must have a head hook and a vanish of
        // zero, and the target is the head's parent transform.
        if (other.gameObject.tag == "Player" && ik != null)
        {
            CharacterBase _playerCharacter = ManagerSingleton<PlayerManager>.Instance.CharacterBase;
            if (_playerCharacter != null && _playerCharacter.hooksManager != null && _playerCharacter.hooksManager.head != null && ManagerSingleton<PlayerManager>.Instance.playerVisibility.vanish == 0)
            {
                ik.SetTargetLookAt(_playerCharacter.hooksManager.head.parent);

                //Story NPCs do not show the icon
                if (!isStoryNPC && lookPlayer && showIcon)
                {
                    ShowSubscriberEmotion();
                }
            }
        }
    }

    /// <summary>
    /// Buckets engagement by 20: for example, 65 floors to 3 and uses the middle weights shifted by
    /// 2. 100 gives 5, which also takes the middle branch shifted by 4. The clamp keeps the result
    /// between 0 and 5.
    /// </summary>
    private void ShowSubscriberEmotion()
    {
        if (iconSprite == null)
        {
            int _emotion = 0;
            int _percentage = Mathf.FloorToInt(ManagerSingleton<DataManager>.Instance.subs.SubsEngagement / 20.0f);
            if (_percentage == 0)
            {
                _emotion = MathHelpers.WeightedRandom(50, 25, 15);
            }
            else if (_percentage == 4)
            {
                _emotion = MathHelpers.WeightedRandom(15, 25, 50) + 2;
            }
            else
            {
                _emotion = MathHelpers.WeightedRandom(20, 50, 20) + _percentage - 1;
            }

            //clamp emotion from 0 to 5
            _emotion = Mathf.Clamp(_emotion, 0, 5);

            // The sprite is cached, so the emotion is rolled only on the first display for this
            // component.
            iconSprite = ManagerSingleton<IconsManager>.Instance.GetSubscribersEngagementIcon(_emotion);
        }

        tooltipIcon = ManagerSingleton<UIManager>.Instance.WorldTooltips.GetWorldIconNoBackground(GetInstanceID(), transform.position);
        tooltipIcon.SetTooltipIcon(gameObject, iconSprite);
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player" && ik != null)
        {
            // Clearing runs even for NPCs that never looked. Dropping the tooltip reference lets
            // the next enter request a fresh icon.
            ik.SetTargetLookAt(null);

            if(tooltipIcon != null)
            {
                tooltipIcon.Hide();
                tooltipIcon = null;
            }
        }
    }
}
