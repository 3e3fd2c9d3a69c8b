/*
 * Serializable reference to a scene, holding its asset, name and ID. Each value is exposed
 * read-only and set only through serialized fields.
 */
using System;
using UnityEngine;

[Serializable]
public class SceneField
{
    [SerializeField]
    private UnityEngine.Object m_SceneAsset;
    [SerializeField]
    private string m_SceneName = string.Empty;
    [SerializeField]
    private int m_SceneID;

    public UnityEngine.Object SceneAsset => this.m_SceneAsset;

    public string SceneName => this.m_SceneName;

    public int SceneID => this.m_SceneID;
}
