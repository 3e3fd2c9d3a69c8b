/*
 * Coroutine yield instruction that waits while the given SceneConfig names an art scene and its
 * sceneArtLoaded flag is still false. For a MultipleSceneConfig, the name comes from
 * GetArtSceneName. A config with no art name never waits.
 */
using UnityEngine;

public class WaitForArtSceneLoaded : CustomYieldInstruction
{
    private SceneConfig sceneConfig;

    public override bool keepWaiting
    {
        get
        {
            string sceneArt;
            if (!(this.sceneConfig is MultipleSceneConfig sceneConfig))
            {
                sceneArt = this.sceneConfig.sceneArt;
            }
            else
            {
                MultipleSceneConfig multipleSceneConfig = sceneConfig;
                sceneArt = !(multipleSceneConfig == null) ? multipleSceneConfig.GetArtSceneName() : null;
            }
            // An art name of "None" counts as present here, but LoadSceneArt sets sceneArtLoaded
            // to true for it, so the wait ends at once.
            return !string.IsNullOrEmpty(sceneArt) && !this.sceneConfig.sceneArtLoaded;
        }
    }

    public WaitForArtSceneLoaded(SceneConfig _sceneConfig) => this.sceneConfig = _sceneConfig;
}
