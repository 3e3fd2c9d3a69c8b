using System;

public class ManagerSingleton<T> : ManagerBase where T : ManagerSingleton<T>
{
    public static T get;

    public override void Initialize(Action _onFinished)
    {
        get = (T)this;
        InitializeImpl(_onFinished);
    }

    public override void EndManager()
    {
        base.EndManager();
        get = null;
    }
}
