/*
 * Fills an item tooltip inherited from UICommonTooltip with title, description, icon, a
 * requirements line, an optional price and trends, then activates the tooltip. The requirements
 * text is tinted red when the required items are missing, and the price is tinted red when the
 * player cannot afford it. Hide simply deactivates the object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UICommonItemTooltip : UICommonTooltip
    {
        [SerializeField] protected UICommonTrendingPanel m_trendPanel = null;

        /// <summary>
        /// Original colour of m_increases, kept so the red tint can be undone when the next item is
        /// shown.
        /// </summary>
        Color increasesBaseColor;

        private void Awake()
        {
            if (increasesBaseColor == default)
                increasesBaseColor = m_increases.color;
        }

        public void SetItem(Item item, bool sellingItem)
        {
            if (increasesBaseColor == default) // set before the first activation: Awake has not run yet
                increasesBaseColor = m_increases.color;
            this.m_title.text = item.id.Locale;
            this.m_description.text = item.id.LocaleDesc;

            if (this.m_icon != null)
            {
                this.m_icon.sprite = item.icon;
            }

            // Workbench parts keep the panel visible but blank, with the colour reset.
            if (item.GetComponent<WorkbenchPartParams>() != null)
            {
                if (!this.increasesPanel.activeSelf)
                {
                    this.increasesPanel.SetActive(true);
                }
                m_increases.text = "";
                m_increases.color = increasesBaseColor;
            }
            else
            {
                if (!this.increasesPanel.activeSelf)
                {
                    this.increasesPanel.SetActive(true);
                }

                ItemRequeriments itemReq = item.GetComponent<ItemRequeriments>();
                if (itemReq != null)
                {
                    m_increases.text = "";
                    string separator = "";
                    // Required item names are joined with single spaces and no leading separator.
                    foreach (ItemID id in itemReq.requiredItems)
                    {
                        m_increases.text += separator + id.Locale;
                        separator = " ";
                    }

                    bool hasRequired = itemReq.HasRequiredItemsInAnySpace(InventorySpace.Bag, InventorySpace.Ordered, InventorySpace.Storage, InventorySpace.FurnitureUnused, InventorySpace.WorkbenchConsole);
                    // Red when HasRequiredItemsInAnySpace returns false across bag, ordered,
                    // storage, unused furniture and workbench console.
                    m_increases.color = hasRequired ? increasesBaseColor : this.redColor;
                }
                else
                {
                    // Items with neither workbench params nor requirements hide the panel.
                    increasesPanel.SetActive(false);
                }

            }

            if (sellingItem)
            {
                // Only money strictly below the price is red; equal money counts as affordable.
                if (DataManager.get.saveGame.money < item.price)
                {
                    this.m_price.color = this.redColor;
                }
                else
                {
                    this.m_price.color = this.normalColor;
                }
                this.m_price.text = LocaleManager.formatNumber(item.price);
                this.pricePanel.SetActive(true);
            }
            else
            {
                this.m_price.text = "";
                this.pricePanel.SetActive(false);
            }

            // Clears the previous item's trends first; the panel is shown only if some trend is
            // not None.
            m_trendPanel.ClearTrends();
            if( item.Trends.Exists(x => x != TrendName.None ) )
            {
                m_trendPanel.gameObject.SetActive( true);
                m_trendPanel.AddTrends(item.Trends, false);
            }
            else
            {
                m_trendPanel.gameObject.SetActive(false);
            }


            // Activated last so the tooltip appears already filled.
            this.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }
    }
}
