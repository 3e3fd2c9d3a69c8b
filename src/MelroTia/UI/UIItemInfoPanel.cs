/*
 * Fills an item info panel with an item's name, icon, price, description, owned count,
 * requirements, render points, energy and trends, and provides a persistent loading screen with a
 * simulated progress bar. SetItem runs the Set* steps in a fixed order and then activates the
 * panel. The price shown depends on the current game state: a discounted buy price in store or
 * idle states, a sell price elsewhere when the inventory allows deleting the item, and otherwise
 * none. UILoading is a singleton that is found or created on demand. Show and Hide queue callbacks
 * that AnimEnableScreen and AnimDisableScreen later run. A coroutine moves a tweened slider toward
 * a cap until FinishAndHideLoading fills it and hides.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

namespace MelroTia.UI
{
    public class UIItemInfoPanel : MonoBehaviour
    {
        /// <summary>
        /// Pairs a BreakIcon value with the object SetRenderPoints activates when the computer
        /// component reports that value.
        /// </summary>
        [System.Serializable]
        public class BreakIconInfo
        {
            public BreakIcon type;
            public GameObject icon;
        }

        /// <summary>
        /// Assigned only by SetItem with a non-null item; IsItem and SetCataloguePrice read it.
        /// </summary>
        public Item item { get; private set; }

        [SerializeField] private TextMeshProUGUI title;
        [SerializeField] private Image icon;
        [SerializeField] private TextMeshProUGUI priceTxt;
        [SerializeField] private Image moneyIcon;
        [SerializeField] private TextMeshProUGUI priceTitleText;
        [SerializeField] private GameObject lineImage;
        [SerializeField] private TextMeshProUGUI descriptionTxt;
        [SerializeField] private TextMeshProUGUI bagNumTxt;
        [SerializeField] private TextMeshProUGUI numUsesTxt;
        [SerializeField] private TextMeshProUGUI storeTitleTxt;
        [SerializeField] private GameObject extraInfoPanel;
        [SerializeField] private TextMeshProUGUI extraInfoTxt;
        [SerializeField] private Color normalColor;
        [SerializeField] private Color alertColor;

        [SerializeField] private GameObject energyInfoPanel;
        [SerializeField] private TextMeshProUGUI energyInfoTxt;
        [SerializeField] private GameObject notHealthyIcon;
        [SerializeField] private GameObject healthyIcon;
        [SerializeField] private GameObject renderInfoPanel;
        [SerializeField] private TextMeshProUGUI renderInfoTxt;
        [SerializeField] public BreakIconInfo[] breakIcons;
        [SerializeField] private UICommonTrendingPanel trendsPanel;

        private void Awake()
        {
            // The panel stays hidden until SetItem supplies an item.
            if (item == null)
                Hide();
        }

        /// <summary>
        /// Set the info for a game item in the panel, independently of the 'game' state
        /// </summary>
        /// <param name="item">The game item to set the info for</param>
        public void SetItem(Item item)
        {
            if (item != null)
            {
                this.item = item;
                // Every step reads the same item; the panel is activated only after all of them
                // have run.
                SetMainInfo(item);
                SetExtraInfo(item);
                SetRenderPoints(item);
                SetEnergyValue(item);
                SetTrends(item);
                gameObject.SetActive(true);
            }
            else
            {
                Hide();
                Debug.LogError("NullReference (item) in UIItemInfoPanel");
            }
        }

        /// <summary>
        /// Sets the general information for the item
        /// </summary>
        /// <param name="item">The game item to load the info from</param>
        private void SetMainInfo(Item item)
        {
            title.text = item.id.Locale ?? string.Empty; // Set the title of the item in the selected language
            icon.sprite = item.icon;

            // A missing database entry or a price of zero or less hides the price block, whatever
            // the game state.
            DB.ItemData data = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(item.id.ToString());
            GameStateBase currentGameState = ManagerSingleton<GameStateManager>.get.currentState;

            if (data == null || data.price <= 0)
            {
                HidePriceData();
            }

            else if (currentGameState is GameStateUIStore
                || currentGameState is GameStateIdleBase
                || currentGameState.name == "GameStateUIOnlineStore")
            {
                // Obtain item discount
                priceTxt.text = LocaleManager.formatNumber(
                    ManagerSingleton<DataManager>.get.db.ItemDiscounts.CalculateItemDiscount(item.price, item), decimals: 0);
                // Store, idle and online-store states show the buy price after ItemDiscounts; the
                // online store is matched by state name, not by type.
                moneyIcon.gameObject.SetActive(true);
                priceTitleText.gameObject.SetActive(true);
                lineImage.SetActive(true);
                priceTitleText.text = LocaleManager.getLiteral("_ui_store_total_price");
                // Normal colors when current money reaches item.price, alert colors otherwise.
                if (ManagerSingleton<DataManager>.get.money.GetMoney() >= item.price)
                {
                    priceTxt.color = normalColor;
                    moneyIcon.color = normalColor;
                }
                else
                {
                    priceTxt.color = alertColor;
                    moneyIcon.color = alertColor;
                }
            }
            else
            if (!(currentGameState is GameStateCaptureVideoPrepare) &&
                !(currentGameState is GameStatePrepareStream) &&
                ManagerSingleton<DataManager>.get.inventory.CanDeleteItem(item.itemType, item.id))
            {
                // ItemSellPercentPrice is a percentage: with 50 and a price of 200, (int)(50 ×
                // 0.01 × 200) = 100. A ReSell badge value of 1.2 then gives 120. Both casts
                // truncate. This branch is used only outside video-capture and stream preparation,
                // and only when the inventory allows deleting the item.
                int sellPrice = (int)(ManagerSingleton<DataManager>.get.db.GameBalance.ItemSellPercentPrice.value * 0.01f * item.price);
                float value = ManagerSingleton<DataManager>.get.db.Badges.GetBadgeValue(BadgeType.ReSell, 1);
                sellPrice = (int)(sellPrice * value);
                moneyIcon.gameObject.SetActive(true);
                priceTitleText.gameObject.SetActive(true);
                lineImage.SetActive(true);
                priceTxt.text = LocaleManager.formatNumber(sellPrice);
                priceTitleText.text = LocaleManager.getLiteral("_ui_inventory_sell_item");
            }
            else
            {
                // Any other state shows no price.
                HidePriceData();
            }

            descriptionTxt.text = item.id.LocaleDesc; // Set the description of the item in the selected language
            bagNumTxt.text = GetOwnedAmount(item);

            // Items stored in the current dressing room get their own units label. Owning at least
            // one hides the price block, overriding the choice made above.
            if (ManagerSingleton<DataManager>.get.db.Inventory.GetSpaceForType(item.itemType) == InventorySpace.CurrentDressing)
            {
                storeTitleTxt.text = LocaleManager.getLiteral("_ui_store_units_dressing_room");
                if (ManagerSingleton<DataManager>.get.db.Inventory.GetOwnedAmount(item.id) >= 1)
                    HidePriceData();
            }
            else
            {
                storeTitleTxt.text = LocaleManager.getLiteral("_ui_store_units_backpack");
            }

            // numUsesTxt is optional and is left untouched in the store state. The video count is
            // written for every item type, even when the text is hidden.
            if (numUsesTxt != null && !(currentGameState is GameStateUIStore))
            {
                if (item.itemType == InventoryItemType.VideoGame)
                    numUsesTxt.gameObject.SetActive(true);
                else
                    numUsesTxt.gameObject.SetActive(false);
                numUsesTxt.text = LocaleManager.formatNumber(
                    ManagerSingleton<DataManager>.get.db.ItemUseData.Get(item.id).num_videos);
            }
        }

        /// <summary>
        /// Only the money icon, the price title and the divider are hidden; priceTxt keeps its last
        /// value.
        /// </summary>
        private void HidePriceData()
        {
            moneyIcon.gameObject.SetActive(false);
            priceTitleText.gameObject.SetActive(false);
            lineImage.SetActive(false);
        }

        private void SetTrends(Item item)
        {
            if (trendsPanel != null)
            {
                // Cleared first so trends from the previous item do not stay listed.
                trendsPanel.ClearTrends();
                trendsPanel.AddTrends(item.Trends);
            }
        }

        /// <summary>
        /// Sets the extra information for the item
        /// </summary>
        /// <param name="item">The game item to load the info from</param>
        private void SetExtraInfo(Item item)
        {
            ItemRequeriments reqs;
            // An optional panel; requirements appear only for video games that carry an
            // ItemRequeriments component.
            if (extraInfoPanel != null)
            {
                if (item.itemType == InventoryItemType.VideoGame)
                {
                    reqs = item.GetComponent<ItemRequeriments>();
                    if (reqs == null)
                    {
                        extraInfoPanel.SetActive(false);
                    }
                    else
                    {
                        // Names are joined with single spaces: the separator is empty before the
                        // first name and " " after it, so A and B give "A B".
                        extraInfoTxt.text = "";
                        var value = "";

                        foreach (var it in reqs.requiredItems)
                        {
                            extraInfoTxt.text += value + it.Locale;
                            value = " ";
                        }

                        // Alert color unless the required items are found in one of the spaces
                        // listed in HasItem.
                        extraInfoTxt.color = HasItem(reqs) ? normalColor : alertColor;

                        extraInfoPanel.SetActive(true);
                    }
                }
                else
                {
                    extraInfoPanel.SetActive(false);
                }
            }
        }

        private bool HasItem(ItemRequeriments requeriments)
        {
            // Storage spaces checked for the required items; the current dressing room is not
            // among them.
            return requeriments.HasRequiredItemsInAnySpace(new InventorySpace[]
            {
                InventorySpace.Bag,
                InventorySpace.Ordered,
                InventorySpace.Storage,
                InventorySpace.FurnitureUnused,
                InventorySpace.WorkbenchConsole
            });
        }

        private void SetRenderPoints(Item item)
        {
            ItemActionComputerComponent itemActionComputerComponent = item.GetComponent<ItemActionComputerComponent>();
            // Optional panel; the component lookup above runs even when the panel is absent.
            if (renderInfoPanel != null)
            {

                if (itemActionComputerComponent == null)
                {
                    renderInfoPanel.SetActive(false);
                }
                else
                {
                    int renderPoints = itemActionComputerComponent.RenderPoints;
                    renderInfoTxt.text = LocaleManager.formatNumber(renderPoints);

                    // Only icons whose type equals the reported BreakIcon stay on; if none match,
                    // all are hidden.
                    for (int i = 0; i < breakIcons.Length; i++)
                    {
                        breakIcons[i].icon.SetActive(breakIcons[i].type == itemActionComputerComponent.BreakIcon);
                    }

                    renderInfoPanel.SetActive(true);
                }
            }
        }


        private void SetEnergyValue(Item item)
        {
            ItemActionFood itemActionFood = item.GetComponent<ItemActionFood>();
            // Optional panel, shown only for items with an ItemActionFood component.
            if (energyInfoPanel != null)
            {

                if (itemActionFood == null)
                {
                    energyInfoPanel.SetActive(false);
                }
                else
                {
                    int energyInc = itemActionFood.energyIncrement;

                    energyInfoTxt.text = LocaleManager.formatNumber(energyInc);

                    // The healthy and not-healthy icons are mutually exclusive.
                    notHealthyIcon.SetActive(!itemActionFood.healthy);
                    healthyIcon.SetActive(itemActionFood.healthy);

                    energyInfoPanel.SetActive(true);
                }
            }
        }

        private string GetOwnedAmount(Item item)
        {
            int ownedAmount = ManagerSingleton<DataManager>.get.db.Inventory.GetOwnedAmount(item.id);
            // The owned count, prefixed with "x", in the short number format.
            return "x" + LocaleManager.formatNumberShort(ownedAmount, decimals: 0);
        }

        public void SetCataloguePrice(CatalogueItem catalogueItem)
        {
            // The discount is worked out from the catalogue price together with the item set by
            // the last SetItem.
            float discount = ManagerSingleton<DataManager>.get.db.ItemDiscounts.CalculateItemDiscount(catalogueItem.Price, item);
            priceTxt.text = LocaleManager.formatNumber(discount, decimals: 0);
        }

        public bool IsItem(Item item)
        {
            // Two nulls count as the same item, and exactly one null as different. Otherwise the
            // id strings are compared with String.CompareTo, which is culture-sensitive.
            if (this.item == null && item == null)
                return true;

            if (this.item == null || item == null)
                return false;

            return this.item.id.ToString().CompareTo(item.id.ToString()) == 0;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Loading screen kept across scene loads, reached only through Get.
    /// </summary>
    public class UILoading : MonoBehaviour
    {
        #region Singleton implementation

        private static UILoading _instance;
        private static readonly object _lock = new object();
        private static bool _isQuitting = false;
        public static UILoading Get
        {
            get
            {
                // Returns null while quitting or outside play mode, so no instance is found or
                // created then.
                if (_isQuitting || !Application.isPlaying)
                {
                    Debug.Log("UILoading No instance will be returned because the application is quitting");
                    return null;
                }

                // The first instance found is kept and any others are destroyed. If none exists,
                // the "UILoading" prefab is instantiated from Resources.
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        var instances = FindObjectsOfType<UILoading>();
                        if (instances.Length == 0)
                        {
                            Debug.Log("UILoading An instance is needed but no existing instances were found, so a new instance will be created");
                            _instance = Instantiate<UILoading>(Resources.Load<UILoading>("UILoading"));
                            _instance.name = "UILoading";
                        }
                        else
                        {
                            //Destroy any duplicate object
                            for (int i = 1; i < instances.Length; i++)
                            {
                                Destroy(instances[i].gameObject);
                            }
                            _instance = instances[0];
                        }
                    }

                    return _instance;
                }
            }
        }

        private void Awake()
        {
            // Keeps the screen alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        private void OnApplicationQuit()
        {
            _isQuitting = true;
        }

        private void OnDestroy()
        {
            // Clears the static reference only for the kept instance, so destroying a duplicate
            // leaves it intact.
            if (_instance == this)
            {
                _instance = null;
            }
        }

        #endregion

        #region Serialized fields

        [SerializeField]
        private bool _activeDebug = false;

        [SerializeField]
        private TextMeshProUGUI m_label; //Label of loading

        [SerializeField]
        private Slider m_slider; //Progress bar

        [SerializeField]
        private Animator m_animator;

        #endregion

        #region Private definitions

        /// <summary>
        /// Wait between the first progress tick and the one-second loop.
        /// </summary>
        private const float UPDATE_DELAY = 1f / 30f;

        /// <summary>
        /// The final tween to a full bar lasts between these two values, in seconds.
        /// </summary>
        private const float MIN_END_DELAY = 0.4f;

        private const float MAX_END_DELAY = 0.6f;

        /// <summary>
        /// Bounds for partial tweens. SetSliderValue passes a difference of at most 1 here, because
        /// it only tweens upward from a non-negative value. So these tweens always last
        /// MIN_WAIT_DELAY, 10 s.
        /// </summary>
        private const float MIN_WAIT_DELAY = 10f;

        private const float MAX_WAIT_DELAY = 20f;

        /// <summary>
        /// The cap after a reset, and the offset SetMaxProgress adds: SetMaxProgress(0.5) gives
        /// 0.7, and SetMaxProgress(1) gives 1.2, clamped to 1.
        /// </summary>
        private const float MIN_PROGRESS = 0.2f;

        #endregion

        #region Private fields

        /// <summary>
        /// Pending callbacks; null entries are queued too and skipped when drained. Show clears the
        /// hide queue and Hide clears the show queue, so only the latest direction's callbacks
        /// survive.
        /// </summary>
        private readonly Queue<System.Action> animsOnShow = new Queue<System.Action>();
        private readonly Queue<System.Action> animsOnHide = new Queue<System.Action>();

        private DG.Tweening.Tweener _tweener;

        private Coroutine _routineLoading;

        /// <summary>
        /// Number of ticks since the last reset; _maxProgressValue is the fraction the bar
        /// approaches but does not pass until the finish.
        /// </summary>
        private int _progressValue;

        private float _maxProgressValue;

        private System.DateTime _startTime;
        private System.DateTime _finalTime;

        #endregion

        #region Events

        public event System.Action OnLoadingHide;
        public event System.Action OnLoadingShow;

        #endregion

        #region Public properties

        /// <summary>
        /// Whether the loading component is active or not.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return this.gameObject != null && this.gameObject.activeInHierarchy;
            }
        }

        #endregion

        #region Public methods

        public async void Show(bool autoStart = true, System.Action onComplete = null)
        {
            if (_activeDebug)
            {
                Debug.Log("UILoading.Show( autoStart:" + autoStart.ToString() + " )");
            }

            //Set text by default
            if (m_label != null)
            {
                m_label.text = LocaleManager.getLiteral(key: "_ui_common_loading");
            }

            // A pending hide loses its callbacks once Show is called.
            animsOnHide.Clear();
            animsOnShow.Enqueue(onComplete);

            //Double checking because of some bugs while loading scenes. A new UILoading can appear in the same frame.
            await System.Threading.Tasks.Task.Delay(10);

            // Runs after the 10 ms wait. A hidden screen is reset, activated and optionally
            // started, and its callback stays queued for AnimEnableScreen. If the screen is
            // already visible and at most one callback is pending, AnimEnableScreen runs now.
            if (!gameObject.activeSelf)
            {
                //Show screen only if hidden
                ResetProgress();
                gameObject.SetActive(true);
                if (autoStart)
                {
                    // Called after SetActive, because StartLoading starts the coroutine only when
                    // the object is active in the hierarchy.
                    StartLoading();
                }
                // Used only for the debug duration logged in Hide.
                _startTime = System.DateTime.UtcNow;
                OnLoadingShow?.Invoke();
            }
            else if (animsOnShow.Count <= 1)
            {
                AnimEnableScreen();
            }
        }

        public async void Hide(System.Action onComplete = null)
        {
            if (_activeDebug)
            {
                Debug.Log("UILoading.Hide()");
            }

            animsOnShow.Clear();
            animsOnHide.Enqueue(onComplete);

            //Double checking because of some bugs while loading scenes. A UILoading can disappear in the same frame.
            await System.Threading.Tasks.Task.Delay(10);

            if (_activeDebug)
            {
                _finalTime = System.DateTime.UtcNow;
                System.TimeSpan timeSpan = _finalTime - _startTime;
                Debug.Log($"{nameof(UILoading)} duration = {timeSpan.Seconds}.{timeSpan.Milliseconds} seconds");
            }

            // The animator trigger starts hiding. Deactivation and the hide callbacks wait for
            // AnimDisableScreen, while OnLoadingHide fires right away.
            m_animator.SetTrigger("hide");
            OnLoadingHide?.Invoke();
        }

        public void StartLoading()
        {
            if (_activeDebug)
            {
                Debug.Log("UILoading.StartLoading()");
            }

            // Each call restarts progress from zero; while the object is inactive, nothing is
            // ticked.
            ResetProgress();

            if (gameObject.activeInHierarchy)
            {
                _routineLoading = StartCoroutine(Loading());
            }
        }

        public void FinishAndHideLoading(System.Action onComplete = null)
        {
            if (_activeDebug)
            {
                Debug.Log("UILoading.FinishAndHideLoading()");
            }

            // The ticking coroutine and current tween are stopped so they cannot undo the final
            // fill.
            ResetRoutine();
            ResetTween();

            // The cap becomes 1, since 0.2 + 1 is clamped.
            SetMaxProgress(1f);

            // Tweens to a full bar over 0.4 to 0.6 s, then calls Hide with the caller's callback.
            SetSliderValue(value: 1f, onComplete: () => { Hide(onComplete); });
        }

        public void SetMaxProgress(float progressValue)
        {
            _maxProgressValue = Mathf.Clamp(MIN_PROGRESS + progressValue, 0f, 1f);
        }

        public void AnimDisableScreen()
        {
            if (_activeDebug)
            {
                Debug.Log("UILoading.AnimDisableScreen()");
            }

            // Deactivating triggers OnDisable, which resets progress before the queued callbacks
            // run.
            gameObject.SetActive(false);

            while (animsOnHide.Count > 0)
            {
                animsOnHide.Dequeue()?.Invoke();
            }
        }

        public void AnimEnableScreen()
        {
            if (_activeDebug)
            {
                Debug.Log("UILoading.AnimEnableScreen()");
            }

            while (animsOnShow.Count > 0)
            {
                animsOnShow.Dequeue()?.Invoke();
            }
        }

        #endregion

        #region Monobehaviour methods

        private void OnDisable()
        {
            //Reset values
            ResetProgress();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Brings the bar back to its starting state: no coroutine, no tween, slider at 0, tick
        /// count 0 and cap MIN_PROGRESS.
        /// </summary>
        private void ResetProgress()
        {
            if (_activeDebug)
            {
                Debug.Log("UILoading.ResetProgress()");
            }

            ResetRoutine();

            ResetTween();

            m_slider.value = 0;

            _progressValue = 0;

            _maxProgressValue = MIN_PROGRESS;
        }

        private void ResetTween()
        {
            if (_activeDebug)
            {
                Debug.Log("UILoading.ResetTween()");
            }

            if (_tweener != null && _tweener.IsActive())
            {
                _tweener.Kill();

                _tweener = null;
            }
        }

        private void ResetRoutine()
        {
            if (_activeDebug)
            {
                Debug.Log("UILoading.ResetRoutine()");
            }

            if (_routineLoading != null)
            {
                StopCoroutine(_routineLoading);

                _routineLoading = null;
            }
        }

        /// <summary>
        /// Increases progress at once.
        /// </summary>
        private void AddProgress(int offset = 1)
        {
            if (_activeDebug)
            {
                Debug.Log("UILoading.AddProgress( offset:" + offset.ToString() + " )");
            }

            // After n ticks the target is (n − 1)/n of the cap. With cap 0.2, ticks 1 to 4 give 0,
            // 0.1, 0.133 and 0.15, getting closer to 0.2 without reaching it. Raising the cap
            // lifts later targets.
            _progressValue += offset;

            //Obtenemos el progreso hasta ese instante
            float nextProgress = (_progressValue - 1) / (float)_progressValue;

            //Obtenemos el progreso relativo al progreso máximo
            nextProgress *= _maxProgressValue;

            //Modificamos el valor
            SetSliderValue(value: nextProgress);
        }

        /// <summary>
        /// Sets progress. Tween is used to increase progress smoothly.
        /// </summary>
        private void SetSliderValue(float value, System.Action onComplete = null)
        {
            if (_activeDebug)
            {
                Debug.Log("UILoading.SetSliderValue( value:" + value.ToString() + " )");
            }

            ResetTween();

            // A lower target snaps the slider down and calls the callback immediately, without
            // tweening.
            if (value < m_slider.value)
            {
                m_slider.value = value;

                onComplete?.Invoke();

                return;
            }

            // Partial progress uses OutCubic with the long duration; a full bar uses InOutCubic
            // with the short end duration.
            if (value < 1)
            {
                // The global DOTween default is set to false before this tween is created and set
                // back to true when it completes.
                DG.Tweening.DOTween.defaultTimeScaleIndependent = false;

                _tweener = m_slider.DOValue(value, Mathf.Clamp(value - m_slider.value, MIN_WAIT_DELAY, MAX_WAIT_DELAY))
                    .SetEase(DG.Tweening.Ease.OutCubic)
                    .OnComplete(() =>
                    {
                        DG.Tweening.DOTween.defaultTimeScaleIndependent = true;

                        onComplete?.Invoke();
                    });
            }
            else
            {
                DG.Tweening.DOTween.defaultTimeScaleIndependent = false;

                _tweener = m_slider.DOValue(value, Mathf.Clamp(value - m_slider.value, MIN_END_DELAY, MAX_END_DELAY))
                    .SetEase(DG.Tweening.Ease.InOutCubic)
                    .OnComplete(() =>
                    {
                        DG.Tweening.DOTween.defaultTimeScaleIndependent = true;

                        onComplete?.Invoke();
                    });
            }
        }

        private IEnumerator Loading()
        {
            // The first tick targets 0. After 1/30 s, the loop ticks once per real second and
            // checks enabled after each wait.
            AddProgress(offset: 1);

            yield return Yielder.RealSeconds(UPDATE_DELAY, "UILoading");

            do
            {
                AddProgress(offset: 1);

                yield return Yielder.RealSeconds(1f, "UILoading");
            }
            while (this.enabled);
        }

        #endregion
    }
}
