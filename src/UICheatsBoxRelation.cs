/*
 * Debug panel entry for one youtuber's relationship. InitCheat stores the youtuber id, and every
 * later button handler uses it to fetch that youtuber's database record from the DataManager
 * singleton and change it. Each handler that alters the relation then calls UpdateRelationImage,
 * so the icon and the heart-scene marker follow the new record. InitCheat must run before any
 * handler, because until then the stored id holds its default value.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;

public class UICheatsBoxRelation : UICheatsBoxBase
{
    public UICommonRelationship relationIcon;
    public Image heartSceneActive;
    public UICheatsLocation locationCheats;
    public GameObject marryButton;

    private YoutuberID youtuber;

    public void InitCheat(CheatTemplate newTemplate, string sectionName,YoutuberID youtuberid)
    {
        base.InitCheat(newTemplate, sectionName);

        youtuber = youtuberid;
        UpdateRelationImage();
        locationCheats.Initialize(youtuber);
        
        // The marry button is shown only when the record allows living with the player and its
        // relationship cap is Married.
        var db = ManagerSingleton<DataManager>.I.db.Youtuber.GetByID(youtuber);
        if (db.can_live_with_player && db.max_relationship == SocialRelationLevel.Married)
        {
            marryButton.SetActive(true);
        }
        else
        {
            marryButton.SetActive(false);
        }
        
    }

    void OnDestroy()
    {
    }
    public void Gift()
    {
        var db = ManagerSingleton<DataManager>.I.db.Youtuber.GetByID(youtuber);
        // Applies a CompleteMission social interaction to the record, passing false as the second
        // argument.
        db.ApplySocialInteraction(SocialInteraction.CompleteMission,false);
    }
    
    public void DecreaseRelationship()
    {
        ManagerSingleton<DataManager>.I.relations.ModifyRelation(youtuber, false, false);
        UpdateRelationImage();
    }
    public void IncreaseRelationship()
    {
        var db = ManagerSingleton<DataManager>.I.db.Youtuber.GetByID(youtuber);

        // Points are added only when no next level is pending, that is when next_relation_level is
        // Unknown. Otherwise only the lock is logged and the record is left unchanged.
        if (db.next_relation_level == SocialRelationLevel.Unknown)
        {
            db.IncrementRelation(100, true);
            // Logs the resulting points and level through the error log.
            Debug.LogError(db.relation_points.ToString() + " " + db.relation_level.ToString());
        }
        else
        {
            Debug.LogError("Lock reached current=" + db.relation_level.ToString() + " next=" + db.next_relation_level.ToString());
        }
        UpdateRelationImage();
    }
    public void SetHater()
    {
        var db = ManagerSingleton<DataManager>.I.db.Youtuber.GetByID(youtuber);
        db.ModifyRelationLevel(SocialRelationLevel.Hater);
        UpdateRelationImage();
    }
    public void SetMarry()
    {
        var db = ManagerSingleton<DataManager>.I.db.Youtuber.GetByID(youtuber);
        // Besides forcing the Married level, this also sets the youtuber as living with the
        // player.
        db.ModifyRelationLevel(SocialRelationLevel.Married);
        db.living_with_player = true;
        UpdateRelationImage();
    }

    public void SkipMission()
    {
        var db = ManagerSingleton<DataManager>.I.db.Youtuber.GetByID(youtuber);
        db.CommitNewRelationLevel();
        UpdateRelationImage();
    }

    void UpdateRelationImage()
    {
      var db =  ManagerSingleton<DataManager>.I.db.Youtuber.GetByID(youtuber);
        relationIcon.Setup(db);
        // The heart marker is shown only when the heart-scene data reports a scene active for this
        // youtuber at the current relation level.
        if (ManagerSingleton<DataManager>.I.db.YoutuberHeartScene.IsHeartSceneActive(youtuber, db.relation_level))
        {
            heartSceneActive.gameObject.SetActive(true);
        }
        else
        {
            heartSceneActive.gameObject.SetActive(false);
        }
    }
}
