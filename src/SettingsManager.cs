/*
 * Manager singleton holding game-wide settings: a lazily loaded GameSettings resource, super
 * enums, item variation assets, and color tables for clip quality and trend popularity. Its
 * initialization step initializes ScenePaths, and Reinit only refreshes the scene walkpoints.
 * InitializeImpl must have run before Reinit, because Reinit reads ScenePaths.get directly.
 */
using System;
using UnityEngine;

public class SettingsManager : ManagerSingleton<SettingsManager>
{
    private static MelroTia.GameSettings _gameSettings;
    public ScenePaths scenePaths;
    [SerializeField]
    private SuperEnumsData _superEnums;
    [SerializeField]
    private VariationDataAsset[] _variations;
    [Header("MinigameCapture")]
    [SerializeField]
    private float _timeMinigameCapture = 4f;
    [Header("Clip Quality colors")]
    [SerializeField]
    public Color[] clipQualityColors;
    [Header("Trending Popularity colors")]
    [SerializeField]
    public TrendingColors[] trendingPopularityColors;

    public static MelroTia.GameSettings GameSettings
    {
        get
        {
            // The resource "GameSettings" loads on first access, along with the current locale. A
            // failed load leaves the field null, so the next access tries again.
            if (SettingsManager._gameSettings == null)
            {
                SettingsManager._gameSettings = Resources.Load<MelroTia.GameSettings>("GameSettings");
                Debug.Log("<color=orange>GameSettings loaded: " + (SettingsManager._gameSettings != null).ToString() + "</color>");
                LocaleManager.loadCurrentLocale();
            }
            return SettingsManager._gameSettings;
        }
    }

    public SuperEnumsData SuperEnums => this._superEnums;

    public VariationData.Variation[] GetVariations(InventoryItemType type)
    {
        // The first entry with a matching type and a non-null asset wins. With no match, an empty
        // array is returned, never null.
        for (int index = 0; index < this._variations.Length; ++index)
        {
            if (this._variations[index].Type == type && this._variations[index].Asset != null)
                return this._variations[index].Asset.Variations;
        }
        return new VariationData.Variation[0];
    }

    protected override void InitializeImpl(Action _onFinished)
    {
        // The serialized scenePaths is used only while no instance is published. Initialize then
        // sets ScenePaths.get, so later calls go through it.
        if (ScenePaths.get == null)
            this.scenePaths.Initialize(_onFinished);
        else
            ScenePaths.get.Initialize(_onFinished);
    }

    public override void Reinit(Action _onFinished)
    {
        ScenePaths.get.InitWalkpointsOnTheScene();
        if (_onFinished == null)
            return;
        _onFinished();
    }

    public override void FinishInit(Action _onFinished)
    {
        if (_onFinished == null)
            return;
        _onFinished();
    }
}
