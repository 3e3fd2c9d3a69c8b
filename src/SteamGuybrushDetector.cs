/*
 * When the in-game time reaches DemoDayLimit, checks the Steam license during initialization; if
 * it is not valid, files a Guybrush report when a report log exists, then opens the store page and
 * loads the main menu.
 */
using Steamworks;
using UnityEngine;
using MelroTia;

public class SteamGuybrushDetector : NorsatixInitializer
{
    const float DemoDayLimit = 7;
    const string SteamGameURL = "https://store.steampowered.com/app/1493760/Youtubers_Life_2/";

    protected override void InitImpl()
    {
        if (ManagerSingleton<TimeManager>.get.Time >= DemoDayLimit)
        {
            var validLicense = SteamHelper.validLicense();
            if (!validLicense)
            {
                if (ReportLog.instance != null)
                {
                    ReportLog.instance.SendReport(ReportLog.Reason.Guybrush);
                }

                // The two-second delay runs as a coroutine on this component, so it is lost if the
                // object is destroyed first.
                StartCoroutine(Utils.DelayedFunction(() => 
                {
                    Application.OpenURL(SteamGameURL);
                    Loader.LoadMainMenu();
                }, 2.0f));
            }
        }
    }
}
