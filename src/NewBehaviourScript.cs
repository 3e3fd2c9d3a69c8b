/*
 * Computes and logs one video's views, new subscribers and money from fixed sample inputs and
 * tuning values read from the videos queue. Each step feeds the next: potential factors scale
 * exponents on follower counts, the two view counts sum, and organic views drive new subscribers.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour
{
    public TrendPopularityCurve t;

    public int year;
	public int season;
	public int day;
	
	private void Recalcule()
	{
      
	}

    private void CalculateVideoResults()
    {
        int follower = 28;
        int engagement = 0;
        int score = 2;
        int trending = 11;
        int clickbait = 5;

        // These multipliers are added to the inputs of the range mappings below, not multiplied.
        float subsViews_Mult = 1.5f;
        float peopleViews_Mult = 2.0f;
        float engagement_Mult = 1.0f;

        // Everything goes through LogError, so it shows even when lower log levels are filtered
        // out.
        Debug.LogError("DATA ------------------------");
        Debug.LogError("SUBS = " + follower);
        Debug.LogError("ENGAGEMENT = " + engagement);
        Debug.LogError("SCORE = " + score);
        Debug.LogError("TRENDS = " + trending);
        Debug.LogError("CLICKBAIT = " + clickbait);
        Debug.LogError("SUBS VIEWS MULT = " + subsViews_Mult);
        Debug.LogError("ORGANIC VIEWS MULT = " + peopleViews_Mult);
        Debug.LogError("ENGAGEMENT MULT = " + engagement_Mult);

        Debug.LogError("RESULTS ------------------------");
        // Since engagement is 0, the input is 2 + 0 × mult + 1.5 = 3.5 whatever
        // VideoPotentialSubs_Mult is.
        float potSubsFactor = MathHelpers.SetRange(score + engagement * ManagerSingleton<DataManager>.Get.videosQueue.VideoPotentialSubs_Mult + subsViews_Mult, ManagerSingleton<DataManager>.Get.videosQueue.VideoPotencialSubsFactor_inA, ManagerSingleton<DataManager>.Get.videosQueue.VideoPotencialSubsFactor_inB, ManagerSingleton<DataManager>.Get.videosQueue.VideoPotencialSubsFactor_outA, ManagerSingleton<DataManager>.Get.videosQueue.VideoPotencialSubsFactor_outB);

        // Subscriber views grow as a power of followers: 28 raised to SubsViewsFactor ×
        // potSubsFactor.
        float viewsPerSubs = Mathf.Pow(follower, ManagerSingleton<DataManager>.Get.videosQueue.SubsViewsFactor * potSubsFactor);

        // Organic input with the sample values: 2 + 11 × TrendingWeight + 5 × ClickbaitWeight +
        // 2.0.
        float potOrganicFactor = MathHelpers.SetRange(score + trending * ManagerSingleton<DataManager>.Get.videosQueue.VideoPotentialOrganic_TrendingWeight + clickbait * ManagerSingleton<DataManager>.Get.videosQueue.VideoPotentialOrganic_ClickbaitWeight + peopleViews_Mult, ManagerSingleton<DataManager>.Get.videosQueue.VideoPotentialOrganicFactor_inA, ManagerSingleton<DataManager>.Get.videosQueue.VideoPotentialOrganicFactor_inB, ManagerSingleton<DataManager>.Get.videosQueue.VideoPotentialOrganicFactor_outA, ManagerSingleton<DataManager>.Get.videosQueue.VideoPotentialOrganicFactor_outB);

        // The base is at least OrganicViews_MinFollowers, so small channels still get organic
        // views. With 28 followers and a minimum below 28, the base stays 28.
        float viewsOrganic = Mathf.Pow(Mathf.Max(follower, ManagerSingleton<DataManager>.Get.videosQueue.OrganicViews_MinFollowers), ManagerSingleton<DataManager>.Get.videosQueue.OrganicViewsFactor * potOrganicFactor);
        float totalViews = viewsOrganic + viewsPerSubs;

        float newSubsFactor = MathHelpers.SetRange(follower, ManagerSingleton<DataManager>.Get.videosQueue.NewSubsFactor_inA, ManagerSingleton<DataManager>.Get.videosQueue.NewSubsFactor_inB, ManagerSingleton<DataManager>.Get.videosQueue.NewSubsFactor_outA, ManagerSingleton<DataManager>.Get.videosQueue.NewSubsFactor_outB);

        // Only organic views produce new subscribers: their power is scaled by score (2 here) and
        // divided by NewSubs_div.
        float newSubs = Mathf.Pow(viewsOrganic, newSubsFactor) * score / ManagerSingleton<DataManager>.Get.videosQueue.NewSubs_div;
        float money = totalViews * ManagerSingleton<DataManager>.Get.videosQueue.CPM; 

        // New subscribers never fall below MinSubsFirstVideo.
        if (newSubs < ManagerSingleton<DataManager>.Get.videosQueue.MinSubsFirstVideo)
            newSubs = ManagerSingleton<DataManager>.Get.videosQueue.MinSubsFirstVideo;

        Debug.LogError("Subs Views = " + viewsPerSubs);
        Debug.LogError("Organic Views = " + viewsOrganic);
        Debug.LogError("NewSubsFactor = " + newSubsFactor);
        // Same value as totalViews, recomputed for the log.
        Debug.LogError("TotalViews = " + (viewsPerSubs+viewsOrganic));
        Debug.LogError("NewSubs = " + newSubs);
        Debug.LogError("Money = " + money);
        Debug.LogError("------------------------");

    }
}
