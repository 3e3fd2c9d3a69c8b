/*
 * Contracts for receiving broadcast game events and scene change notices.
 */
    public interface IGameEventListener
    {
        void OnBroadcast(GameEventData data);
        string GetObjectName();
    }

    public interface ISceneChangeListener
    {
        void OnSceneChange();
    }
