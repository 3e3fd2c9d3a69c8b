/*
 * Connects the EventSystem to the game's input bindings. Update polls the selected object and
 * broadcasts a UISelectedEvent on every change, including a change to null. The public methods
 * rebind the current InputSystemUIInputModule to actions from InputManager.inputs, using
 * walking-map pointer actions when a mouse drives a non-UI map. Each method hard-casts the current
 * input module, so that module must be an InputSystemUIInputModule.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

public class UIEventSystem : MonoBehaviour
{
	[SerializeField]
	[Space]
	private EventSystem _eventSystem;
	[SerializeField]
	private UISelectedEvent _eventSelected;

	private GameObject _lastSelected;
	private GameObject _currentSelected;

	private void Start()
	{
		// Falls back to an EventSystem on this object and adds one if none exists, so Update
		// always has a system to poll.
		if (_eventSystem == null)
		{
			_eventSystem = GetComponent<EventSystem>();
			if(_eventSystem == null)
				_eventSystem = gameObject.AddComponent<EventSystem>();
		}

		// Update writes into data, so data is created here when the asset has none.
		if (_eventSelected != null && _eventSelected.data == null)
		{
			_eventSelected.data = new UISelectedEventData();
		}
	}

	private void Update()
	{
		_currentSelected = _eventSystem.currentSelectedGameObject;
		// The comparison is by reference, which gives one broadcast per change; deselecting sends
		// Selected = null once.
		if (_lastSelected != _currentSelected)
		{
			_lastSelected = _currentSelected;
			if (_eventSelected != null)
			{
				((UISelectedEventData)_eventSelected.data).Selected = _currentSelected;
				_eventSelected.Broadcast();
			}
		}
	}

	/// <summary>
	/// Points the module at the shared actions asset and rebuilds references to UI-map actions,
	/// then lets RefreshMouseInput choose the pointer and click actions.
	/// </summary>
	public void RefreshInputs()
	{
		InputSystemUIInputModule module = (InputSystemUIInputModule)EventSystem.current.currentInputModule;
		module.actionsAsset = InputManager.inputs.asset;
		module.middleClick = InputActionReference.Create(InputManager.inputs.UI.MiddleClick);
		module.rightClick = InputActionReference.Create(InputManager.inputs.UI.RightClick);
		module.scrollWheel = InputActionReference.Create(InputManager.inputs.UI.ScrollWheel);
		module.move = InputActionReference.Create(InputManager.inputs.UI.Navigate);
		module.cancel = InputActionReference.Create(InputManager.inputs.UI.Cancel);
		RefreshMouseInput();
	}

	/// <summary>
	/// True only for mouse or keyboard play while the active map's name lacks "UI", such as a
	/// walking map.
	/// </summary>
	bool ActiveWalkingMouse()
	{
		return ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive && ManagerSingleton<InputManager>.get.ActiveMap != null && !ManagerSingleton<InputManager>.get.ActiveMap.name.Contains("UI");
	}

	public void RefreshMouseInput()
	{
		if (EventSystem.current == null) return;
		InputSystemUIInputModule module = (InputSystemUIInputModule)EventSystem.current.currentInputModule;
		if (ActiveWalkingMouse())
		{
			module.point = InputActionReference.Create(InputManager.inputs.Walking.Point);
			module.leftClick = InputActionReference.Create(InputManager.inputs.Walking.Click);
			return;
		}

		module.point = InputActionReference.Create(InputManager.inputs.UI.Point);
		module.leftClick = InputActionReference.Create(InputManager.inputs.UI.Click);
	}

	public void EnableMouse()
	{
		InputSystemUIInputModule module = (InputSystemUIInputModule)EventSystem.current.currentInputModule;
		if (ActiveWalkingMouse())
		{
			module.point = InputActionReference.Create(InputManager.inputs.Walking.Point);
		}
		else
		{
			module.point = InputActionReference.Create(InputManager.inputs.UI.Point);
		}
	}

	/// <summary>
	/// Clears the pointer action so the module reads no pointer position, and keeps submit bound to
	/// the UI map.
	/// </summary>
	public void DisableMouse()
	{
		InputSystemUIInputModule module = (InputSystemUIInputModule)EventSystem.current.currentInputModule;
		module.point = null;
		module.submit = InputActionReference.Create(InputManager.inputs.UI.Submit);
	}

	/// <summary>
	/// Restores wheel scrolling only outside walking-mouse mode; DisableMouseWeel clears it in
	/// every case.
	/// </summary>
	public void EnableMouseWeel()
	{
		InputSystemUIInputModule module = (InputSystemUIInputModule)EventSystem.current.currentInputModule;
		if (!ActiveWalkingMouse())
		{
			module.scrollWheel = InputActionReference.Create(InputManager.inputs.UI.ScrollWheel);
		}
	}
	public void DisableMouseWeel()
	{
		InputSystemUIInputModule module = (InputSystemUIInputModule)EventSystem.current.currentInputModule;
		module.scrollWheel = null;
	}
	
}
