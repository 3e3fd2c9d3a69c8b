/*
 * Moves focus step by step through the items of a ScrollRect's content. When useKeys is set, the
 * direction comes from the UI Navigate action and the mouse wheel; otherwise it comes from held
 * back and next buttons. Setup, run from Start when initOnStart is set, caches the content and
 * screen and marks the component active. LateUpdate then reads a direction and throttles steps
 * with an interval that shrinks while input is held. It rebuilds the sorted element list when the
 * child count changes, moves focusIndex, selects the item through the screen, and scrolls the
 * viewport so the focused object is fully shown. Confirm and alert popups suspend all of this.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;
using UnityEngine.Events;

using DG.Tweening;

using MelroTia.UI;

[RequireComponent(typeof(ScrollRect))]
public class UICommonScrollRect_keyboard : MonoBehaviour
{
	[SerializeField] private bool initOnStart = true;
	/// <summary>
	/// When false, the direction comes from bttnBack and bttnNext through OnMoveBackBttn and
	/// OnMoveNextBttn, not from the input action and mouse wheel.
	/// </summary>
	[SerializeField] private bool useKeys = false;
	[SerializeField] private bool hideButtonsIfNoKeyboard;
	[SerializeField] private bool disableButtonsIfNoKeyboard = true;
	[SerializeField] private bool focusScrollInSelectedObject = true;
	[SerializeField] private Button bttnBack;
	[SerializeField] private Button bttnNext;
	/// <summary>
	/// Repeat timing in seconds. The first step waits scrollingMaxSpeed, and each later step while
	/// input is held waits scrollingIncreaseSpeed less, never below scrollingMinSpeed. With 0.3,
	/// 0.1 and 0.05 the waits run 0.3, 0.2, 0.1, 0.05, 0.05.
	/// </summary>
	[SerializeField] private float scrollingMinSpeed = 0.05f;
	[SerializeField] private float scrollingMaxSpeed = 0.3f;
	[SerializeField] private float scrollingIncreaseSpeed = 0.1f;

	/// <summary>
	/// LateUpdate clears this after bringing it into view. When focusScrollInSelectedObject is set,
	/// it then refills it with the event system's current selection.
	/// </summary>
	public Transform FocusElement { get { return focusElement; } }

	private float scrollingSpeed;
	[SerializeField]
	private LayoutGroup horizontalLayout;

	[SerializeField]
	private ScrollRect scrollRect;
	[SerializeField] private UICommonScrollRect uiCommonScrollRect;

	private Transform contentParent;
	private Transform focusElement;
	private Transform lastValidFocusElement;
	/// <summary>
	/// Active, selectable children of the content in visual order: top to bottom for vertical
	/// views, left to right otherwise. focusIndex indexes into this list.
	/// </summary>
	private List<ElementScroll> elements;
	private HashSet<Transform> registeredElements = new HashSet<Transform>();

	private UIScreen screen;

	private float timeToUpdate;
	private float timeToCheck;

	private bool isVertical;
	private bool isActive;
	/// <summary>
	/// Mirrors the static UIButtonBase.DisableOnPointerEnter while this component has turned hover
	/// off for wheel scrolling; OnDisable restores it.
	/// </summary>
	private bool mouseOnPointerEnterDisabled;

	private Vector2 dirs;
	private Vector2 buttonsDirs;

	private void OnValidate()
	{
		GetComponents();
	}

	private void GetComponents()
	{
		if (scrollRect == null)
		{
			scrollRect = GetComponent<ScrollRect>();
		}
		if (uiCommonScrollRect == null)
		{
			uiCommonScrollRect = GetComponent<UICommonScrollRect>();
		}
		if (horizontalLayout == null)
        {
			horizontalLayout = scrollRect.content.GetComponent<LayoutGroup>();
		}
	}

	private void Awake()
	{
		ValidateComponent();
	}

	private void Start()
	{
		if (initOnStart)
		{
			Setup();
		}
	}

	private void OnDestroy()
	{
		Unsetup();
	}

	/// <summary>
	/// Needs the component enabled and a ScrollRect. elements starts empty, so the first
	/// CheckElementsCount sees a count mismatch and builds the list. In button mode both buttons
	/// are switched on again.
	/// </summary>
	public void Setup()
	{
		if (enabled && scrollRect)
		{
			scrollingSpeed = scrollingMaxSpeed;
			contentParent = scrollRect.content;
			isVertical = scrollRect.vertical;
			elements = new List<ElementScroll>();
			screen = ManagerSingleton<UIManager>.get.currentScreen;

			isActive = true;

			if (!useKeys)
            {
				if (bttnNext)
				{
					bttnNext.gameObject.SetActive(true);
					bttnNext.enabled = true;
					bttnNext.targetGraphic.raycastTarget = true;
				}
				if (bttnBack)
				{
					bttnBack.gameObject.SetActive(true);
					bttnBack.enabled = true;
					bttnBack.targetGraphic.raycastTarget = true;
				}
			}
		}
	}

	private void OnDisable()
	{
		if (mouseOnPointerEnterDisabled)
		{
			UIButtonBase.DisableOnPointerEnter = mouseOnPointerEnterDisabled = false;
		}
	}

	public void Unsetup()
	{
		if (isActive)
		{
			isActive = false;
			SelectFocusElement(null);
		}
	}

	/// <summary>
	/// Null clears the focus but keeps lastValidFocusElement, which OnFocusOnScrollElement uses to
	/// ignore repeated hover on the same item.
	/// </summary>
	public void SelectFocusElement(Transform tr)
	{
		if (tr)
		{
			lastValidFocusElement = tr;
		}
		focusElement = tr;
	}

	private int focusIndex;
	private bool firstSelected;

	/// <summary>
	/// Reads firstSelectedGameObject, not the current selection. An object missing from elements
	/// sets focusIndex to -1 and leaves focus empty.
	/// </summary>
	private void RerfeshCurrentSelectedPosition()
    {
		GameObject goSel = ManagerSingleton<UIManager>.get.EventSystem.firstSelectedGameObject;
		SelectFocusElement(null);

		if (goSel)
		{
			focusIndex = elements.FindIndex(e => e.Transform == goSel.transform);
		}

		if (focusIndex >= 0 && focusIndex < elements.Count)
		{
			SelectFocusElement(elements[focusIndex].Transform);
		}
	}

	/// <summary>
	/// Called with true when the button is held and false on release. buttonsDirs keeps the
	/// direction for LateUpdate until it is cleared. A false-to-true change marks the next step as
	/// a first selection.
	/// </summary>
	public void OnMoveBackBttn(bool selected)
	{
		RerfeshCurrentSelectedPosition();

		if (selected && !useKeys && enabled && isActive)
		{
			if (isVertical)
				buttonsDirs = Vector2.up;
			else
				buttonsDirs = Vector2.left;
		}
		else if (!selected)
		{
			buttonsDirs = Vector2.zero;
		}

		CheckFirstSelected(selected);
	}

	public void OnMoveNextBttn(bool selected)
    {
		RerfeshCurrentSelectedPosition();

		if (selected && !useKeys && enabled && isActive)
		{
			if (isVertical)
				buttonsDirs = Vector2.down;
			else
				buttonsDirs = Vector2.right;
		}
		else if (!selected)
		{
			buttonsDirs = Vector2.zero;
		}

		CheckFirstSelected(selected);
	}

	/// <summary>
	/// Up or left means -1 and down or right means +1, matching the element order; the axis that is
	/// not scrolled is ignored.
	/// </summary>
	private void MoveNextFocusElement(Vector2 dirs)
	{
		if (isVertical)
		{
			if (dirs.y > 0)
			{
				MoveNextFocusElement(-1);
			}
			else if (dirs.y < 0)
			{
				MoveNextFocusElement(1);
			}
		}
		else
        {
			if (dirs.x < 0)
			{
				MoveNextFocusElement(-1);
			}
			else if (dirs.x > 0)
			{
				MoveNextFocusElement(1);
			}
		}
	}
	//从 elements 中找到点击的下一个物体并选中
	public void MoveNextFocusElement(int dir)
	{
		if (!isActive)
		{
			return;
		}

		// On the first step after input starts, FindFocusElement re-anchors on the live selection
		// instead of stepping from a possibly stale focusIndex.
		if (firstSelected)
		{
			FindFocusElement(dir);
			firstSelected = false;
		}
		else if (elements != null && focusIndex >= 0 && focusIndex < elements.Count)
		{
			MoveIndex(dir);
			SelectFocusElement(elements[focusIndex].Transform);
			screen.SetFirstSelected(focusElement.gameObject, true);
		}

		ExitFocusOtherElements();
	}

	private void ExitFocusOtherElements()
	{
		//让其他元素失去高光
		PointerEventData data = new PointerEventData(EventSystem.current);
		// A synthetic pointer exit goes to every other element, so hover highlights left by the
		// mouse do not stay on items besides the focused one.
		foreach (ElementScroll element in elements)
		{
			if (element.Transform != focusElement && element.selectable)
			{
				element.selectable.OnPointerExit(data);
			}
		}
	}

	private void FindFocusElement(int dir)
	{
		if (focusScrollInSelectedObject && ManagerSingleton<UIManager>.get != null && ManagerSingleton<UIManager>.get.EventSystem != null)
		{
			GameObject goSel = ManagerSingleton<UIManager>.get.EventSystem.currentSelectedGameObject;
			if (goSel)
			{
				focusIndex = elements.FindIndex(e => e.Transform == goSel.transform);
			}
		}

		// A selection found in the list is stepped from. Otherwise the first element in list order
		// that lies wholly inside the viewport is focused without stepping.
		if (focusIndex != -1 && focusIndex < elements.Count)
		{
			SelectFocusElement(elements[focusIndex].Transform);
			MoveIndex(dir);

			SelectFocusElement(elements[focusIndex].Transform);
			screen.SetFirstSelected(focusElement.gameObject, true);
		}
		else
		{
			//找到第一个在视野里的物体,设为当前选中物体
			for (int i = 0; i < elements.Count; i++)
			{
				//找到第一个在视口中完整可见的物体
				if (FindVisibleElement(i))
				{
					break;
				}
			}
		}
		//如果没找到显示在视野里的物体,就按当前索引移动
		if (!focusElement && elements != null && focusIndex >= 0 && focusIndex < elements.Count)
		{
			MoveIndex(dir);
			SelectFocusElement(elements[focusIndex].Transform);
		}

		if (focusElement)
		{
			screen.SetFirstSelected(focusElement.gameObject, true);
		}
	}

	public void ResetScroll()
    {
		// Acts only when an InputManager exists and no controller is active; focus returns to the
		// first element in list order.
		if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive && elements != null && elements.Count > 0)
		{
			focusIndex = 0;
			SelectFocusElement(elements[focusIndex].Transform);
			screen.SetFirstSelected(focusElement.gameObject, true);
		}
	}

	public void SetElementtoFocus(int index)
    {
		if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
		{
			focusIndex = index;
			// An out-of-range index is still stored. In that case whatever focusElement already
			// holds, if anything, is reselected.
			if (elements != null && elements.Count > index)
			{
				SelectFocusElement(elements[focusIndex].Transform);
			}
			if (focusElement != null)
			{
				screen.SetFirstSelected(focusElement.gameObject, true);
			}
		}
	}

	/// <summary>
	/// Clamps rather than wraps. With 5 elements, index 4 plus 1 stays 4 and index 0 minus 1 stays
	/// 0.
	/// </summary>
	private void MoveIndex(int dir)
    {
		focusIndex += dir;

		if (focusIndex < 0)
		{
			focusIndex = 0;
		}
		else if (focusIndex >= elements.Count)
		{
			focusIndex = elements.Count - 1;
		}
	}

	private void OnFocusOnScrollElement(Transform ele)
    {
		if (ele != lastValidFocusElement)
		{
			SelectNewScrollElement(ele);
		}	
	}

	/// <summary>
	/// While wheel scrolling has hover turned off, only the index and last element are updated, so
	/// items sliding under the pointer do not take the selection.
	/// </summary>
	private void SelectNewScrollElement(Transform ele)
    {
		focusIndex = elements.FindIndex(e => e.Transform == ele);
		lastValidFocusElement = ele;
		if (!mouseOnPointerEnterDisabled)
		{
			screen.SetFirstSelected(ele.gameObject, true);
		}
	}

	private float _currentTime, _diffScroll;
	private void LateUpdate()
	{
		if (ManagerSingleton<UIManager>.get != null)
		{
			if (ManagerSingleton<UIManager>.get.popups.IsPopupActive(PopupType.UIConfirm) || ManagerSingleton<UIManager>.get.popups.IsPopupActive(PopupType.UIAlert))
			{
				return;
			}
		}

		{
			_currentTime = Time.time;
			if (useKeys)
			{
				dirs = InputManager.inputs.UI.Navigate.ReadValue<Vector2>();
				if (dirs != Vector2.zero)
				{
					CheckFirstSelected(true);
					if (mouseOnPointerEnterDisabled)
					{
						UIButtonBase.DisableOnPointerEnter = mouseOnPointerEnterDisabled = false;
					}
				}
				else
				{
					// With no navigate input the wheel is read as a direction. Hover is switched
					// off globally while it turns, so elements moving under a still pointer are
					// not selected by enter events.
					if (Mouse.current != null)
						dirs.Set(Mouse.current.scroll.x.ReadValue(), Mouse.current.scroll.y.ReadValue());

					if (dirs != Vector2.zero)
					{
						UIButtonBase.DisableOnPointerEnter = mouseOnPointerEnterDisabled = true;
					}
					else if (mouseOnPointerEnterDisabled)
					{
						UIButtonBase.DisableOnPointerEnter = mouseOnPointerEnterDisabled = false;
					}
				}
			}
			else
			{
				dirs = buttonsDirs;
			}

			//如果玩家输入了操作且当前帧是可以更新焦点的,就重新选中新的焦点并计算下次更新时间
			if (timeToUpdate < _currentTime && dirs != Vector2.zero)
			{
				//检测elements长度是否配置
				CheckElementsCount();

				// Returns to the slowest rate once input has paused longer than scrollingMaxSpeed
				// past the earliest allowed step, so a fresh press starts slow again.
				if (timeToUpdate + scrollingMaxSpeed < _currentTime)
				{
					scrollingSpeed = scrollingMaxSpeed;
				}

				timeToUpdate = _currentTime + scrollingSpeed;
				//按方向键确认下一个焦点
				MoveNextFocusElement(dirs);
				scrollingSpeed -= scrollingIncreaseSpeed;

				if (scrollingSpeed < scrollingMinSpeed)
				{
					scrollingSpeed = scrollingMinSpeed;
				}

				dirs = Vector2.zero;

			}
			else if (timeToCheck < _currentTime)
			{
				//检测elements长度是否配置
				timeToCheck = _currentTime + scrollingMaxSpeed;
				// Without a step, the list is still rechecked every scrollingMaxSpeed seconds so
				// added or removed children are picked up.
				CheckElementsCount();
			}
		}

		//在当前物体不为空且时当前物体的子对象的时候
		if (focusElement && focusElement.IsChildOf(transform))
		{
			var viewport = scrollRect.viewport;
			RectTransform inner = (RectTransform)focusElement;
			Rect outr = viewport.rect,
				 inr = RectHelper.RectRelativeTo(inner, viewport);

			//不包含在当前视野中
			if (!RectContains(outr, inr))
			{
				moveScroll(scrollRect, inr, outr);
			}

			SelectFocusElement(null);
		}

		//监听当前选中的物体,当该物体为滚动物体的子对象则更新当前选中物体
		if (focusScrollInSelectedObject && ManagerSingleton<UIManager>.get != null && ManagerSingleton<UIManager>.get.EventSystem.currentSelectedGameObject != null)
		{
			// Feeding the live selection back in makes the next frame scroll to items selected by
			// other code or by hover, if they are under this object.
			SelectFocusElement(ManagerSingleton<UIManager>.get.EventSystem.currentSelectedGameObject.transform);
		}
	}

	private void CheckElementsCount()
	{
		//判断滚动组件是否激活
		if (isActive)
		{
			//取出当前滚动组件的子物体数量
			int count = contentParent.childCount;

			//遍历组件内的元素
			for (int i = 0; i < elements.Count; i++)
			{
				//如果元素类型为空则清除并跳出
				if (elements[i].Transform == null)
				{
					// One destroyed element empties the list; with any children left, the count
					// check below then fails and forces a full rebuild.
					elements.Clear();
					break;
				}
			}

			//当滚动组件内的物体数量变更时
			if (GetElementsCount() != count)
			{
				//如果滚动条不为空，并且步数与元素数量不相同，就将步数设为元素的个数
				if (scrollRect.horizontalScrollbar != null && scrollRect.horizontalScrollbar.numberOfSteps != count)
					scrollRect.horizontalScrollbar.numberOfSteps = count;
				//如果滚动条不为空，并且步数与元素数量不相同，就将步数设为元素的个数
				if (scrollRect.verticalScrollbar != null && scrollRect.verticalScrollbar.numberOfSteps != count)
					scrollRect.verticalScrollbar.numberOfSteps = count;

				//定义一个局部变量eList
				List<ElementScroll> eList = new List<ElementScroll>();

				//循环遍历当前ScrollRect组件的content内的元素
				foreach (Transform ele in contentParent)
				{
					//获取UIButtonBase组件
					UIButtonBase button = ele.GetComponent<UIButtonBase>();
					//定义一个Selectable组件
					Selectable selectable = button;
					//如果Selectable组件为空，就获取Toggle组件
					if (selectable == null)
						selectable = ele.GetComponent<Toggle>();

					//如果UIButtonBase组件不为空并且ele不在elements中，则为button的onEnter添加监听
					if (button && elements.FindIndex(e => e.Transform == ele) == -1 && registeredElements.Add(ele))
					{
						button.onEnter.AddListener(() => OnFocusOnScrollElement(ele));
					}

					//清空Selectable的导航设置
					if (selectable)
					{
						// A default Navigation has mode None, so Unity's own arrow navigation does
						// not move the selection alongside this component.
						selectable.navigation = new Navigation();
					}

					//如果当前物体被激活并且RectTransform不为空，存入一个elementList中
					if (ele.gameObject.activeSelf)
					{
						// Only active children with a RectTransform and a UIButtonBase or Toggle
						// are kept. If the content also has inactive or plain children, the counts
						// never match and the list is rebuilt on every check.
						RectTransform rectTr = ele.GetComponent<RectTransform>();
						if (rectTr != null && selectable != null)
						{
							ElementScroll element = new ElementScroll(rectTr, selectable);
							eList.Add(element);
						}
					}
				}

				//如果是竖向滚动，则按当前物体的Y降序排列，否则按X升序排列
				if (isVertical)
				{
					// Sorting by local position makes index +1 move down in vertical views and
					// right in horizontal ones.
					eList = eList.OrderByDescending(e => e.Transform.localPosition.y).ToList();
				}
				else
				{
					eList = eList.OrderBy(e => e.Transform.localPosition.x).ToList();
				}

				//将当前滚动组件定义的节点列表存到elements中
				elements = eList;
			}
		}
	}

	private int GetElementsCount()
	{
		if (elements != null)
		{
			return elements.Count;
		}
		return 0;
	}

    //平滑滚动到制定节点
    private void moveScroll(ScrollRect scroll, Rect inr, Rect outr)
    {
        // Same offset rules as UICommonScrollRect's version, but the tween lasts the current
        // repeat interval. The offset is also kept in _diffScroll, and the content is set to the
        // end position at once.
        Vector2 end = scroll.content.anchoredPosition;

		//垂直地移动
		if (scroll.vertical)
		{
			if (outr.height >= inr.height)
			{
				if (inr.yMax > outr.yMax)
				{
					_diffScroll = inr.yMax - outr.yMax;
                    end.y -= _diffScroll + (horizontalLayout != null ?horizontalLayout.padding.bottom : 60);
				}
				else if (inr.yMin < outr.yMin)
				{
					_diffScroll = outr.yMin - inr.yMin;
                    end.y += _diffScroll + (horizontalLayout != null ? horizontalLayout.padding.top : 10);
				}

				if (end.y < 0f)
				{
					end.y = 0f;
				}
			}
			else
			{
				_diffScroll = outr.yMin - inr.yMin;
                end.y += _diffScroll + (horizontalLayout != null ? horizontalLayout.padding.top : 10);
				if (end.y < 0f)
				{
					end.y = 0f;
				}
			}
		}

		//水平滚动视图
		if (scroll.horizontal)
		{
			if (inr.xMax > outr.xMax)
			{
				_diffScroll = inr.xMax - outr.xMax;
                end.x -= _diffScroll + (horizontalLayout != null ? horizontalLayout.padding.left : 10);
			}
			else if (inr.xMin < outr.xMin)
			{
				_diffScroll = outr.xMin - inr.xMin;
                end.x += _diffScroll + (horizontalLayout != null ? horizontalLayout.padding.right : 10);
			}

			if (end.x > 0f)
			{
				end.x = 0f;
			}
		}

		DOTween.To(() => scroll.content.anchoredPosition, x => scroll.content.anchoredPosition = x, end, scrollingSpeed).SetEase(Ease.OutQuint);

		scroll.content.anchoredPosition = end;//加上这句为了预防内容物是动态生成的时候，会超出滚动区域
	}

	/// <summary>
	/// Edge detection: firstSelected rises only when selected turns true after being false;
	/// repeated true calls leave it alone.
	/// </summary>
	private void CheckFirstSelected(bool selected)
	{
		if (selected && wasSelected != selected)
		{
			firstSelected = true;
		}

		wasSelected = selected;
	}
	private bool wasSelected;

	/// <summary>
	/// If an InputManager exists without an active controller, the plain UICommonScrollRect is
	/// turned off and this component stays on. Otherwise the buttons are disabled or hidden per the
	/// flags and this component disables itself.
	/// </summary>
	private void ValidateComponent()
    {
		GetComponents();

		if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
		{
			if (uiCommonScrollRect)
			{
				uiCommonScrollRect.enabled = false;
			}
			return;
		}

		if (disableButtonsIfNoKeyboard)
        {
            if (bttnBack)
                bttnBack.enabled = false;

			if (bttnNext)
				bttnNext.enabled = false;
        }

		if (hideButtonsIfNoKeyboard)
		{
			if (bttnBack)
				bttnBack.gameObject.SetActive(false);

			if (bttnNext)
				bttnNext.gameObject.SetActive(false);
		}

		enabled = false;
    }

	/// <summary>
	/// Returns true and focuses element i only if its rect lies wholly inside the viewport.
	/// </summary>
	private bool FindVisibleElement(int i)
    {
		RectTransform element = elements[i].Transform;

		var viewport = scrollRect.viewport;
		RectTransform inner = (RectTransform)element.transform;
		Rect outr = viewport.rect, inr = RectHelper.RectRelativeTo(inner, viewport);
		if (RectContains(outr, inr))
		{
			focusIndex = i;
			SelectFocusElement(elements[focusIndex].Transform);

			return true;
		}

		return false;
	}

	private static bool RectContains(Rect outr, Rect inr)
	{
		Vector2 inrMax = inr.max;
		Vector2 inrMin = inr.min;

		return outr.Contains(inrMin) && outr.Contains(inrMax);
	}

    /// <summary>
    /// Pairs an element's RectTransform with its Selectable, which is a UIButtonBase or else a
    /// Toggle.
    /// </summary>
    [System.Serializable]
	private struct ElementScroll
	{
		public RectTransform Transform;
		public Selectable selectable;

		public ElementScroll(RectTransform tr, Selectable selectable)
		{
			Transform = tr;
			this.selectable = selectable;
		}
	}
}
