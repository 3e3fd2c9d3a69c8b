/*
 * Keeps one static instance per manager type. Initialize stores it before InitializeImpl runs, and
 * EndManager clears it. All accessor properties return get.
 */
using System;

public class ManagerSingleton<T> : ManagerBase where T : ManagerSingleton<T>
{
    public static T get;
    public static T Get => get;
    public static T Instance => get;
    public static T instance => get;
    public static T I => get;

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
