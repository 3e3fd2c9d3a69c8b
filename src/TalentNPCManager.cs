/*
 * Starts talents whose launcher filters pass at the current game time, and keeps live NPC
 * instances created on demand from prefabs matched by id. Queries about trends and static data
 * read the prefab list, while unlock queries go to the talent settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelroTia;

[Serializable]
public class TalentNPCManager
{
    [SerializeField] private List<TalentNPCController> _prefabs = new List<TalentNPCController> ();
    private readonly List<TalentNPCController> _instances = new List<TalentNPCController> ();
    [SerializeField] private TalentSettings _settings;

    /// <summary>
    /// Needs assigned settings and a new active talent for now; every filter is evaluated because
    /// &amp;= does not short-circuit, and a talent with no filters launches.
    /// </summary>
    public void LaunchAvailableTalent ()
    {
        if ( _settings != null )
        {
            GameDateTime now = ManagerSingleton<TimeManager>.get.Time;
            TalentSettings.TalentData talent = _settings.GetNewActiveTalentData ( now );
            if ( talent != null )
            {
                bool validFilters = true;
                for ( int i = 0 ; i < talent.Launcher.Filters.Length ; i++ )
                {
                    // Each filter receives the current time and the launcher in an object array.
                    validFilters &= talent.Launcher.Filters[i].IsValid ( new object[] { now, talent.Launcher } );
                }

                if ( validFilters )
                {
                    Debug.Log ( "<color=brown>Launched talent " + talent.Id + "</color>" );

                    talent.Start ();
                }
            }
        }
    }

    public TalentNPCController GetNPC ( YoutuberID id , bool createIfNotFound )
    {
        CheckInstances ();
        // Destroyed instances are pruned first, so the search only returns live ones.
        TalentNPCController result = _instances.Find ( x => x.Id == id );
        if ( result != null )
        {
            return result;
        }

        if ( createIfNotFound )
        {
            TalentNPCController prefab = _prefabs.Find ( x => x.Id == id );
            if ( prefab != null )
            {
                // Copies the prefab name so the instance lacks Unity's (Clone) suffix.
                result = UnityEngine.Object.Instantiate ( prefab );
                result.name = prefab.name;
                _instances.Add ( result );
            }
        }

        return result;
    }

    public TrendName GetTalentTrend ( YoutuberID talentID )
    {
        foreach ( TalentNPCController npc in _prefabs )
        {
            if ( npc.Id == talentID )
            {
                return npc.trend;
            }
        }
        // None when no prefab has this id.
        return TrendName.None;
    }

    public TalentNPCController GetData ( YoutuberID id )
    {
        return _prefabs.Find ( x => x.Id == id );
    }

    public bool IsTalentUnlocked ( YoutuberID talentID )
    {
        return _settings.IsTalentUnlocked ( talentID );
    }
    public List<YoutuberID> GetUnlockedTalentsID ()
    {
        return _settings.GetUnlockedTalentsID ();
    }

    private void CheckInstances ()
    {
        // Unity's null comparison also matches destroyed objects.
        _instances.RemoveAll ( x => x == null || x.gameObject == null );
    }
}
