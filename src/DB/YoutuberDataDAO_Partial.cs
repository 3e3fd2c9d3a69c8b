/*
 * Creates and adjusts relationship records from the player's Youtuber rows. Initialize reads the
 * Youtuber and SocialRelationLevels tables. For each Youtuber that has no record yet, it builds
 * one from the initial values and saves it under a new id. MigrateFriendshipPoints moves each
 * known relation to the middle of its level's point range by editing the looked-up records in
 * place.
 */
using UnityEngine;

namespace DB
{
    public partial class YoutuberDataDAO
    {
        public void Initialize()
        {
            var savedByPlayer = db.Youtuber.Fill();

            foreach (var youtuber in savedByPlayer)
            {
                var data = db.YoutuberData.GetByYoutuber_Id(youtuber.id);

                // Existing records are left untouched, so running this a second time adds nothing.
                if (data == null)
                {
                    var relLvlDB = db.SocialRelationLevels.GetByRelation_Type(
                        youtuber.initial_relation_level);
                    
                    // Points start at the bottom of the starting level's range, or at 0 when that
                    // level has no row in SocialRelationLevels.
                    data = new YoutuberData
                    {
                        youtuber_id = youtuber.id,
                        name = youtuber.initial_name,
                        sex = youtuber.initial_sex,
                        birthday_day = youtuber.initial_birthday_day,
                        birthday_season = youtuber.initial_birthday_season,
                        marital_status = youtuber.initial_marital_status,
                        next_relation_level = youtuber.initial_relation_level,
                        relation_level = youtuber.initial_relation_level,
                        relation_points = relLvlDB?.relation_points_min ?? 0,
                        collaborator = 0,
                        mood = Mood.None,
                        mood_last_update = 0,
                        living_with_player = false
                    };
                    
                    // Saving with auto-increment gives the new record its id.
                    db.YoutuberData.Save(data);
                }
            }
        }
        
        public void MigrateFriendshipPoints()
        {
            var savedByPlayer = db.Youtuber.Fill();

            foreach (var youtuber in savedByPlayer)
            {
                var data = db.YoutuberData.GetByYoutuber_Id(youtuber.id);
                // Youtubers with no record are skipped; this method does not create records.
                if (data == null) continue;
                
                // Unknown and Hater relations keep their current points.
                if (data.relation_level != SocialRelationLevel.Unknown
                    && data.relation_level != SocialRelationLevel.Hater)
                {
                    var relLvlDB = db.SocialRelationLevels.GetByRelation_Type(data.relation_level);
                    if (relLvlDB == null) continue;
                    
                    // Midpoint with integer division: min 100 and max 250 give 100 + 150/2 = 175,
                    // and min 0 and max 5 give 2. The change is made on the object the lookup
                    // returned, and there is no Save call.
                    data.relation_points = relLvlDB.relation_points_min 
                                           + (relLvlDB.relation_points_max - relLvlDB.relation_points_min) / 2;
                }
            }
        }
            
    }

}
