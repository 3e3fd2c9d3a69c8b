/*
 * Shows the channel's follower count through a number updater, a level icon and a
 * subscriber-engagement icon in one of three slots. A brief up or down arrow appears when
 * engagement changed since the last refresh. UpdateFollowers runs on enable and on channel-updated
 * events. The channel and the baseline engagement are captured together on the first call where
 * DataManager exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UICommonFollowers : MonoBehaviour
    {
        [SerializeField] Image youtuberLevelIcon;
        [SerializeField] Image subsEngagementIcon;
        [SerializeField] Image subsEngagementIconMax;
        [SerializeField] Image subsEngagementIconMin;

        [SerializeField] GameObject goingUp;
        [SerializeField] GameObject goingDown;

        public UICommonNumberUpdater moneyUpdater;

        private DB.Channel channel;

        private int previousEngagement;

        void Awake()
        {
            goingUp.SetActive(false);
            goingDown.SetActive(false);
        }

        void OnEnable()
        {
            goingUp.SetActive(false);
            goingDown.SetActive(false);

            UpdateFollowers();
        }

        public void OnChannelUpdated( GameEventData data)
        {
            UpdateFollowers();
        }

        void UpdateFollowers()
        {
            if (DataManager.get != null && channel == null)
            {
                // Taking the baseline at the same moment as the channel makes the first refresh
                // compute a change of zero, so no arrow shows.
                previousEngagement = DataManager.get.subs.SubsEngagement;
                channel = DataManager.get.utubeChannel;
            }

            if( channel != null && moneyUpdater != null )
            {
                moneyUpdater.UpdateValue( channel.followers );
            }

            youtuberLevelIcon.gameObject.SetActive(true);
            // The level icon comes from the follower count recorded at the start of the day, not
            // from the live followers passed to moneyUpdater.
            youtuberLevelIcon.sprite = IconsManager.get.GetYoutuberLevelIcon( DB.Channel.GetYoutuberLevel( (int)DataManager.get.db.GoalsMilestonesUnlocked.InitDayFollowers ), true );

            // Below 15 uses the min slot, above 85 the max slot, and 15 to 85 inclusive the middle
            // slot; e.g. 15 is middle and 86 is max, and only one slot is left active.
            if (DataManager.get.subs.SubsEngagement < 15)
            {
                subsEngagementIconMin.sprite = IconsManager.get.GetSubscribersEngagementIcon((float)DataManager.get.subs.SubsEngagement);
                subsEngagementIcon.gameObject.SetActive(false);
                subsEngagementIconMax.gameObject.SetActive(false);
                subsEngagementIconMin.gameObject.SetActive(true);
            }
            else if(DataManager.get.subs.SubsEngagement > 85)
            {
                subsEngagementIconMax.sprite = IconsManager.get.GetSubscribersEngagementIcon((float)DataManager.get.subs.SubsEngagement);
                subsEngagementIcon.gameObject.SetActive(false);
                subsEngagementIconMax.gameObject.SetActive(true);
                subsEngagementIconMin.gameObject.SetActive(false);
            }
            else
            {
                subsEngagementIcon.sprite = IconsManager.get.GetSubscribersEngagementIcon((float)DataManager.get.subs.SubsEngagement);
                subsEngagementIcon.gameObject.SetActive(true);
                subsEngagementIconMax.gameObject.SetActive(false);
                subsEngagementIconMin.gameObject.SetActive(false);
            }

            // Compared with the previous refresh, then the baseline moves on, so each change
            // triggers one arrow.
            int followersEngagedChange = DataManager.get.subs.SubsEngagement - previousEngagement;
            previousEngagement = DataManager.get.subs.SubsEngagement;

            if (followersEngagedChange > 0)
            {
                goingUp.SetActive(true);
                // Hides the arrow after 2 seconds; the coroutine runs on this object, and OnEnable
                // clears both arrows in case a disable cut it short.
                StartCoroutine(Utils.DelayedFunction(() => { goingUp.SetActive(false); }, 2.0f));
            }
            else if (followersEngagedChange < 0)
            {
                goingDown.SetActive(true);
                StartCoroutine(Utils.DelayedFunction(() => { goingDown.SetActive(false); }, 2.0f));
            }
        }
    }
}
