/*
 * Shows one network upgrade as a list entry, with its name, price, location and next-level icon,
 * and skins itself as available, completed or unaffordable. Initialize must run after
 * instantiation, because it sets Id and the selection callback that every other member reads. UI
 * selection events are forwarded to that callback. CompareTo puts upgradeable entries before the
 * rest, and Equals matches entries by Id.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UINetworkUpgradesBox : MonoBehaviour, IEqualityComparer<UINetworkUpgradesBox>, IComparable<UINetworkUpgradesBox>, ISelectHandler
    {
        #region Properties

        /// <summary>
        /// Set only by Initialize; until then it holds the default value.
        /// </summary>
        public NetworkUpgradeId Id { get; private set; }

        #endregion

        #region Serialized Fields

        [SerializeField] private TextMeshProUGUI _textName;
        [SerializeField] private TextMeshProUGUI _textPrice;
        [SerializeField] private TextMeshProUGUI _textRoom;
        [SerializeField] private Image _imageUpgrade;
        [SerializeField] private Image hoverImage;
        #endregion

        #region Action
        /// <summary>
        /// The owner's callback; it stays null before Initialize, so OnSelect then does nothing.
        /// </summary>
        private Action<UINetworkUpgradesBox> _onSelect;
        #endregion

        [SerializeField] private Sprite availableUpgrade;
        [SerializeField] private Sprite availableUpgradeHover;
        [SerializeField] private Sprite completedUpgrade;
        [SerializeField] private Sprite completedUpgradeHover;
        [SerializeField] private Image completedImage;

        #region IComparable

        /// <summary>
        /// A null other returns 1, so this box counts as greater than null. For different Ids,
        /// upgradeable boxes come first: if this box can be upgraded and the other cannot,
        /// false.CompareTo(true) gives -1, so this box sorts earlier. Ties fall back to the Id
        /// comparison. The result reads live data, so the order can change after a purchase.
        /// </summary>
        public int CompareTo(UINetworkUpgradesBox other)
        {
            if (other == null)
            {
                return 1;
            }
            if (Id == other.Id)
            {
                return 0;
            }
            bool inputCanBeImproved = DataManager.instance.network.CanBeUpgraded(Id);
            bool otherCanBeImproved = DataManager.instance.network.CanBeUpgraded(other.Id);

            int result = otherCanBeImproved.CompareTo(inputCanBeImproved);
            return result != 0 ? result : Id.CompareTo(other.Id);
        }
        #endregion

        #region IEqualityComparer

        /// <summary>
        /// True for the same reference or for two nulls, false when only one side is null, and
        /// otherwise true exactly when the Ids match.
        /// </summary>
        public bool Equals(UINetworkUpgradesBox x, UINetworkUpgradesBox y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            if (x is null || y is null)
            {
                return false;
            }
            return x.Id == y.Id;
        }

        public int GetHashCode(UINetworkUpgradesBox obj)
        {
            return obj.GetHashCode();
        }

        #endregion

        #region Main Functions
        /// <summary>
        /// Id is assigned first because every Show call and CheckPrice read it.
        /// SetUpgradeAsAvailable runs CheckPrice again, so an unaffordable available box ends up
        /// with the red price.
        /// </summary>
        public void Initialize(NetworkUpgradeId id, Action<UINetworkUpgradesBox> onSelect)
        {
            Id = id;
            _onSelect = onSelect;

            ShowName(Id, _textName);
            ShowPrice(Id, _textPrice);
            ShowRoom(Id, _textRoom);
            ShowUpgradeIcon(Id, _imageUpgrade);
            CheckPrice();

            if(DataManager.instance.network.HasBeenUpgraded(id) && !DataManager.instance.network.CanBeUpgraded(id))
                SetUpgradeAsCompleted();
            else
                SetUpgradeAsAvailable();
        }

        /// <summary>
        /// Called by the EventSystem whenever this box becomes selected, whether by pointer or by
        /// navigation.
        /// </summary>
        public void OnSelect(BaseEventData eventData)
        {
            _onSelect?.Invoke(this);
        }

        #endregion

        #region Labels
        private static void ShowName(NetworkUpgradeId id, TextMeshProUGUI text)
        {
            string nameLocale = DataManager.instance.network.GetLocaleUpgrade(id);
            text.text = LocaleManager.getLiteral(nameLocale);
        }

        private static void ShowPrice(NetworkUpgradeId id, TextMeshProUGUI text)
        {
            float price = DataManager.instance.network.RequiredNetworkUpgradeMoney(id);
            text.text = LocaleManager.formatNumber(price);
        }

        /// <summary>
        /// Acts only when current money is below the price, turning the price red and swapping to
        /// the completed sprites. When the upgrade is affordable, it leaves the current look
        /// unchanged.
        /// </summary>
        public void CheckPrice()
        {
            float price = DataManager.instance.network.RequiredNetworkUpgradeMoney(Id);
            if(DataManager.instance.money.GetMoney() < price)
            {
                _textPrice.color = Color.red;
                GetComponent<Image>().sprite = completedUpgrade;
                hoverImage.sprite = completedUpgradeHover;
            }
        }

        /// <summary>
        /// The location text depends on the current level, so it is chosen per level rather than
        /// per upgrade.
        /// </summary>
        private static void ShowRoom(NetworkUpgradeId id, TextMeshProUGUI text)
        {
            int level = DataManager.instance.network.GetNetworkUpgradeLevel(id);
            string locationLocale = DataManager.instance.network.GetLocaleUpgradeLocation(id, level);
            text.text = LocaleManager.getLiteral(locationLocale);
        }

        /// <summary>
        /// Shows the icon for the next level, so an upgrade at level 2 shows the icon for level 3.
        /// When no sprite exists, the image is hidden. The method is public and static so the
        /// screen's detail image can reuse it.
        /// </summary>
        public static void ShowUpgradeIcon(NetworkUpgradeId id, Image img)
        {
            int upgrade = DataManager.instance.network.GetNetworkUpgradeLevel(id);
            Sprite iconSprite = IconsManager.instance.GetNetworkIcon(id, upgrade + 1);
            if (iconSprite != null)
            {
                img.sprite = iconSprite;
                img.gameObject.SetActive(true);
            }
            else
            {
                img.gameObject.SetActive(false);
            }
        }
        #endregion

        /// <summary>
        /// Hides the price and shows the completed marker.
        /// </summary>
        public void SetUpgradeAsCompleted()
        {
            GetComponent<Image>().sprite = completedUpgrade;
            hoverImage.sprite = completedUpgradeHover;
            completedImage.enabled = true;
            _textPrice.gameObject.SetActive(false);
        }

        /// <summary>
        /// Restores the available sprites and the price, then re-applies the affordability check.
        /// </summary>
        public void SetUpgradeAsAvailable()
        {
            GetComponent<Image>().sprite = availableUpgrade;
            hoverImage.sprite = availableUpgradeHover;
            completedImage.enabled = false;
            _textPrice.gameObject.SetActive(true);
            CheckPrice();
        }
    }
}
