/*
 * Graph action that publishes a social post to the database, notifies the phone and, optionally,
 * the HUD. Text.parameters supplies up to three post parameters. A post without a sender is
 * attributed to a random account the player follows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XNode;

[CreateNodeMenu("Actions/Social/Publish post")]
[NodeWidth(400)]
public class PublishUSocialPostAction : ActionNode
{
	public YoutuberID sender;

	public USocialContent ContentType;

	public LocaleKey Text;
	
	public bool notifyHUD;
	
	public bool stay_on_top;
	
	public override void ExecuteAction()
	{
		YoutuberID postSender = sender;
		// YoutuberID.None is replaced by a random followed account. If the player follows nobody,
		// the sender stays None.
		if (postSender == YoutuberID.None)
		{
			List<DB.USocialFollower> playerFollowings = DB.USocialFollowerDAO.GetPlayerFollowings();
			
			if (playerFollowings.Count > 0)
			{
				postSender = GetRandomFollowingYoutuber(playerFollowings);	
			}
		}
		
		// Posts with content type None are rejected before anything is saved. An error is logged
		// and the node returns.
		if (ContentType == USocialContent.None)
		{
			Debug.LogError(new ArgumentException("ContentType cannot be None"));
			return;
		}
		
		DB.USocialPostDB obj = new DB.USocialPostDB
		{
			content_type = ContentType,
			likes = 0,
			publish_date = ManagerSingleton<TimeManager>.get.Time.Value,
			text = Text.key,
			viewed = false,
			youtuber = postSender,
			param1 = Text.parameters is { Count: >= 1 } ? Text.parameters[0] : null, 
			param2 = Text.parameters is { Count: >= 2 } ? Text.parameters[1] : null,
			param3 = Text.parameters is { Count: >= 3 } ? Text.parameters[2] : null,
			stay_on_top = stay_on_top,
			stay_on_top_youtuber = postSender,
			show_gray_trends = false
		};
		ManagerSingleton<DataManager>.get.db.USocialPostDB.Save(obj);
		// Runs after the save so the new post is included when leftover posts are removed.
		ManagerSingleton<DataManager>.get.db.USocialPostDB.RemoveLeftOverPost();
		DB.USocialPostDBDAO.NotifyPhone(obj);
		if (notifyHUD)
		{
			DB.USocialPostDBDAO.PublishNotificationHUD(Text.locale, postSender);
		}
	}
	
	private static YoutuberID GetRandomFollowingYoutuber(List<DB.USocialFollower> followings)
	{
		if (followings.Count > 0)
		{
			// The integer Random.Range excludes its maximum, so the index is 0 to Count - 1.
			return followings[UnityEngine.Random.Range(0, followings.Count)].following;
		}
		
		return YoutuberID.None;
	}
}
