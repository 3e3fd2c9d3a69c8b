using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace MelroTia.UI
{
    /// <summary>
    /// Tooltip - Handle display of tooltip
    /// </summary>
    public class UICommonTooltip : MonoBehaviour
    {
        #region ATTRIBUTES
        /// <summary>
        /// Title of the tooltip
        /// </summary>
        [SerializeField]
        protected TextMeshProUGUI m_title;

        /// <summary>
        /// Description of the tooltip
        /// </summary>
        [SerializeField]
        protected TextMeshProUGUI m_description;

        /// <summary>
        /// Price of the tooltip
        /// </summary>
        [SerializeField]
        protected TextMeshProUGUI m_price;

        /// <summary>
        /// Increases text of the tooltip
        /// </summary>
        [SerializeField]
        protected TextMeshProUGUI m_increases;

        /// <summary>
        /// Icon of the tooltip
        /// </summary>
        [SerializeField]
        protected Image m_icon;

        /// <summary>
        /// Normal color
        /// </summary>
        [SerializeField]
        protected Color normalColor;

        /// <summary>
        /// Red color
        /// </summary>
        [SerializeField]
        protected Color redColor;

        /// <summary>
        /// GameObject containing the increases panel
        /// </summary>
        [SerializeField]
        protected GameObject increasesPanel;

        /// <summary>
        /// GameObject containing the price panel
        /// </summary>
        [SerializeField]
        protected GameObject pricePanel;

        /// <summary>
        /// Rect transform
        /// </summary>
        [SerializeField]
        protected RectTransform rectTr;

        protected Rect screenRect;
        protected Vector3[] corners;

        #region UNITY_METHODS

        /// <summary>
        /// Awake this instance.
        /// </summary>
        protected void Awake()
        {
            screenRect = new Rect(0, 0, Screen.width, Screen.height);
            corners = new Vector3[4];
        }

        #endregion

        #endregion

        #region PUBLIC_METHODS

        public void SetParent(Transform parent)
        {
            transform.SetParent(parent, false);
            ((RectTransform)transform).anchoredPosition = Vector2.zero;
        }

        /// <summary>
        /// Sets the position.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="offset">Offset.</param>
        public void SetPosition(Vector3 position, Vector3 offset)
        {
            //Check right position first
            SetPositionRight(position, offset);
            if (CheckOverflowing())
                SetPositionLeft(position, offset);
        }

        /// <summary>
        /// Sets the position left.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="offset">Offset.</param>
        public void SetPositionLeft(Vector3 position, Vector3 offset)
        {
            offset.x = -offset.x;
            rectTr.pivot = new Vector2(1, 1);
            transform.position = position + offset;
        }

        /// <summary>
        /// Sets the position right.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="offset">Offset.</param>
        public void SetPositionRight(Vector3 position, Vector3 offset)
        {
            rectTr.pivot = new Vector2(0, 1);
            transform.position = position + offset;
        }

        #endregion

        #region PRIVATE_METHODS

        /// <summary>
        /// Checks if any corner of the tooltip overflows the screen
        /// </summary>
        protected bool CheckOverflowing()
        {
            rectTr.GetWorldCorners(corners);

            foreach (var corner in corners)
            {
                if (!screenRect.Contains(corner))
                    return true;
            }

            return false;
        }

        #endregion
    }
}
