/*
 * Drives a row of toggles that act as a tab bar, and raises selectedToggleChanged when the user
 * changes the selected index. UpdateToggles turns on only the toggle at currentActiveIndex. Clicks
 * reach SetSelectedIndex through the callback handed to each UICommonToggle. Gamepad shoulder
 * buttons, or triggers for a sub-navigation, step the index through MoveLeft and MoveRight. Those
 * are registered with InputManager while the component is enabled and a controller is active.
 * Public entry points that need setup run InitTopNavigation first if Awake has not yet done so.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MelroTia.UI {
	public class UICommonTopNavigation : MonoBehaviour {
		/// <summary>
		/// Raised with the new index after a click or a pad step, but not when SetSelectedIndex is
		/// called with isInit true.
		/// </summary>
		public event Action<int> selectedToggleChanged;

		/// <summary>
		/// When true, the pad triggers move the selection, and otherwise the shoulders do;
		/// SetupInput and UnsetupInput both read it, so removal matches what was registered.
		/// </summary>
		[Header("Options")][SerializeField] private bool _isSubtopNavigation = false;
		[SerializeField] private List<Toggle> m_optionToggles = new List<Toggle>();
		[SerializeField] private GameObject m_optionObject = null;

		[Header("PAD Images")]
		[SerializeField] private Image m_padImageLeft = null;
		[SerializeField] private Image m_padImageRight = null;
		/// <summary>
		/// Parent for toggles created by AddToggle; InitTopNavigation points it at this transform.
		/// </summary>
		private Transform m_anchorOptionsTrans = null;

		private int currentActiveIndex = 0;
		private bool _initialized = false;
		/// <summary>
		/// True only while MoveLeft and MoveRight are registered with InputManager, so UnsetupInput
		/// removes them at most once and only after they were added.
		/// </summary>
		private bool navPCActive = false;

		/// <summary>
		/// Kept so that toggles wired or created later get the same interactable state; when false
		/// it also blocks pad stepping.
		/// </summary>
		private bool areTogglesInteractable = true;

		private void Awake() {
			InitTopNavigation();
		}

		public void SetTogglesInteractable(bool interactable) {
			areTogglesInteractable = interactable;

			if(m_optionToggles != null && m_optionToggles.Count > 0) {
				for(int i = 0; i < m_optionToggles.Count; i++) {
					Toggle t = m_optionToggles[i];
					if(t) {
						t.interactable = areTogglesInteractable;
					}
				}
			}
		}

		/// <summary>
		/// Returns early when a controller is not active; otherwise both pad images are active only
		/// when there are two or more toggles, so a single toggle gives false and hides them.
		/// </summary>
		public void HidePadDirsIfLessTwo() {
			 if (InputManager.get != null && !InputManager.get.ControllerActive)
                  {
                     return;
                  }

			bool hide = (m_optionToggles != null ? m_optionToggles.Count : 0) > 1;
			m_padImageLeft.gameObject.SetActive(hide);
			m_padImageRight.gameObject.SetActive(hide);
		}

		/// <summary>
		/// Sets _initialized so that later calls from SetSelectedIndex, AddToggle and ResetToggles
		/// do not repeat this setup.
		/// </summary>
		private void InitTopNavigation() {
			SetUpIcons();

			m_anchorOptionsTrans = transform;
			_initialized = true;

			InitClickOnToggles();
		}

		private void SetUpIcons() {
			if(m_padImageLeft != null) {
				m_padImageLeft.sprite = IconsManager.get.GetGamepadIcon(EIcon.leftShoulder, false);
			}

			if(m_padImageRight != null) {
				m_padImageRight.sprite = IconsManager.get.GetGamepadIcon(EIcon.rightShoulder, false);
			}
		}

		private void InitClickOnToggles() {
			if(m_optionToggles != null && m_optionToggles.Count > 0) {
				for(int i = 0; i < m_optionToggles.Count; i++) {
					Toggle t = m_optionToggles[i];
					if(t) {
						UICommonToggle commonToggle = t.GetComponent<UICommonToggle>();
						if(commonToggle) {
							// Each toggle gets its list index plus SetSelectedIndex as its
							// callback, so toggle 2 reports index 2.
							commonToggle.Init(i, SetSelectedIndex);
							commonToggle.Toggle.interactable = areTogglesInteractable;
						}
					}
				}
			}
		}

		/// <summary>
		/// This overload matches a single-int callback, as passed to UICommonToggle.Init, and it
		/// raises selectedToggleChanged.
		/// </summary>
		public void SetSelectedIndex(int index) {
			SetSelectedIndex(index, false);
		}

		/// <summary>
		/// The index is not range-checked, so a value outside the list leaves every toggle off.
		/// </summary>
		public void SetSelectedIndex(int index, bool isInit = false) {
			if(!_initialized) {
				InitTopNavigation();
			}

			currentActiveIndex = index;
			UpdateToggles();

			if(!isInit) {
				selectedToggleChanged?.Invoke( currentActiveIndex );
			}
		}

		/// <summary>
		/// Selects the index, which raises the event, then also calls OnValueChanged on each
		/// UICommonToggle, passing true only for the matching one.
		/// </summary>
		public void ForceToggleActive(int index) {
			SetSelectedIndex(index);

			for(int i = 0; i < m_optionToggles.Count; i++) {
				Toggle t = m_optionToggles[i];

				if(t) {
					UICommonToggle commonToggle = t.GetComponent<UICommonToggle>();
					if(commonToggle) {
						commonToggle.OnValueChanged(index == i);
					}
				}
			}
		}

		void OnEnable() {
			SetupInput();
		}

		/// <summary>
		/// Re-registers pad input and shows the pad icons when a controller is active or there is
		/// no InputManager; with the keyboard active, both images are hidden.
		/// </summary>
		public void ResetOnKeyboard(){
			UnsetupInput();
			SetupInput();

			bool active = (InputManager.get == null || InputManager.get.ControllerActive);
			if(active){
				SetUpIcons();
			}

			if(m_padImageLeft){
				m_padImageLeft.gameObject.SetActive(active);
			}
			if(m_padImageRight){
				m_padImageRight.gameObject.SetActive(active);
			}		
		}

		private void SetupInput() {
			// With a non-controller device active, the pad images are hidden and no actions are
			// registered.
			if(InputManager.get != null && !InputManager.get.ControllerActive) {
				if(m_padImageLeft) {
					m_padImageLeft.gameObject.SetActive(false);
				}

				if(m_padImageRight) {
					m_padImageRight.gameObject.SetActive(false);
				}

				navPCActive = false;
				return;
			}

			// With no InputManager there is nothing to register with.
			if(InputManager.get == null) {
				return;
			}

			navPCActive = true;

			if(_isSubtopNavigation) {
				InputManager.get.RegisterInputAction(InputManager.inputs.UI.LeftTrigger, MoveLeft);
				InputManager.get.RegisterInputAction(InputManager.inputs.UI.RightTrigger, MoveRight);
			} else {
				InputManager.get.RegisterInputAction(InputManager.inputs.UI.LeftShoulder, MoveLeft);
				InputManager.get.RegisterInputAction(InputManager.inputs.UI.RightShoulder, MoveRight);
			}		
		}

		void OnDisable() {
			UnsetupInput();
		}

		/// <summary>
		/// The navPCActive guard means an OnDisable after a keyboard-only SetupInput does not
		/// remove actions that were never added.
		/// </summary>
		private void UnsetupInput() {
			if(navPCActive) {
				navPCActive = false;

				if(_isSubtopNavigation) {
					if(InputManager.get != null) {
						InputManager.get.RemoveInputAction(InputManager.inputs.UI.LeftTrigger, MoveLeft);
						InputManager.get.RemoveInputAction(InputManager.inputs.UI.RightTrigger, MoveRight);
					}
				} else {
					if(InputManager.get != null) {
						InputManager.get.RemoveInputAction(InputManager.inputs.UI.LeftShoulder, MoveLeft);
						InputManager.get.RemoveInputAction(InputManager.inputs.UI.RightShoulder, MoveRight);
					}
				}
			}
		}

		private void UpdateToggles() {
			for(int i = 0; i < m_optionToggles.Count; i++) {
				// Null entries are skipped.
				if(m_optionToggles[i] != null && m_optionToggles[i].gameObject != null) {
					m_optionToggles[i].isOn = (i == currentActiveIndex);
				}
			}
		}

		private void MoveLeft(InputAction.CallbackContext context) {
			// Stops at the ends instead of wrapping, so index 0 ignores left; it also only steps
			// while the toggles are interactable.
			if(currentActiveIndex > 0 && areTogglesInteractable) {
				currentActiveIndex--;
				UpdateToggles();

				selectedToggleChanged?.Invoke(currentActiveIndex);
			}
		}

		private void MoveRight(InputAction.CallbackContext context) {
			// The last index, Count - 1, ignores right; for example, with 3 toggles index 2 stays
			// put.
			if(currentActiveIndex < m_optionToggles.Count - 1 && areTogglesInteractable) {
				currentActiveIndex++;
				UpdateToggles();

				selectedToggleChanged?.Invoke(currentActiveIndex);
			}
		}

		public void AddToggle(Sprite normalIcon, Sprite selectedIcon, string title) {
			if(!_initialized) {
				InitTopNavigation();
			}

			// The new option is parented to m_anchorOptionsTrans and gets index Count - 1 after
			// being added, so a third toggle gets index 2.
			GameObject optionObject = Instantiate(m_optionObject, m_anchorOptionsTrans);
			m_optionToggles.Add(optionObject.GetComponent<Toggle>());

			UICommonToggle commonToggle = optionObject.GetComponent<UICommonToggle>();
			if(commonToggle != null) {
				commonToggle.Init(normalIcon, selectedIcon, title, m_optionToggles.Count - 1, SetSelectedIndex);
				commonToggle.Toggle.interactable = areTogglesInteractable;
			}
		}

		/// <summary>
		/// Destroys every toggle's GameObject and empties the list; currentActiveIndex is left
		/// unchanged.
		/// </summary>
		public void ResetToggles() {
			if(!_initialized) {
				InitTopNavigation();
			}

			foreach(Toggle t in m_optionToggles) {
				if(t.gameObject != null) {
					Destroy(t.gameObject);
				}
			}

			m_optionToggles.Clear();
		}
	}
}
