/*
 * Declares an empty serializable class with no fields or behavior.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Video;
using XNode;

using Image = UnityEngine.UI.Image;
using Object = UnityEngine.Object;

[Serializable]
public class EditorVideoDataManager
{
}
