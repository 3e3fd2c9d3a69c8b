using System.ComponentModel;
using UnityEngine.Scripting;
using UnityEngine.InputSystem;

/// <summary>
/// Starts when the control is actuated and is performed, then canceled,
/// when the control is released.
/// </summary>
[DisplayName("ButtonUp")]
[Preserve]
public class ButtonUpInteraction : IInputInteraction
{
    private bool m_WaitingForRelease = false;

    public void Process(ref InputInteractionContext context)
    {
        bool actuated = context.ControlIsActuated(0.5f);
        if (m_WaitingForRelease && !actuated)
        {
            m_WaitingForRelease = false;
            context.Performed();
            context.Canceled();
        }
        else if (actuated)
        {
            m_WaitingForRelease = true;
            context.Started();
        }
    }

    public void Reset()
    {
        m_WaitingForRelease = false;
    }
}
