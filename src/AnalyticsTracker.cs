/*
 * Buffers analytics events in memory as comma-separated records and later sends them all at once
 * to the report log. TrackEvent turns the category enum into text and queues one record.
 * SendAllTrackEvents joins the queued records with "|" and empties the buffer.
 */
using MelroTia;
using MelroTia.UI;
using System;
using System.Collections.Generic;

public class AnalyticsTracker
{
    static List<string> pendingEvents;

    static void AddTrackEvent(string main_category, string main_section, string main_label, long value)
    {
        // If there is no data manager or no save loaded, the event is still queued.
        if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.saveGame != null && ManagerSingleton<DataManager>.get.saveGame.cheated)
        {
            // If the game is cheated, the track event is ignored
            return;
        }
        
        if (pendingEvents == null)
        {
            pendingEvents = new List<string>();
        }

        // For example, section "Shop", label "Buy" and value 5 give a record ending in
        // ",Shop,Buy,5".
        pendingEvents.Add(main_category + "," + main_section + "," + main_label + "," + value);
    }

    public static void TrackEvent(AnalyticsCategoty main_category, string main_section, string main_label, long value = 1)
    {
        AddTrackEvent (main_category.ToString(), main_section, main_label, value);
    }

    public static void SendAllTrackEvents()
    {
        if (pendingEvents == null) return;
        if (pendingEvents.Count == 0) return;

        String parsedEvents = String.Join("|", pendingEvents.ToArray());

        // The buffer is cleared before sending, so events are dropped when no report log instance
        // exists.
        pendingEvents.Clear();

        if (ReportLog.instance != null) ReportLog.instance.SendAnalytics(parsedEvents);
    }
}
