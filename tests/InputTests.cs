using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static Play;

public class InputTests
{
    [Fact]
    public void RegisteredCallbackRunsOnTriggerButNotWhileFrozen()
    {
        EngineHost.Reset();
        UIManager.get = new GameObject("UIManager").AddComponent<UIManager>();
        InputManager manager = new GameObject("InputManager").AddComponent<InputManager>();
        manager.Initialize(null);
        EngineHost.Step();
        try
        {
            // Initialize enables the asset's first map, UI, at the end of the frame.
            Assert.Same(InputManager.inputs.asset.actionMaps[0], manager.ActiveMap);
            InputAction submit = InputManager.inputs.UI.Submit;
            int presses = 0;
            manager.RegisterInputAction(submit, context => presses++);
            Press(submit);
            Assert.Equal(1, presses);

            manager.FreezeInputActions();
            Press(submit);
            Assert.Equal(1, presses);

            manager.UnfreezeInputActions();
            Press(submit);
            Assert.Equal(2, presses);
        }
        finally
        {
            manager.EndManager();
            UIManager.get = null;
        }
    }
}
