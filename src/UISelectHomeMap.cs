/*
 * Fills the home-town selection panel with a town's text and photo, and lights the icons of that
 * town's map spots. Buttons call the wrappers, which all go through SelectTown.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISelectHomeMap : MonoBehaviour
{
    /// <summary>
    /// Inspector-set entry linking a town to its world-map spot and texts.
    /// </summary>
    [System.Serializable]
    public class TownInfo
    {
        public Town town;
        public EMapSpot worldMapSpotID;
        public LocaleKey title;
        public LocaleKey description;
        public bool recommended;
    }

    [SerializeField] TextMeshProUGUI title;
    [SerializeField] TextMeshProUGUI description;
    [SerializeField] TextMeshProUGUI recommended;
    [SerializeField] Image townIcon;
    [SerializeField] List<TownInfo> townInfo;
    [SerializeField] List<GameObject> spotIcons;
    /// <summary>
    /// When false, the Home icon is shown only for the town the save game is currently in.
    /// </summary>
    [SerializeField] bool alwaysShowHouseIcon = true;

    public void SelectTownCenter()
    {
        SelectTown(Town.Center);
    }

    public void SelectTownPort()
    {
        SelectTown(Town.Port);
    }

    public void SelectTownCityHall()
    {
        SelectTown(Town.CityHall);
    }

    public void SelectTown(Town town)
    {
        // A town with no TownInfo entry leaves the panel unchanged.
        TownInfo i = townInfo.Find(t => t.town == town);
        if (i != null)
        {
            title.text = i.title.locale;
            description.text = i.description.locale;
            townIcon.sprite = ManagerSingleton<IconsManager>.instance.GetStoreIcon(ManagerSingleton<DataManager>.instance.db.WorldMapSpot.GetByID(i.worldMapSpotID).photo_asset);

            // Hides every icon first, so only the spots of the chosen town stay visible.
            spotIcons.ForEach(si => si.SetActive(false));
            ManagerSingleton<DataManager>.instance.db.WorldMapSpot.FillByTown(town).ForEach(s =>
            {
                // Matches a spot to the first icon whose lowercased name contains the spot's icon
                // string, so that string must be lowercase to match.
                GameObject icon = spotIcons.Find(go => go.name.ToLower().Contains(s.icon));
                if (icon != null)
                {
                    // This check is case-sensitive on the icon's own name, unlike the lookup
                    // above.
                    if (!alwaysShowHouseIcon && icon.name.Contains("Home"))
                    {
                        if (town == ManagerSingleton<DataManager>.instance.saveGame.current_town)
                        {
                            icon.SetActive(true);
                        }
                    }
                    else if (!icon.activeSelf)
                    {
                        icon.SetActive(true);
                    }
                }
            });
        }
    }
}
