// Stand-in for Unity's Input System: the UI input module that feeds the EventSystem from actions. An action given to the running module is
// enabled (when the one it replaces was on, or there was none); presses of its move, submit and cancel actions are noted, and in the
// EventSystem's update (after every action of the press was heard) they go to its selected object as move, submit and cancel events,
// while it sends navigation events. No pointer is read (nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : BaseInputModule
    {
        const float MoveDeadzone = 0.6f;
        InputActionReference m_Point, m_LeftClick, m_MiddleClick, m_RightClick, m_ScrollWheel, m_Move, m_Submit, m_Cancel;
        readonly List<Action> m_Pending = new(); // the presses heard since the last Process, in order

        public InputActionAsset actionsAsset { get; set; }
        public InputActionReference point { get => m_Point; set => Swap(ref m_Point, value, null); }
        public InputActionReference leftClick { get => m_LeftClick; set => Swap(ref m_LeftClick, value, null); }
        public InputActionReference middleClick { get => m_MiddleClick; set => Swap(ref m_MiddleClick, value, null); }
        public InputActionReference rightClick { get => m_RightClick; set => Swap(ref m_RightClick, value, null); }
        public InputActionReference scrollWheel { get => m_ScrollWheel; set => Swap(ref m_ScrollWheel, value, null); }
        public InputActionReference move { get => m_Move; set => Swap(ref m_Move, value, OnMove); }
        public InputActionReference submit { get => m_Submit; set => Swap(ref m_Submit, value, OnSubmit); }
        public InputActionReference cancel { get => m_Cancel; set => Swap(ref m_Cancel, value, OnCancel); }

        void Swap(ref InputActionReference property, InputActionReference value, Action<InputAction.CallbackContext> callback)
        {
            InputAction old = property?.action, action = value?.action;
            property = value;
            if (old == action) return;
            if (old != null && callback != null) old.performed -= callback;
            if (action == null) return;
            if (callback != null) action.performed += callback;
            if (isActiveAndEnabled && (old == null || old.enabled)) action.Enable();
        }

        void OnMove(InputAction.CallbackContext context)
        {
            Vector2 v = context.ReadValue<Vector2>();
            if (v.sqrMagnitude < MoveDeadzone * MoveDeadzone) return;
            var direction = Mathf.Abs(v.x) > Mathf.Abs(v.y) ? (v.x > 0f ? MoveDirection.Right : MoveDirection.Left) : (v.y > 0f ? MoveDirection.Up : MoveDirection.Down);
            Note(() => Send(data => new AxisEventData(data) { moveVector = v, moveDir = direction }, ExecuteEvents.moveHandler));
        }

        void OnSubmit(InputAction.CallbackContext context)
        {
            if (context.ReadValueAsButton()) Note(() => Send(data => new BaseEventData(data), ExecuteEvents.submitHandler));
        }

        void OnCancel(InputAction.CallbackContext context)
        {
            if (context.ReadValueAsButton()) Note(() => Send(data => new BaseEventData(data), ExecuteEvents.cancelHandler));
        }

        void Note(Action send)
        {
            if (isActiveAndEnabled) m_Pending.Add(send);
        }

        // The EventSystem's update: the events of the presses noted are sent.
        public override void Process()
        {
            Action[] pending = m_Pending.ToArray();
            m_Pending.Clear();
            foreach (Action send in pending) send();
        }

        // The event goes to the selected object of this module's EventSystem, while it is the module in use.
        void Send<T>(Func<EventSystem, BaseEventData> data, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
        {
            EventSystem system = GetComponent<EventSystem>();
            if (!this || !isActiveAndEnabled || system == null || !system.sendNavigationEvents || system.currentInputModule != this) return;
            ExecuteEvents.Execute(system.currentSelectedGameObject, data(system), handler);
        }
    }
}
