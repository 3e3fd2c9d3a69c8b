/*
 * Manages a ticket currency held in the save game and the badges bought with it. SetTubiTickets,
 * AddTubiTickets and SpendTubiTickets each pass the new count through ClampTubiTickets, which
 * keeps it at zero or above, and then broadcast the change event. MigrateTubiTickets instead
 * derives the count from the game date, with no clamp and no event. Badges are stored as one
 * CurrentBadges record per badge type that holds the current tier, so buying overwrites the tier
 * and ownership checks compare tiers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DB;

[Serializable]
public class TubiTicketsManager
{
    [SerializeField] private GenericEvent onBuyBadgeEvent;

    private int tubiTickets;
    [SerializeField] private GenericEvent tubiTicketsChangedEvent;
    /// <summary>
    /// Upper bound used by ClampTubiTickets; at int.MaxValue only the lower bound of 0 has any
    /// effect.
    /// </summary>
    private int maxTubiTickets = int.MaxValue;

    public void Init()
    {        
        tubiTickets = ManagerSingleton<DataManager>.get.saveGame.tubi_tickets;
    }

    public float GetTubiTickets()
    {
        return ManagerSingleton<DataManager>.get.saveGame.tubi_tickets;
    }

    /// <summary>
    /// A negative value is stored as 0 before the event fires.
    /// </summary>
    public void SetTubiTickets(int value)
    {
        ManagerSingleton<DataManager>.get.saveGame.tubi_tickets = value;
        ClampTubiTickets();

        if (tubiTicketsChangedEvent != null)
        {
            tubiTicketsChangedEvent.Broadcast();
        }
    }

    /// <summary>
    /// A negative inc is allowed, and the result is floored at 0.
    /// </summary>
    public void AddTubiTickets(int inc)
    {
        ManagerSingleton<DataManager>.get.saveGame.tubi_tickets += inc;
        ClampTubiTickets();

        if (tubiTicketsChangedEvent != null)
        {
            tubiTicketsChangedEvent.Broadcast();
        }
    }

    /// <summary>
    /// Compares the whole-number count with a float amount: 10 tickets against 9.5 returns true.
    /// </summary>
    public bool CanSpendTubiTickets(float money)
    {
        return ManagerSingleton<DataManager>.get.saveGame.tubi_tickets >= money;
    }

    /// <summary>
    /// On false, the count is unchanged and no event fires.
    /// </summary>
    public bool SpendTubiTickets(int inc)
    {
        if (ManagerSingleton<DataManager>.get.saveGame.tubi_tickets >= inc)
        {
            ManagerSingleton<DataManager>.get.saveGame.tubi_tickets -= inc;
            ClampTubiTickets();

            if (tubiTicketsChangedEvent != null)
            {
                tubiTicketsChangedEvent.Broadcast();
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    private void ClampTubiTickets()
    {
        ManagerSingleton<DataManager>.get.saveGame.tubi_tickets = Mathf.Clamp(ManagerSingleton<DataManager>.get.saveGame.tubi_tickets, 0, maxTubiTickets);
    }

    /// <summary>
    /// Counts days since the migration start day and sets the count to 0 before that day. The
    /// per-day value is stored in tenths and the exponent in hundredths: with day 20, a stored
    /// value of 5 (0.5) and a stored exponent of 100 (1), the count is 10, capped at maxValue.
    /// </summary>
    public void MigrateTubiTickets(GameDateTime gameDateTime)
    {
        // The cast drops the fractional part of the date, so only whole days count.
        float day = (int)gameDateTime.Value - ManagerSingleton<DataManager>.get.db.GameBalance.TubiTicketsMigrationStartDay.value;
        if (day < 0)
        {
            ManagerSingleton<DataManager>.get.saveGame.tubi_tickets = 0;
            return;
        }

        float valuePerDay = ManagerSingleton<DataManager>.get.db.GameBalance.TubiTicketsMigrationValuePerDay.value * 0.1f;
        float powValue = ManagerSingleton<DataManager>.get.db.GameBalance.TubiTicketsMigrationPowValue.value * 0.01f;
        float maxValue = ManagerSingleton<DataManager>.get.db.GameBalance.TubiTicketsMigrationMaxValue.value;

        float result = Mathf.Clamp(Mathf.Pow(day * valuePerDay, powValue), 0, maxValue);

        ManagerSingleton<DataManager>.get.saveGame.tubi_tickets = (int)result;
    }

    public List<Badges> GetAllBadges()
    {
        return ManagerSingleton<DataManager>.get.db.Badges.Fill();
    }

    public int GetNumberOfBoughtBadges()
    {
        return ManagerSingleton<DataManager>.get.db.CurrentBadges.Fill().Count;
    }

    /// <summary>
    /// Returns int.MaxValue when there are no badges.
    /// </summary>
    public int GetCheapestBadge()
    {
        List<Badges> currentBadges = GetAllBadges();
        int cheapestBadge = int.MaxValue;
        for (int i = 0; i < currentBadges.Count; i++)
        {
            if (cheapestBadge > currentBadges[i].price)
            {
                cheapestBadge = currentBadges[i].price;
            }
        }

        return cheapestBadge;
    }

    /// <summary>
    /// A first purchase of a type creates and saves a record; later purchases modify the existing
    /// record in place.
    /// </summary>
    public void BuyBadge(Badges badge)
    {
        CurrentBadges cBadge = ManagerSingleton<DataManager>.get.db.CurrentBadges.GetByBadge_Type(badge.badge_type);

        if (cBadge == null)
        {
            cBadge = new CurrentBadges();
            cBadge.badge_type = badge.badge_type;
            cBadge.current_tier = badge.tier;
            cBadge.current_badge_id = badge.badge_name;
            cBadge.value = badge.value;

            ManagerSingleton<DataManager>.get.db.CurrentBadges.Save(cBadge, true);
        }
        else
        {
            cBadge.current_tier = badge.tier;
            cBadge.current_badge_id = badge.badge_name;
            cBadge.value = badge.value;
        }

        if (onBuyBadgeEvent != null)
        {
            onBuyBadgeEvent.Broadcast();
        }
    }

    /// <summary>
    /// Buys the first badge of this type, in the order FillByBadge_Type returns them, whose tier is
    /// above the owned tier; it does nothing when all are owned.
    /// </summary>
    public void BuyBadge(BadgeType type)
    {
        List<Badges> availableTypeBadges = ManagerSingleton<DataManager>.get.db.Badges.FillByBadge_Type(type);
        for (int i = 0; i < availableTypeBadges.Count; i++)
        {
            if (!HasBadge(availableTypeBadges[i]))
            {
                BuyBadge(availableTypeBadges[i]);
                return;
            }
        }
    }

    /// <summary>
    /// Any owned tier at or above the badge's tier counts, so owning tier 2 also reports tier 1 as
    /// owned.
    /// </summary>
    public bool HasBadge(Badges badge)
    {
        CurrentBadges currentBadge =  ManagerSingleton<DataManager>.get.db.CurrentBadges.GetByBadge_Type(badge.badge_type);
        if(currentBadge == null)
        {
            return false;
        }
        else
        {
            if (currentBadge.current_tier >= badge.tier)
            {
                return true;
            }
            else 
            {
                return false;
            }
        }
    }

    public List<CurrentBadges> GetOwnedBadges()
    {
        return ManagerSingleton<DataManager>.get.db.CurrentBadges.Fill();
    }

    public CurrentBadges GetOwnedBadge(BadgeType badgeType)
    {
        return ManagerSingleton<DataManager>.get.db.CurrentBadges.GetByBadge_Type(badgeType);
    }

    /// <summary>
    /// Returns 0 when no badge of the type is owned.
    /// </summary>
    public int GetOwnedBadgeTier(BadgeType badgeType)
    {
        CurrentBadges cBadge = ManagerSingleton<DataManager>.get.db.CurrentBadges.GetByBadge_Type(badgeType);
        if (cBadge == null)
        {
            return 0;
        }
        else
        {
            return cBadge.current_tier;
        }
    }

    /// <summary>
    /// Saves a record only when none exists for the item id string, so repeated calls add no
    /// duplicates.
    /// </summary>
    public void UnlockCosmetic(ItemID itemid)
    {
        UnlockedItems unlockedItem = ManagerSingleton<DataManager>.get.db.UnlockedItems.GetByItem_Id(itemid.ToString());
        if (unlockedItem == null)
        {
            unlockedItem = new DB.UnlockedItems();
            unlockedItem.item_id = itemid.ToString();
            ManagerSingleton<DataManager>.get.db.UnlockedItems.Save(unlockedItem, true);
        }
    }
}
